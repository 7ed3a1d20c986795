// Stand-in for the Unity engine's built-in components: audio, animation, particles, renderers,
// textures, colliders with the physics step, rigidbodies and the camera. Nothing is heard or
// drawn; their state is kept, and what a script asks of them is computed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts one second unless this is set; in Unity, length is read-only and comes
		/// from the clip's audio data.
		/// </summary>
		public float length = 1f;
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		private float until = -1f;

		// A clip sounds for its length, a looping one until it is stopped.
		public bool isPlaying { get { return until == float.MaxValue || Time.time < until; } }
		public void Play()
		{
			if (clip == null) return;
			until = loop ? float.MaxValue : Time.time + clip.length;
		}
		public void Stop() { until = -1f; }
		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot != null && until != float.MaxValue) until = Math.Max(until, Time.time + oneShot.length);
		}
	}

	public class AnimationClip : Object { }

	public class Animation : Behaviour
	{
		private HashSet<string> playing = new HashSet<string>();
		public void Play(string clip) { playing.Clear(); playing.Add(clip); }
		public void Stop() { playing.Clear(); }
		public void Stop(string clip) { playing.Remove(clip); }
		public void Blend(string clip) { playing.Add(clip); }
		/// <summary>
		/// The weight is ignored and the clip simply joins the playing set; Unity blends by it.
		/// </summary>
		public void Blend(string clip, float weight) { playing.Add(clip); }
		/// <summary>
		/// Switches at once, as Play does; Unity fades the others out over time.
		/// </summary>
		public void CrossFade(string clip) { Play(clip); }
		internal override Component CloneFor(GameObject go)
		{
			Animation a = (Animation)base.CloneFor(go);
			a.playing = new HashSet<string>(playing);
			return a;
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		private float startedAt = -1f;
		private bool stopped;

		public void Play() { startedAt = Time.time; stopped = false; }
		public void Stop() { stopped = true; }
		// Alive for its duration after it starts playing (at once when it plays on awake).
		public bool IsAlive()
		{
			if (startedAt < 0f && playOnAwake && !stopped) startedAt = Time.time;
			// Dies when the duration runs out, whereas a looping Unity system (the default) stays
			// alive, as does one whose particles are still living.
			return !stopped && startedAt >= 0f && Time.time < startedAt + duration;
		}
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are ignored here, so these textures carry no size, unlike Unity's.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		private bool own;
		// Each renderer gets its own copy of the material on first use, as in Unity.
		public Material material
		{
			get
			{
				if (!own) { sharedMaterial = new Material { mainTexture = sharedMaterial.mainTexture }; own = true; }
				return sharedMaterial;
			}
		}
		internal override Component CloneFor(GameObject go)
		{
			Renderer r = (Renderer)base.CloneFor(go);
			r.own = false;
			return r;
		}
	}
	public class MeshRenderer : Renderer { }

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal abstract Vector3 LocalCenter { get; }
		internal abstract Vector3 LocalSize { get; }

		public Bounds bounds { get { Vector3 min, max; WorldBounds(out min, out max); return new Bounds { min = min, max = max }; } }

		/// <summary>
		/// Extents scale with lossyScale but ignore rotation, while Unity's bounds enclose the
		/// rotated box.
		/// </summary>
		internal void WorldBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(LocalCenter);
			Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize) * 0.5f;
			s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			min = c - s;
			max = c + s;
		}
	}

	public struct Bounds
	{
		internal Vector3 min, max;
		public bool Contains(Vector3 p)
		{
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	// Its mesh is taken as the unit box.
	public class MeshCollider : Collider
	{
		internal override Vector3 LocalCenter { get { return Vector3.zero; } }
		internal override Vector3 LocalSize { get { return Vector3.one; } }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public Vector3 velocity;
		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	internal static class Physics
	{
		private static HashSet<long> touching = new HashSet<long>();
		private static readonly Dictionary<Object, int> ids = new Dictionary<Object, int>();

		internal static void Reset() { touching.Clear(); ids.Clear(); }

		private static int Id(Object o)
		{
			int id;
			if (!ids.TryGetValue(o, out id)) { id = ids.Count + 1; ids[o] = id; }
			return id;
		}

		private static bool Related(Transform a, Transform b)
		{
			for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
			for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
			return false;
		}

		// One fixed step: bodies move, then colliders that start to overlap are told so.
		internal static void Step()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					Rigidbody body = c as Rigidbody;
					if (body != null && !body.isKinematic)
					{
						if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * Time.fixedDeltaTime;
						go.transform.position += body.velocity * Time.fixedDeltaTime;
					}
					Collider col = c as Collider;
					if (col != null && col.enabled) colliders.Add(col);
				}
			}
			Vector3[] min = new Vector3[colliders.Count], max = new Vector3[colliders.Count];
			for (int i = 0; i < colliders.Count; i++) colliders[i].WorldBounds(out min[i], out max[i]);
			HashSet<long> now = new HashSet<long>();
			var entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					if (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y
						|| min[i].z > max[j].z || min[j].z > max[i].z) continue;
					Collider a = colliders[i], b = colliders[j];
					if (Related(a.transform, b.transform)) continue;
					int ia = Id(a), ib = Id(b);
					long key = Math.Min(ia, ib) * 1000000L + Math.Max(ia, ib);
					now.Add(key);
					if (!touching.Contains(key)) entered.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			}
			touching = now;
			// Only enter messages are sent here: no Stay or Exit, no pushing apart, and no
			// Rigidbody needed on either collider, all unlike Unity.
			foreach (var pair in entered)
			{
				Collider a = pair.Key, b = pair.Value;
				if (a.isTrigger || b.isTrigger)
				{
					Send(a.gameObject, "OnTriggerEnter", b);
					Send(b.gameObject, "OnTriggerEnter", a);
				}
				else
				{
					Vector3 amin, amax, bmin, bmax;
					a.WorldBounds(out amin, out amax);
					b.WorldBounds(out bmin, out bmax);
					Vector3 point = new Vector3((Math.Max(amin.x, bmin.x) + Math.Min(amax.x, bmax.x)) / 2,
						(Math.Max(amin.y, bmin.y) + Math.Min(amax.y, bmax.y)) / 2, (Math.Max(amin.z, bmin.z) + Math.Min(amax.z, bmax.z)) / 2);
					ContactPoint[] contact = { new ContactPoint { point = point } };
					Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b, contacts = contact });
					Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a, contacts = contact });
				}
			}
		}

		private static void Send(GameObject go, string message, object arg)
		{
			if (!go || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) Engine.Call(mb, message, arg);
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 10f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		// Orthographic, around the camera's position; pixels from the bottom left.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = Screen.height / 2f / orthographicSize;
			return new Vector3(Screen.width / 2f + (p.x - c.x) * k, Screen.height / 2f + (p.y - c.y) * k, p.z - c.z);
		}
	}
}
