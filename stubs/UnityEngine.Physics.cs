// Stand-in for Unity's physics (not Unity's code), plain: rigidbodies move once a frame, box
// colliders are axis-aligned boxes in x/y, a body is pushed back out of a solid collider the side it
// came from, and the first frame of a contact or trigger overlap sends the messages to both objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, maxAngularVelocity = 7f;
		public Quaternion inertiaTensorRotation;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(float x, float y, float z, ForceMode mode)
		{
			var f = new Vector3(x, y, z);
			bool perMass = mode == ForceMode.Force || mode == ForceMode.Impulse;
			bool overTime = mode == ForceMode.Force || mode == ForceMode.Acceleration;
			velocity = velocity + f * ((perMass ? 1f / mass : 1f) * (overTime ? Time.deltaTime : 1f));
		}

		public void MoveRotation(Quaternion rot) { rotation = rot; }
		public void ResetInertiaTensor() { }
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal float MinX => transform.position.x + center.x - size.x / 2;
		internal float MaxX => transform.position.x + center.x + size.x / 2;
		internal float MinY => transform.position.y + center.y - size.y / 2;
		internal float MaxY => transform.position.y + center.y + size.y / 2;
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

		internal static void Reset()
		{
			contacts.Clear();
			triggers.Clear();
		}

		/// <summary>One physics step: move each body, then resolve and report what it overlaps, so that
		/// several contacts can begin in one frame.</summary>
		internal static void Step()
		{
			var live = GameObject.all.Where(g => g.activeInHierarchy).ToList();
			var boxes = live.SelectMany(g => g.components.OfType<BoxCollider>()).ToList();
			var nowContacts = new HashSet<(Collider, Collider)>();
			var nowTriggers = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody body in live.SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
			{
				float dt = Time.deltaTime;
				Vector3 previous = body.position;
				body.position = previous + body.velocity * dt;
				if (body.angularVelocity.sqrMagnitude > 0)
					body.rotation = Quaternion.Euler(body.rotation.eulerAngles + body.angularVelocity * (Mathf.Rad2Deg * dt));
				BoxCollider[] own = body.GetComponentsInChildren<BoxCollider>();
				foreach (BoxCollider mine in own)
					foreach (BoxCollider other in boxes.Where(o => !own.Contains(o) && Overlap(mine, o)).ToList())
					{
						var pair = (mine as Collider, other as Collider);
						if (mine.isTrigger || other.isTrigger)
						{
							nowTriggers.Add(pair);
							if (!triggers.Contains(pair))
							{
								mine.SendMessage("OnTriggerEnter", other);
								other.SendMessage("OnTriggerEnter", mine);
							}
							continue;
						}
						Vector3 normal = PushOut(body, mine, other, previous);
						nowContacts.Add(pair);
						if (contacts.Contains(pair)) continue;
						mine.SendMessage("OnCollisionEnter", new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { normal = normal } } });
						other.SendMessage("OnCollisionEnter", new Collision { gameObject = mine.gameObject, contacts = new[] { new ContactPoint { normal = -normal } } });
					}
			}
			contacts = nowContacts;
			triggers = nowTriggers;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			return a.MaxX > b.MinX && a.MinX < b.MaxX && a.MaxY > b.MinY && a.MinY < b.MaxY;
		}

		/// <summary>Moves the body out the side it came from, stops its speed into the collider, and
		/// returns the contact normal pointing at the body.</summary>
		static Vector3 PushOut(Rigidbody body, BoxCollider mine, BoxCollider other, Vector3 previous)
		{
			const float eps = 1e-3f;
			Vector3 moved = body.position - previous, pos = body.position, v = body.velocity, normal;
			if (mine.MinY - moved.y >= other.MaxY - eps) { pos.y += Math.Max(0, other.MaxY - mine.MinY); v.y = v.y > 0 ? v.y : 0; normal = new Vector3(0, 1); }
			else if (mine.MaxY - moved.y <= other.MinY + eps) { pos.y -= Math.Max(0, mine.MaxY - other.MinY); v.y = v.y < 0 ? v.y : 0; normal = new Vector3(0, -1); }
			else if (mine.MinX + mine.MaxX < other.MinX + other.MaxX) { pos.x -= Math.Max(0, mine.MaxX - other.MinX); v.x = v.x < 0 ? v.x : 0; normal = new Vector3(-1, 0); }
			else { pos.x += Math.Max(0, other.MaxX - mine.MinX); v.x = v.x > 0 ? v.x : 0; normal = new Vector3(1, 0); }
			body.position = pos;
			body.velocity = v;
			return normal;
		}
	}
}
