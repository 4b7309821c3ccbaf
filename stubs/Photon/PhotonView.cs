// Stand-in for the Photon PUN client's views (PhotonView, PunRPC, Photon.MonoBehaviour): small working replacement; RPCs travel through PhotonNetwork to the view with the same id on the other side.
using System;
using UnityEngine;

/// <summary>Marks a method that a PhotonView.RPC from the other side may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { Others, OthersBuffered }

/// <summary>A networked object: the same viewID names it on every client in the room.</summary>
public class PhotonView : MonoBehaviour
{
	int id;
	internal int ownerId;   // actor that instantiated it; 0 for a view placed by the start code (owned by the master client)

	public int viewID
	{
		get { return id; }
		set { id = value; if (value != 0) PhotonNetwork.views[value] = this; }
	}

	public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.actor; } }

	/// <summary>Calls the [PunRPC] method on this view's copy on the other clients of the room.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendRpc(this, methodName, target == PhotonTargets.OthersBuffered, parameters);
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}
