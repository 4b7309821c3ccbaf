// Stand-in for the Unity engine's Transform: a hierarchy of local poses (position, rotation,
// scale) giving world poses as the engine computes them. Not the engine itself.
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parent_;
		/// <summary>
		/// These are public fields, unlike Unity's properties, so code here can assign a single
		/// component such as localPosition.x, which the Unity compiler rejects.
		/// </summary>
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the world pose.
		public Transform parent
		{
			get { return parent_; }
			set { SetParent(value); }
		}

		public void SetParent(Transform value)
		{
			if (value == parent_) return;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			var before = gameObject.ActiveDescendants();
			if (parent_ != null) parent_.children.Remove(this);
			parent_ = value;
			if (value != null) value.children.Add(this);
			position = p;
			rotation = r;
			Vector3 ps = value == null ? Vector3.one : value.lossyScale;
			localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			gameObject.Switched(before);
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { return parent_ == null ? this : parent_.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		N.Matrix4x4 LocalMatrix
		{
			get
			{
				return N.Matrix4x4.CreateScale(localScale.N) * N.Matrix4x4.CreateFromQuaternion(localRotation.N) * N.Matrix4x4.CreateTranslation(localPosition.N);
			}
		}
		internal N.Matrix4x4 WorldMatrix { get { return parent_ == null ? LocalMatrix : LocalMatrix * parent_.WorldMatrix; } }

		public Vector3 position
		{
			get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
			set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
			set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return Vector3.From(N.Vector3.Transform(p.N, WorldMatrix)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			N.Matrix4x4 inv;
			N.Matrix4x4.Invert(WorldMatrix, out inv);
			return Vector3.From(N.Vector3.Transform(p.N, inv));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		// Turns about the object's own axes.
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}
}
