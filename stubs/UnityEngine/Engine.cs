// Stand-in for the Unity player's run time: the scene, Instantiate and Destroy, the life cycle
// (Awake, OnEnable, Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, OnDrawGizmos) in
// Unity's order on simulated time, and level loading from the scene table that the player
// (stubs/Player) hands in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Filled by the player: build order of the scenes, each a name and the code that builds it.
		public static readonly List<KeyValuePair<string, Action>> SceneTable = new List<KeyValuePair<string, Action>>();
		public static TextWriter Output = Console.Out;
		public static bool QuitRequested;
		public static int LoadedLevel;

		private static readonly List<GameObject> scene = new List<GameObject>();
		private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static readonly HashSet<string> reported = new HashSet<string>();
		private static bool playing;
		private static int? pendingLevel;
		private static int frame;

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string name;
			public object wait;
			public float resumeAt;
			public int startFrame;
			public Coroutine handle = new Coroutine();
		}

		internal static void Register(GameObject go) { scene.Add(go); }

		// Takes a finished hierarchy out of the scene: it is never found or updated, only cloned.
		public static GameObject MakePrefab(GameObject go)
		{
			go.isPrefab = true;
			scene.Remove(go);
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
			return go;
		}

		internal static List<GameObject> SceneObjects() { return scene.FindAll(g => !g.destroyed); }
		public static List<GameObject> ActiveObjects() { return scene.FindAll(g => g.activeInHierarchy); }

		public static void LoadLevel(int index)
		{
			// An unknown index ends the run in this stub; Unity only logs an error and keeps
			// playing.
			if (index < 0 || index >= SceneTable.Count || SceneTable[index].Value == null)
			{
				Output.WriteLine("Unknown scene: " + index);
				QuitRequested = true;
				return;
			}
			pendingLevel = index;
		}
		public static void LoadLevel(string name)
		{
			int index = SceneTable.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				Output.WriteLine("Unknown scene: " + name);
				QuitRequested = true;
				return;
			}
			pendingLevel = index;
		}

		// Builds the pending scene whole, then wakes it: Awake and OnEnable for every active object.
		public static void BuildPendingLevel()
		{
			if (pendingLevel == null) return;
			int index = pendingLevel.Value;
			pendingLevel = null;
			// A child goes with its root; once that is destroyed its parent reads as null.
			foreach (GameObject go in SceneObjects()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			playing = false;
			scene.Clear();
			destroys.Clear();
			routines.Clear();
			Physics.Reset();
			LoadedLevel = index;
			Time.timeSinceLevelLoad = 0f;
			SceneTable[index].Value();
			playing = true;
			foreach (GameObject go in SceneObjects()) if (go.activeInHierarchy) Wake(go, false);
		}

		// One frame of 1/60 simulated second.
		public static void Step()
		{
			frame++;
			Time.BeginFrame();
			RunStarts();
			while (Time.timeScale > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics.Step();
				Time.inFixedStep = false;
				RunStarts();
			}
			Broadcast("Update");
			StepRoutines();
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once a frame here, while Unity calls it for several events each frame,
			// layout and repaint at least.
			Broadcast("OnGUI");
			Gizmos.lines.Clear();
			// OnDrawGizmos runs during play here as well, though Unity calls it only in the
			// editor.
			Broadcast("OnDrawGizmos");
			foreach (var d in destroys.FindAll(d => d.Value <= Time.time))
			{
				destroys.Remove(d);
				if (d.Key) DestroyNow(d.Key);
			}
			Input.EndFrame();
			BuildPendingLevel();
		}

		private static void Broadcast(string message)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || !mb.enabled || !mb.started || mb.destroyed || !go.activeInHierarchy) continue;
					if (message == "OnGUI") GUI.BeginCall();
					Call(mb, message, null);
				}
			}
		}

		private static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (GameObject go in SceneObjects())
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && !mb.started && mb.enabled && !mb.destroyed)
						{
							mb.started = true;
							any = true;
							Call(mb, "Start", null);
						}
					}
				}
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (candidate.Name == name && candidate.GetParameters().Length == args) { m = candidate; break; }
				}
			}
			methods[key] = m;
			return m;
		}

		// Calls a message the way Unity does: any visibility, an exception is logged and play goes
		// on, an IEnumerator result runs as a coroutine.
		internal static void Call(MonoBehaviour mb, string message, object arg)
		{
			// A message is matched by name and argument count alone, so a parameterless
			// OnCollisionEnter or OnTriggerEnter, which Unity accepts, is never called for a
			// collision.
			MethodInfo m = FindMethod(mb.GetType(), message, arg == null ? 0 : 1);
			if (m == null) return;
			try
			{
				object r = m.Invoke(mb, arg == null ? null : new[] { arg });
				if (r is IEnumerator e) StartCoroutine(mb, e, message);
			}
			catch (TargetInvocationException ex)
			{
				Report(mb.GetType().Name + "." + message, ex.InnerException);
			}
		}

		private static void Report(string where, Exception ex)
		{
			string text = ex.GetType().Name + " in " + where + ": " + ex.Message;
			Debug.LogException(ex);
			if (reported.Add(text)) Console.Error.WriteLine(text + Environment.NewLine + ex.StackTrace);
		}

		private static void Wake(GameObject go, bool children)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !go.activeInHierarchy) continue;
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
				if (mb.enabled && go.activeInHierarchy) Call(mb, "OnEnable", null);
			}
			if (children) foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeInHierarchy) Wake(t.gameObject, true);
		}

		private static void Sleep(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) Sleep(t.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && mb.enabled && !mb.destroyed) Call(mb, "OnDisable", null);
				if (mb != null) routines.RemoveAll(r => r.owner == mb);
			}
		}

		private static bool Live(GameObject go) { return playing && !go.isPrefab && !go.destroyed; }

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (!Live(go)) return;
			if (nowActive) Wake(go, true); else Sleep(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !Live(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (mb.enabled)
			{
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
				Call(mb, "OnEnable", null);
			}
			else if (mb.awoken) Call(mb, "OnDisable", null);
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !Live(c.gameObject) || !c.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
			if (mb.enabled) Call(mb, "OnEnable", null);
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) return go;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		internal static void ScheduleDestroy(Object obj, float when) { destroys.Add(new KeyValuePair<Object, float>(obj, when)); }

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (Live(go) && go.activeInHierarchy) Sleep(go);
				DestroyTree(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component c = (Component)obj;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && Live(c.gameObject) && c.gameObject.activeInHierarchy && mb.enabled && mb.awoken) Call(mb, "OnDisable", null);
			if (mb != null && mb.awoken && Live(c.gameObject)) Call(mb, "OnDestroy", null);
			if (mb != null) routines.RemoveAll(r => r.owner == mb);
			c.gameObject.components.Remove(c);
			c.destroyed = true;
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
			foreach (Component c in go.components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && Live(go)) Call(mb, "OnDestroy", null);
				c.destroyed = true;
			}
			routines.RemoveAll(r => r.owner.gameObject == go);
			go.destroyed = true;
			scene.Remove(go);
		}

		// Clones a hierarchy: children, built-in components with their settings, scripts with
		// their public and serialized fields; references into the hierarchy point at the clones.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, map);
			foreach (var pair in map)
			{
				if (pair.Key is MonoBehaviour) CopyFields(pair.Key, pair.Value, map);
			}
			copy.m_Name = src.m_Name + "(Clone)";
			copy.transform.localPosition = position ?? src.transform.position;
			copy.transform.localRotation = rotation ?? src.transform.rotation;
			if (playing && copy.activeInHierarchy) Wake(copy, true);
			return map[original];
		}

		private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.m_Name);
			go.tag = src.tag;
			go.activeSelf = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component clone;
				if (c is MonoBehaviour)
				{
					clone = (Component)Activator.CreateInstance(c.GetType(), true);
					((MonoBehaviour)clone).m_Enabled = ((MonoBehaviour)c).enabled;
				}
				else clone = c.CloneFor(go);
				clone.gameObject = go;
				go.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.SetParentRaw(go.transform);
			}
			return go;
		}

		private static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		private static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = v.GetType();
			if (type.IsArray)
			{
				Array a = (Array)v;
				Array r = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) r.Add(CopyValue(item, map));
				return r;
			}
			if (type.IsClass && type != typeof(string) && type.IsSerializable)
			{
				object r = Activator.CreateInstance(type, true);
				CopyFields(v, r, map);
				return r;
			}
			return v;
		}

		// Coroutines: run at once up to the first yield, then after each frame's Update.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			if (name == null)
			{
				string n = body.GetType().Name;
				name = n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n;
			}
			Routine r = new Routine { owner = owner, body = body, name = name, startFrame = frame };
			routines.Add(r);
			Advance(r);
			return r.handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			// Stops every routine of this owner whose recorded name matches, however it was
			// started; in Unity, StopCoroutine with a string stops only those started with that
			// string.
			foreach (Routine r in routines.FindAll(r => r.owner == owner && r.name == name)) { r.handle.done = true; routines.Remove(r); }
		}

		private static void Advance(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception ex) { Report(r.owner.GetType().Name + "." + r.name, ex); more = false; }
			if (!more)
			{
				r.handle.done = true;
				routines.Remove(r);
				return;
			}
			r.wait = r.body.Current;
			if (r.wait is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
		}

		private static void StepRoutines()
		{
			foreach (Routine r in routines.ToArray())
			{
				if (!routines.Contains(r) || r.startFrame == frame) continue;
				if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
				// Only WaitForSeconds and Coroutine handles hold a routine back; any other yielded
				// value, WaitForFixedUpdate and WaitForEndOfFrame included, resumes after the next
				// frame's Update, where Unity waits for its own point in the frame.
				if (r.wait is WaitForSeconds && Time.time < r.resumeAt) continue;
				if (r.wait is Coroutine c && !c.done) continue;
				Advance(r);
			}
		}
	}
}
