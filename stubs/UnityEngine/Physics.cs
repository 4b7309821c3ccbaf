// Stand-in for the Unity engine's physics: plain flat-strip physics (forces move bodies, wheels grip, box overlaps send enter messages); not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration }

	public class Rigidbody : Component
	{
		readonly List<KeyValuePair<Vector3, ForceMode>> forces = new List<KeyValuePair<Vector3, ForceMode>>();	// world forces since the last step

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public Vector3 centerOfMass { get; set; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { forces.Add(new KeyValuePair<Vector3, ForceMode>(force, mode)); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		// Torques don't turn a body on the strip (only Transform.Rotate does).
		public void AddRelativeTorque(float x, float y, float z) { }
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity; }

		// One fixed step: forces change the velocity, the strip and the wheels constrain it, the velocity moves the body.
		internal void Integrate(float dt)
		{
			if (isKinematic) { forces.Clear(); return; }
			Vector3 v = velocity;
			foreach (KeyValuePair<Vector3, ForceMode> f in forces)
			{
				switch (f.Value)
				{
					case ForceMode.Force: v += f.Key * (dt / mass); break;
					case ForceMode.Acceleration: v += f.Key * dt; break;
				}
			}
			forces.Clear();
			v.y = 0;	// flat strip: height, pitch and roll stay as they are
			if (GetComponentsInChildren<WheelCollider>().Length > 0)
			{
				// Grip: the wheels keep only the velocity along the body's heading.
				Vector3 heading = transform.forward;
				heading.y = 0;
				if (heading.magnitude > 0.0001f)
				{
					heading = heading.normalized;
					v = heading * Vector3.Dot(v, heading);
				}
			}
			velocity = v;
			transform.position += v * dt;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The nearest Rigidbody on this object or an ancestor.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct JointSpring
	{
		public float spring;
	}

	public struct WheelHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float force;
	}

	public class WheelCollider : Collider
	{
		public float motorTorque { get; set; }
		public WheelFrictionCurve forwardFriction { get; set; }
		public WheelFrictionCurve sidewaysFriction { get; set; }
		public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f };

		// Every wheel stands on the strip (ground height 0), carrying its spring's load.
		public bool isGrounded { get { return true; } }

		public bool GetGroundHit(out WheelHit hit)
		{
			Vector3 p = transform.position;
			hit = new WheelHit { point = new Vector3(p.x, 0f, p.z), normal = Vector3.up, force = suspensionSpring.spring };
			return true;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; }
		internal ContactPoint(Vector3 point) { this.point = point; }
	}

	public class Collision
	{
		public GameObject gameObject { get; }
		public Vector3 relativeVelocity { get; }
		public ContactPoint[] contacts { get; }

		internal Collision(GameObject other, Vector3 relativeVelocity, Vector3 point)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
			contacts = new[] { new ContactPoint(point) };
		}
	}

	// Called by the engine loop once per fixed step (after FixedUpdate, not while timeScale is 0).
	internal static class PhysicsWorld
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Integrate(dt);

			var boxes = new List<BoxCollider>();
			var mins = new List<Vector3>();
			var maxs = new List<Vector3>();
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled) continue;
				Vector3 min, max;
				WorldBounds(box, out min, out max);
				boxes.Add(box); mins.Add(min); maxs.Add(max);
			}

			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					Collider a = boxes[i], b = boxes[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra != null && ra == rb) continue;	// same body
					if (!Moving(ra) && !Moving(rb)) continue;
					Vector3 lo = new Vector3(Mathf.Max(mins[i].x, mins[j].x), Mathf.Max(mins[i].y, mins[j].y), Mathf.Max(mins[i].z, mins[j].z));
					Vector3 hi = new Vector3(Mathf.Min(maxs[i].x, maxs[j].x), Mathf.Min(maxs[i].y, maxs[j].y), Mathf.Min(maxs[i].z, maxs[j].z));
					if (lo.x > hi.x || lo.y > hi.y || lo.z > hi.z) continue;
					now.Add((a, b));
					if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
					Enter(a, ra, b, rb, (lo + hi) * 0.5f);
				}
			}
			touching = now;
		}

		static bool Moving(Rigidbody body) { return body != null && !body.isKinematic; }

		// Axis-aligned world bounds of the box's 8 corners.
		static void WorldBounds(BoxCollider box, out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int c = 0; c < 8; c++)
			{
				Vector3 corner = new Vector3((c & 1) == 0 ? -0.5f : 0.5f, (c & 2) == 0 ? -0.5f : 0.5f, (c & 4) == 0 ? -0.5f : 0.5f);
				Vector3 p = box.transform.TransformPoint(box.center + Vector3.Scale(box.size, corner));
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		}

		static void Enter(Collider a, Rigidbody ra, Collider b, Rigidbody rb, Vector3 point)
		{
			if (a.isTrigger || b.isTrigger)
			{
				Send(a, ra, "OnTriggerEnter", b);
				Send(b, rb, "OnTriggerEnter", a);
				return;
			}
			Vector3 va = ra != null ? ra.velocity : Vector3.zero;
			Vector3 vb = rb != null ? rb.velocity : Vector3.zero;
			Send(a, ra, "OnCollisionEnter", new Collision(b.gameObject, va - vb, point));
			Send(b, rb, "OnCollisionEnter", new Collision(a.gameObject, vb - va, point));
		}

		// To the collider's own object and, if different, to its body's object.
		static void Send(Collider c, Rigidbody body, string message, object arg)
		{
			GameObject own = c.gameObject;
			own.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != own) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
