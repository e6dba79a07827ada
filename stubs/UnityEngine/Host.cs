// Stand-in for the Unity player's frame loop and scene (stand-in only, not Unity API): the host
// registers prefabs and levels, loads the first level and runs frames of simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Plays the part of Unity's player. Registered level templates are cloned into s_objects. Each
	/// RunFrame advances Time, calls Start and then Update on live scripts by reflection, steps
	/// coroutines, carries out queued destroys and any pending LoadLevel, and then ends Input's
	/// frame. Clone wakes the copies with Awake and OnEnable. DestroyNow sends OnDisable and
	/// OnDestroy, children before their parent.
	/// </summary>
	public static class Host
	{
		/// <summary>While true, new GameObjects are assets (prefabs or level templates): not in the scene, no messages.</summary>
		public static bool Authoring;
		public const float FrameTime = 1f / 30f;
		public static Exception LastException;

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<string, GameObject[]>> s_levels = new List<KeyValuePair<string, GameObject[]>>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static string s_pendingLevel;

		public static void RegisterPrefab(string path, Object prefab) { s_resources[path] = prefab; }

		public static void RegisterLevel(string name, params GameObject[] roots)
		{
			s_levels.RemoveAll(delegate(KeyValuePair<string, GameObject[]> l) { return l.Key == name; });
			s_levels.Add(new KeyValuePair<string, GameObject[]>(name, roots));
		}

		/// <summary>Builds the first level at once; like Unity, it gets no OnLevelWasLoaded.</summary>
		public static void LoadFirstLevel(string name) { BuildLevel(name, false); }

		/// <summary>Runs whole frames at 30 a second for the given simulated time.</summary>
		public static void Run(float seconds)
		{
			// Unlike Unity, where the frame time varies, every frame here is exactly FrameTime
			// long; a span is rounded up to whole frames and never runs fewer than one.
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
			for (int i = 0; i < frames; i++)
			{
				RunFrame(FrameTime);
			}
		}

		/// <summary>One frame: Start for new scripts, Update, coroutines, then the end of frame.</summary>
		public static void RunFrame(float dt)
		{
			Time.Advance(dt);
			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour mb in live)
			{
				if (!mb.m_started && IsLive(mb))
				{
					mb.m_started = true;
					Call(mb, "Start", null);
				}
			}
			// Only Start and Update are sent each frame; Unity's FixedUpdate, LateUpdate and OnGUI
			// never run here.
			foreach (MonoBehaviour mb in live)
			{
				if (IsLive(mb))
				{
					Call(mb, "Update", null);
				}
			}
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				Step(co);
			}
			foreach (Object obj in s_destroyQueue.ToArray())
			{
				DestroyNow(obj);
			}
			s_destroyQueue.Clear();
			if (s_pendingLevel != null)
			{
				string level = s_pendingLevel;
				s_pendingLevel = null;
				BuildLevel(level, true);
			}
			Input.EndFrame();
		}

		public static void SendToAll(string message, object value)
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.m_destroyed)
				{
					Deliver(go, message, value);
				}
			}
		}

		public static void SetApplicationPaused(bool paused) { SendToAll("OnApplicationPause", paused); }

		public static void Quit()
		{
			SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		static void BuildLevel(string name, bool sendLoaded)
		{
			int index = s_levels.FindIndex(delegate(KeyValuePair<string, GameObject[]> l) { return l.Key == name; });
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.transform.m_parent == null && !go.m_keepOnLoad && !go.m_destroyed)
				{
					DestroyNow(go);
				}
			}
			Application.isLoadingLevel = true;
			foreach (GameObject root in s_levels[index].Value)
			{
				Clone(root, false);
			}
			Application.isLoadingLevel = false;
			Application.loadedLevelName = name;
			if (sendLoaded)
			{
				SendToAll("OnLevelWasLoaded", index);
			}
		}

		static bool IsLive(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && mb.m_gameObject.InScene && mb.m_gameObject.m_active;
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects.ToArray())
			{
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && IsLive(mb))
					{
						live.Add(mb);
					}
				}
			}
			return live;
		}

		internal static Object[] FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || !go.m_active)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed)
					{
						found.Add(c);
					}
				}
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return result;
		}

		/// <summary>The object and all its descendants, parents first.</summary>
		internal static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			all.Add(root);
			for (int i = 0; i < all.Count; i++)
			{
				foreach (Transform child in all[i].transform.m_children)
				{
					all.Add(child.gameObject);
				}
			}
			return all;
		}

		#region messages
		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			s_methods[key] = found;
			return found;
		}

		/// <summary>Calls a message method at any access level; one that returns IEnumerator runs as a coroutine.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
			{
				return false;
			}
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (value == null)
				{
					args = new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
				}
				else if (pt.IsInstanceOfType(value))
				{
					args = new object[] { value };
				}
				else
				{
					return false;
				}
			}
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator)
				{
					StartCoroutine(mb, (IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
			}
			return true;
		}

		internal static void Report(Exception e)
		{
			LastException = e;
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static bool Deliver(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_destroyed)
				{
					received |= Call(mb, name, value);
				}
			}
			return received;
		}

		/// <summary>Awake once, then OnEnable: run when a script first becomes live in the scene.</summary>
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake", null);
			}
			if (!mb.m_destroyed && mb.m_enabled && mb.m_gameObject.m_active)
			{
				Call(mb, "OnEnable", null);
			}
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_routine = routine;
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			// Only the destruction of the owner stops a coroutine here; Unity also stops it when
			// the owner's GameObject is deactivated.
			if (co.m_owner.m_destroyed)
			{
				s_coroutines.Remove(co);
				return;
			}
			bool more = false;
			try
			{
				// Unlike Unity, the value a coroutine yields is never looked at: WaitForSeconds or
				// a nested routine does not delay it, and each live coroutine advances exactly one
				// step per frame.
				more = co.m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
			}
			if (!more)
			{
				s_coroutines.Remove(co);
			}
		}
		#endregion

		#region create and destroy
		internal static void QueueDestroy(Object obj)
		{
			if (obj && !s_destroyQueue.Contains(obj))
			{
				s_destroyQueue.Add(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				EndComponent(c);
				c.m_gameObject.m_components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				DestroyNow(child.gameObject);
			}
			foreach (Component c in go.m_components.ToArray())
			{
				EndComponent(c);
			}
			go.m_destroyed = true;
			if (go.transform.m_parent != null)
			{
				go.transform.m_parent.m_children.Remove(go.transform);
			}
			s_objects.Remove(go);
		}

		static void EndComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_awoken && !mb.m_destroyed)
			{
				if (mb.m_enabled && mb.m_gameObject.m_active)
				{
					Call(mb, "OnDisable", null);
				}
				Call(mb, "OnDestroy", null);
			}
			c.m_destroyed = true;
		}

		/// <summary>
		/// A fresh copy of the object's hierarchy with its components and field values. References to
		/// objects inside the copied hierarchy point at the copies; [Serializable] values are copied.
		/// </summary>
		internal static Object Clone(Object original, bool cloneSuffix)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CloneTree(src, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			}
			if (cloneSuffix)
			{
				copy.m_name = src.m_name + "(Clone)";
			}
			foreach (GameObject go in Tree(copy))
			{
				if (go.m_active)
				{
					foreach (Component c in go.m_components.ToArray())
					{
						// Unlike Unity, which calls Awake on a disabled script whose GameObject is
						// active, a disabled script gets no Awake here.
						if (c is MonoBehaviour && ((MonoBehaviour)c).m_enabled)
						{
							Wake((MonoBehaviour)c);
						}
					}
				}
			}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(src.m_name, false);
			copy.tag = src.tag;
			copy.m_active = src.m_active;
			map[src] = copy;
			Transform st = src.transform, ct = copy.transform;
			map[st] = ct;
			ct.m_localPosition = st.m_localPosition;
			ct.m_localRotation = st.m_localRotation;
			ct.m_localScale = st.m_localScale;
			ct.m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(ct);
			}
			foreach (Component c in src.m_components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in st.m_children)
			{
				CloneTree(child.gameObject, ct, map, pairs);
			}
			return copy;
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour))
				{
					continue;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
			{
				return v;
			}
			object mapped;
			if (map.TryGetValue(v, out mapped))
			{
				return mapped;
			}
			if (v is Object)
			{
				return v;
			}
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = copy;
				for (int i = 0; i < a.Length; i++)
				{
					copy.SetValue(CopyValue(a.GetValue(i), map), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (object item in (IList)v)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = copy;
				CopyFields(v, copy, t, map);
				return copy;
			}
			return v;
		}
		#endregion
	}
}
