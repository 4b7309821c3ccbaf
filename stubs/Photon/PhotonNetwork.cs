// Stand-in for the Photon PUN client (PhotonNetwork, rooms, players): small working replacement that talks one JSON object a line over TCP to stubs/PhotonServer; not the real library.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Runs a connection as a background reader thread that parses each incoming line and queues it,
/// together with local events, in a shared inbox; a hidden pump object drains that inbox once a
/// frame on the main thread, where Handle updates the connection and room state, spawns networked
/// prefabs, invokes RPCs and broadcasts PUN-style callbacks. Messages from an earlier, dropped
/// connection are skipped by comparing their link with the current one. The connection and peer
/// state enums hold far fewer values than PUN's own.
/// </summary>
public enum ConnectionState { Disconnected, Connecting, Connected }

public enum PeerState { Disconnected, Connecting, ConnectedToMaster, Joining, Joined, Leaving }

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;   // 0: no limit
}

public class PhotonPlayer
{
	public readonly int ID;

	internal PhotonPlayer(int id) { ID = id; }
}

public class Room
{
	bool isOpen;

	internal Room(bool open) { isOpen = open; }

	public int playerCount { get { return PhotonNetwork.otherPlayers.Length + 1; } }
	/// <summary>Whether a random join may still find this room; setting it tells the server.</summary>
	public bool open
	{
		get { return isOpen; }
		set { isOpen = value; PhotonNetwork.Send(new JObject { ["op"] = "open", ["open"] = value }); }
	}
}

public static class PhotonNetwork
{
	class Link { public TcpClient tcp = new TcpClient(); public StreamWriter writer; }

	// Messages from the reader threads, each with the connection it came from (null: a local event).
	static readonly ConcurrentQueue<KeyValuePair<Link, JObject>> inbox = new ConcurrentQueue<KeyValuePair<Link, JObject>>();
	static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
	static readonly List<KeyValuePair<int, GameObject>> spawned = new List<KeyValuePair<int, GameObject>>();   // owner actor, object
	internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	internal static int actor;   // our actor number on the server
	static Link link;
	static PhotonPump pump;
	static Room current;
	static bool leaving;
	static int lastView;

	public static ConnectionState connectionState { get; private set; }
	public static PeerState connectionStateDetailed { get; private set; }
	public static bool connected { get { return connectionState == ConnectionState.Connected; } }
	public static int countOfPlayers { get; private set; }
	public static Room room { get { return current; } }
	public static PhotonPlayer[] otherPlayers { get { return others.ToArray(); } }
	public static bool isMasterClient { get { return current != null && others.All(p => p.ID > actor); } }
	/// <summary>While false, incoming messages and callbacks wait in the queue.</summary>
	public static bool isMessageQueueRunning = true;

	/// <summary>Not sent on: nothing on the other side reads the name.</summary>
	public static string playerName { set { } }

	/// <summary>Connects on a background thread to PHOTON_SERVER (host:port, default 127.0.0.1:5055);
	/// OnConnectedToPhoton or OnFailedToConnectToPhoton follow on the main thread.</summary>
	public static void ConnectUsingSettings(string gameVersion)
	{
		if (connectionState != ConnectionState.Disconnected) return;
		EnsurePump();
		// PUN takes the server address from its PhotonServerSettings asset; this stub reads it
		// from the PHOTON_SERVER environment variable instead and ignores the game version.
		string server = Environment.GetEnvironmentVariable("PHOTON_SERVER");
		if (string.IsNullOrEmpty(server)) server = "127.0.0.1:5055";
		int colon = server.LastIndexOf(':');
		string host = server.Substring(0, colon);
		int port = int.Parse(server.Substring(colon + 1));
		Link l = link = new Link();
		connectionState = ConnectionState.Connecting;
		connectionStateDetailed = PeerState.Connecting;
		new Thread(() => Read(l, host, port)) { IsBackground = true, Name = "Photon reader" }.Start();
	}

	static void Read(Link l, string host, int port)
	{
		try
		{
			if (!l.tcp.ConnectAsync(host, port).Wait(5000)) throw new TimeoutException();
			l.writer = new StreamWriter(l.tcp.GetStream()) { AutoFlush = true };
			StreamReader reader = new StreamReader(l.tcp.GetStream());
			string line;
			while ((line = reader.ReadLine()) != null) Post(l, JObject.Parse(line));
			Post(l, Event("closed"));
		}
		catch (Exception)
		{
			Post(l, Event(l.writer == null ? "connectFailed" : "closed"));
		}
		finally { l.tcp.Close(); }
	}

	public static void Disconnect()
	{
		bool was = connected;
		Drop();
		if (was) Post(null, Event("disconnected"));
	}

	public static void JoinRandomRoom()
	{
		if (Ready("JoinRandomRoom")) Send(new JObject { ["op"] = "joinRandom" });
	}

	/// <summary>Creates a room and joins it; a null name lets the server make one up.</summary>
	public static void CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby)
	{
		if (roomOptions == null) roomOptions = new RoomOptions();
		if (Ready("CreateRoom")) Send(new JObject { ["op"] = "create", ["room"] = roomName, ["max"] = roomOptions.maxPlayers,
			["open"] = roomOptions.isOpen, ["visible"] = roomOptions.isVisible });
	}

	/// <summary>Leaves the room but stays connected; OnLeftRoom follows. Networked objects are destroyed.</summary>
	public static void LeaveRoom()
	{
		if (current == null) return;
		LeaveLocally();
		leaving = true;
		connectionStateDetailed = PeerState.Leaving;
		Send(new JObject { ["op"] = "leave" });
	}

	/// <summary>Instantiates the prefab here (isMine) and on the others in the room (buffered for later joiners).</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (current == null || leaving) { Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + "): not in a room"); return null; }
		lastView = lastView % 999 + 1;
		int id = actor * 1000 + lastView;
		GameObject go = Spawn(prefabName, position, rotation, actor, id);
		if (go != null) Send(new JObject { ["op"] = "inst", ["buffered"] = true, ["prefab"] = prefabName, ["view"] = id,
			["pos"] = new JArray(position.x, position.y, position.z), ["rot"] = new JArray(rotation.x, rotation.y, rotation.z, rotation.w) });
		return go;
	}

	internal static void SendRpc(PhotonView view, string method, bool buffered, object[] args)
	{
		if (current == null || leaving) { Debug.LogWarning("PhotonView.RPC(" + method + "): not in a room, not sent"); return; }
		JArray list = new JArray();
		foreach (object a in args ?? new object[0])
		{
			// Only int, float, bool and string (or null) arguments can be sent here, and any other
			// type throws; PUN itself also serializes further types such as Vector3 and arrays.
			string tag = a is int ? "i" : a is float ? "f" : a is bool ? "b" : a == null || a is string ? "s" : null;
			if (tag == null) throw new ArgumentException("PhotonView.RPC(" + method + "): argument type " + a.GetType() + " not supported");
			list.Add(new JArray(tag, new JValue(a)));
		}
		Send(new JObject { ["op"] = "rpc", ["buffered"] = buffered, ["view"] = view.viewID, ["method"] = method, ["args"] = list });
	}

	internal static void Send(JObject message)
	{
		Link l = link;
		if (l == null || l.writer == null || connectionState != ConnectionState.Connected) return;
		EnsurePump();
		try { lock (l) l.writer.WriteLine(message.ToString(Formatting.None)); }
		catch (Exception) { }   // a broken connection shows up on the reader thread
	}

	/// <summary>Closes the connection and forgets everything (a fresh world for tests).</summary>
	internal static void Reset()
	{
		if (link != null) link.tcp.Close();
		link = null;
		KeyValuePair<Link, JObject> item;
		while (inbox.TryDequeue(out item)) { }
		views.Clear(); spawned.Clear(); others.Clear();
		current = null; leaving = false; actor = lastView = countOfPlayers = 0;
		connectionState = ConnectionState.Disconnected;
		connectionStateDetailed = PeerState.Disconnected;
		isMessageQueueRunning = true;
	}

	static void Post(Link l, JObject message) { inbox.Enqueue(new KeyValuePair<Link, JObject>(l, message)); }

	static JObject Event(string name) { return new JObject { ["ev"] = name }; }

	static void EnsurePump()
	{
		if (pump != null) return;
		GameObject go = new GameObject("PhotonMono");
		Object.DontDestroyOnLoad(go);
		pump = go.AddComponent<PhotonPump>();
	}

	static bool Ready(string call)
	{
		if (connectionStateDetailed == PeerState.ConnectedToMaster) { connectionStateDetailed = PeerState.Joining; return true; }
		Debug.LogWarning("PhotonNetwork." + call + "(): not ready (" + connectionStateDetailed + ")");
		return false;
	}

	static void Drop()
	{
		if (link != null) link.tcp.Close();
		link = null;
		LeaveLocally();
		leaving = false;
		connectionState = ConnectionState.Disconnected;
		connectionStateDetailed = PeerState.Disconnected;
	}

	static void LeaveLocally()
	{
		foreach (KeyValuePair<int, GameObject> s in spawned) if (s.Value != null) Object.Destroy(s.Value);
		spawned.Clear();
		others.Clear();
		current = null;
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner, int id)
	{
		Object prefab = Resources.Load(prefabName);
		if (prefab == null) { Debug.LogError("PhotonNetwork.Instantiate: no prefab " + prefabName + " in Resources"); return null; }
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		PhotonView view = go.GetComponent<PhotonView>();
		if (view != null) { view.ownerId = owner; view.viewID = id; }
		spawned.Add(new KeyValuePair<int, GameObject>(owner, go));
		return go;
	}

	/// <summary>Handles the queued messages on the main thread (once a frame, from the pump).</summary>
	internal static void Pump()
	{
		KeyValuePair<Link, JObject> item;
		while (isMessageQueueRunning && inbox.TryDequeue(out item))
			if (item.Key == null || item.Key == link) Handle(item.Value);
	}

	static void Handle(JObject m)
	{
		switch ((string)m["ev"])
		{
			case "welcome":
				actor = (int)m["actor"];
				countOfPlayers = (int)m["count"];
				connectionState = ConnectionState.Connected;
				connectionStateDetailed = PeerState.ConnectedToMaster;
				Broadcast("OnConnectedToPhoton");
				return;
			case "connectFailed":
				Drop();
				Broadcast("OnFailedToConnectToPhoton");
				Broadcast("OnDisconnectedFromPhoton");
				return;
			case "closed":
				Drop();
				Broadcast("OnDisconnectedFromPhoton");
				return;
			case "disconnected":
				Broadcast("OnDisconnectedFromPhoton");
				return;
			case "count":
				countOfPlayers = (int)m["n"];
				return;
			case "joinFailed":
				connectionStateDetailed = PeerState.ConnectedToMaster;
				Broadcast("OnPhotonRandomJoinFailed");
				return;
			case "createFailed":
				connectionStateDetailed = PeerState.ConnectedToMaster;
				Broadcast("OnPhotonCreateRoomFailed");
				return;
			case "joined":
			case "created":
				current = new Room((bool)m["open"]);
				foreach (JToken p in m["players"]) if ((int)p["id"] != actor) others.Add(new PhotonPlayer((int)p["id"]));
				connectionStateDetailed = PeerState.Joined;
				if ((string)m["ev"] == "created") Broadcast("OnCreatedRoom");
				Broadcast("OnJoinedRoom");
				return;
			case "left":
				leaving = false;
				connectionStateDetailed = PeerState.ConnectedToMaster;
				Broadcast("OnLeftRoom");
				return;
		}
		if (current == null || leaving) return;   // what was still on its way from a room we left
		switch ((string)m["ev"])
		{
			case "playerJoined":
				others.Add(new PhotonPlayer((int)m["id"]));
				break;
			case "playerLeft":
				PhotonPlayer gone = others.FirstOrDefault(p => p.ID == (int)m["id"]);
				if (gone == null) return;
				others.Remove(gone);
				foreach (KeyValuePair<int, GameObject> s in spawned) if (s.Key == gone.ID && s.Value != null) Object.Destroy(s.Value);
				spawned.RemoveAll(s => s.Key == gone.ID);
				Broadcast("OnPhotonPlayerDisconnected", gone);
				break;
			case "inst":
				JToken p3 = m["pos"], r4 = m["rot"];
				Spawn((string)m["prefab"], new Vector3((float)p3[0], (float)p3[1], (float)p3[2]),
					new Quaternion((float)r4[0], (float)r4[1], (float)r4[2], (float)r4[3]), (int)m["from"], (int)m["view"]);
				break;
			case "rpc":
				Call((int)m["view"], (string)m["method"], m["args"].Select(Decode).ToArray());
				break;
		}
	}

	static object Decode(JToken arg)
	{
		JToken v = arg[1];
		switch ((string)arg[0])
		{
			case "i": return (int)v;
			case "f": return (float)v;
			case "b": return (bool)v;
			default: return (string)v;
		}
	}

	// Calls every [PunRPC] method of that name and argument count on the view's MonoBehaviours.
	static void Call(int id, string method, object[] args)
	{
		PhotonView view;
		if (!views.TryGetValue(id, out view) || view == null) { Debug.LogWarning("Photon: RPC " + method + " for view " + id + ", which is not here"); return; }
		bool found = false;
		foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
			for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					ParameterInfo[] ps = mi.GetParameters();
					if (mi.Name != method || ps.Length != args.Length || !mi.IsDefined(typeof(PunRPC), false)) continue;
					object[] given = new object[args.Length];
					for (int i = 0; i < args.Length; i++)
						given[i] = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType);
					found = true;
					object result;
					try { result = mi.Invoke(mb, given); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); continue; }
					if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
				}
		if (!found) Debug.LogError("Photon: no [PunRPC] " + method + " taking " + args.Length + " arguments on view " + id);
	}

	// A callback to every MonoBehaviour of the active objects, as the plug-in sends it.
	static void Broadcast(string message, object arg = null)
	{
		List<GameObject> targets = new List<GameObject>();
		foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
			if (!targets.Contains(mb.gameObject)) targets.Add(mb.gameObject);
		foreach (GameObject go in targets)
			if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Hidden helper that hands the network messages to the game once a frame.</summary>
class PhotonPump : MonoBehaviour
{
	void Update() { PhotonNetwork.Pump(); }
}
