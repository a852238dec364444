// Stand-in for the Unity engine's player loop (the stand-in's own API; tests and host/ drive the game with it).
// It keeps every GameObject and component in a registry in creation order, sends Unity's messages (found by name
// through reflection at any accessibility, the most-derived declaration wins), runs coroutines and Invoke, carries
// out Destroy at the end of the frame, and copies objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

// The Serializable/NonSerialized flags are how Unity's serializer picks fields; they are read here on purpose.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>Raised once per fixed step, after every FixedUpdate of that step (the 2D physics attaches here).</summary>
		public static event Action FixedStepPhysics;

		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();
		static float s_FixedAccumulator;
		static bool s_InFrame;
		static bool s_EndOfFramePassed;

		class PendingInvoke
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		#region Frame loop
		public static void RunFrames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count; i++)
				RunFrame(deltaTime);
		}

		/// <summary>One frame: time, input, pending scene loads, Start, fixed steps, Update, Invoke, coroutines,
		/// LateUpdate, end-of-frame coroutines, then the pending Destroys.</summary>
		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			s_InFrame = true;
			s_EndOfFramePassed = false;
			try
			{
				Time.Advance(deltaTime);
				Input.NextFrame();
				SceneManager.RunPending();

				foreach (Component c in s_Components.ToArray())
				{
					if (c.m_Active && !c.m_Started && !c.m_Destroyed)
					{
						c.m_Started = true;
						Send(c, "Start");
					}
				}

				s_FixedAccumulator += Time.deltaTime;
				float step = Time.fixedDeltaTime;
				int steps = 0;
				while (step > 0f && s_FixedAccumulator >= step - 1E-06f && steps < 20)
				{
					s_FixedAccumulator -= step;
					steps++;
					Time.s_InFixedStep = true;
					try
					{
						SendToStarted("FixedUpdate");
						FixedStepPhysics?.Invoke();
					}
					finally { Time.s_InFixedStep = false; }
				}
				if (steps == 20) s_FixedAccumulator = 0f;

				SendToStarted("Update");
				RunInvokes();
				ResumeCoroutines(false);
				SendToStarted("LateUpdate");
				s_EndOfFramePassed = true;
				ResumeCoroutines(true);
				RunDestroys();
			}
			finally
			{
				s_InFrame = false;
			}
		}

		static void SendToStarted(string message)
		{
			foreach (Component c in s_Components.ToArray())
				if (c.m_Active && c.m_Started && !c.m_Destroyed)
					Send(c, message);
		}

		/// <summary>Ends every object (OnDisable/OnDestroy run), clears the scenes (leaving an empty active scene "Boot")
		/// and resets Time, Input, Screen, Cursor, Application, QualitySettings and the log handler.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || go.transform.m_Parent != null) continue;
				if (IsLive(go)) EndGameObject(go);
				else MarkDestroyed(go);
			}
			foreach (Object o in s_PendingDestroy) o.m_Destroyed = true;
			s_GameObjects.Clear();
			s_Components.Clear();
			s_PendingDestroy.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_FixedAccumulator = 0f;
			SceneManager.ResetScenes();
			Time.ResetTime();
			Input.ResetInput();
			Screen.ResetScreen();
			Cursor.ResetCursor();
			Application.ResetApplication();
			QualitySettings.vSyncCount = 1;
			Debug.ResetLogger();
			Resources.Clear();
		}

		/// <summary>Sends an application message (OnApplicationFocus, OnApplicationPause, OnApplicationQuit) to every
		/// live behaviour in an active GameObject that declares it.</summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (Component c in s_Components.ToArray())
				if (c.m_Awoken && !c.m_Destroyed && IsLive(c.m_GameObject) && c.m_GameObject.activeInHierarchy)
					Send(c, message, args);
		}

		/// <summary>A GameObject standing for a prefab asset: in no scene; it and what is added or parented under it get
		/// no messages and are not found by FindObjectsOfType. Instantiate makes live copies of it.</summary>
		public static GameObject NewPrefab(string name)
		{
			return new GameObject(name, typeof(Transform), true);
		}
		#endregion

		#region Registry and lifecycle
		internal static bool IsLive(GameObject go)
		{
			if (go == null || go.m_Destroyed) return false;
			for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
			{
				GameObject g = t.m_GameObject;
				if (g.m_Ending || (t.m_Parent == null && g.m_IsPrefab)) return false;
			}
			return true;
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			s_Components.Add(c);
			return c;
		}

		internal static Component ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.m_Transform;
			var t = (Transform)Activator.CreateInstance(type, true);
			t.m_GameObject = go;
			t.m_LocalPosition = old.m_LocalPosition;
			t.m_LocalRotation = old.m_LocalRotation;
			t.m_LocalScale = old.m_LocalScale;
			t.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = t;
				t.m_Children.Add(child);
			}
			go.m_Components[go.m_Components.IndexOf(old)] = t;
			s_Components[s_Components.IndexOf(old)] = t;
			go.m_Transform = t;
			old.m_Destroyed = true;
			return t;
		}

		/// <summary>Brings one component in line with its GameObject: Awake once it is live and active, then OnEnable or
		/// OnDisable as its enabled state and activation say.</summary>
		internal static void Refresh(Component c)
		{
			while (true)
			{
				GameObject go = c.m_GameObject;
				bool live = !c.m_Destroyed && !c.m_Ending && IsLive(go) && go.activeInHierarchy;
				if (live && !c.m_Awoken)
				{
					c.m_Awoken = true;
					Send(c, "Awake");
					continue;
				}
				bool want = live && (!(c is Behaviour b) || b.m_Enabled);
				if (want && !c.m_Active)
				{
					c.m_Active = true;
					Send(c, "OnEnable");
					continue;
				}
				if (!want && c.m_Active)
				{
					c.m_Active = false;
					Send(c, "OnDisable");
					continue;
				}
				if (!(live && go.activeInHierarchy) && c is MonoBehaviour mb)
					StopAllCoroutines(mb);
				return;
			}
		}

		/// <summary>Refresh for every component of go and its children, parents first.</summary>
		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c.m_GameObject == go) Refresh(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				RefreshTree(child.m_GameObject);
		}

		internal static void QueueDestroy(Object obj)
		{
			if (obj == null || obj.m_PendingDestroy) return;
			obj.m_PendingDestroy = true;
			s_PendingDestroy.Add(obj);
		}

		static void RunDestroys()
		{
			for (int guard = 0; s_PendingDestroy.Count > 0 && guard < 100; guard++)
			{
				Object[] batch = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in batch)
				{
					if (o.m_Destroyed) continue;
					if (o is GameObject go) EndGameObject(go);
					else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					else if (o is Component c) EndComponent(c);
					else o.m_Destroyed = true;
				}
			}
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		/// <summary>Ends go and its children now: OnDisable for the enabled ones, then OnDestroy for the awoken ones.</summary>
		internal static void EndGameObject(GameObject go)
		{
			var tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree) g.m_Ending = true;
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					Refresh(c);
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy");
			if (go.m_Transform.m_Parent != null && !go.m_Transform.m_Parent.m_GameObject.m_Ending)
				go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
			foreach (GameObject g in tree) MarkDestroyed(g);
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
				CollectTree(child.m_GameObject, tree);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Component c in go.m_Components)
				ForgetComponent(c);
			go.m_Destroyed = true;
			s_GameObjects.Remove(go);
			foreach (Transform child in go.m_Transform.m_Children)
				if (!child.m_GameObject.m_Destroyed) MarkDestroyed(child.m_GameObject);
		}

		static void EndComponent(Component c)
		{
			c.m_Ending = true;
			Refresh(c);
			if (c.m_Awoken) Send(c, "OnDestroy");
			c.m_GameObject.m_Components.Remove(c);
			ForgetComponent(c);
		}

		static void ForgetComponent(Component c)
		{
			c.m_Destroyed = true;
			s_Components.Remove(c);
			if (c is MonoBehaviour mb)
			{
				StopAllCoroutines(mb);
				CancelInvoke(mb);
			}
		}
		#endregion

		#region Messages
		/// <summary>The most-derived instance method of that name taking argCount parameters (or none), at any
		/// accessibility, declared below the engine's own base classes; null when there is none.</summary>
		internal static MethodInfo FindMessage(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (s_Messages.TryGetValue(key, out MethodInfo found)) return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo fallback = null;
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argCount) { found = m; break; }
					if (n == 0) fallback = m;
				}
				found = found ?? fallback;
				if (found != null) break;
			}
			s_Messages[key] = found;
			return found;
		}

		/// <summary>Calls the message on c if its type declares it; an exception is logged, as Unity does, and the loop
		/// goes on. A message returning IEnumerator (IEnumerator Start) runs as a coroutine.</summary>
		internal static object Send(Object c, string message, params object[] args)
		{
			MethodInfo m = FindMessage(c.GetType(), message, args.Length);
			if (m == null) return null;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
				if (result is IEnumerator routine && c is MonoBehaviour mb)
					StartCoroutine(mb, routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, c);
				return null;
			}
		}

		/// <summary>Sends a message with arguments to every component of the GameObject that declares it, enabled or
		/// not (as Unity does for the trigger messages); used by the 2D physics for OnTriggerEnter2D.</summary>
		internal static void SendMessage(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c.m_Awoken && !c.m_Destroyed) Send(c, message, args);
		}
		#endregion

		#region Coroutines and Invoke
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !IsLive(owner.m_GameObject) || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			if (co != null) co.m_Done = true;
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == (object)owner) co.m_Done = true;
		}

		/// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, co.m_Owner);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				co.m_Wait = y;
				co.m_ResumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds ws) co.m_ResumeTime = Time.time + ws.m_Seconds;
				else if (y is WaitForSecondsRealtime wr) co.m_ResumeTime = Time.unscaledTime + wr.m_Seconds;
				else if (y is WaitForEndOfFrame) co.m_ResumeFrame = s_InFrame && !s_EndOfFramePassed ? Time.frameCount : Time.frameCount + 1;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			// A coroutine waiting on this one (yield return StartCoroutine(...)) goes on at once.
			foreach (Coroutine waiter in s_Coroutines.ToArray())
				if (!waiter.m_Done && waiter.m_Wait == co && CanRun(waiter))
				{
					waiter.m_Wait = null;
					Step(waiter);
				}
		}

		static bool CanRun(Coroutine co) => !co.m_Owner.m_Destroyed && IsLive(co.m_Owner.m_GameObject) && co.m_Owner.m_GameObject.activeInHierarchy;

		static bool IsReady(Coroutine co)
		{
			if (Time.frameCount < co.m_ResumeFrame) return false;
			switch (co.m_Wait)
			{
				case WaitForSeconds _: return Time.time >= co.m_ResumeTime - 1E-05f;
				case WaitForSecondsRealtime _: return Time.unscaledTime >= co.m_ResumeTime - 1E-05f;
				case Coroutine other: return other.m_Done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || (co.m_Wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (!CanRun(co))
				{
					co.m_Done = true;
					continue;
				}
				if (IsReady(co)) Step(co);
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time)
		{
			s_Invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)owner);
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke i in s_Invokes.ToArray())
			{
				if (Time.time < i.time - 1E-05f || !s_Invokes.Contains(i)) continue;
				s_Invokes.Remove(i);
				if (!i.owner.m_Destroyed && IsLive(i.owner.m_GameObject))
				{
					if (FindMessage(i.owner.GetType(), i.method, 0) == null)
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					else
						Send(i.owner, i.method);
				}
			}
		}
		#endregion

		#region Instantiate
		static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

		/// <summary>Instantiate: a GameObject (or a component's GameObject) is copied with its children, every component
		/// and its fields; references to objects inside the copy point into the copy. The copy is live (Awake/OnEnable
		/// at once when active) unless its new parent belongs to a prefab. Other objects (materials, assets) are copied
		/// field by field.</summary>
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.m_GameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (srcRoot == null)
			{
				Type type = original.GetType();
				var copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}

			GameObject root = CopyTree(srcRoot, map);
			root.m_Name = srcRoot.m_Name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);

			Transform src = srcRoot.m_Transform, t = root.m_Transform;
			if (parent != null) t.Attach(parent);
			if (hasPose)
			{
				t.position = position;
				t.rotation = rotation;
			}
			else if (parent == null || worldPositionStays)
			{
				t.position = src.position;
				t.rotation = src.rotation;
			}
			root.m_Scene = SceneManager.ActiveSceneData;
			root.m_IsPrefab = false;
			RefreshTree(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.m_Name, src.m_Transform.GetType(), true)
			{
				layer = src.layer,
				tag = src.tag,
				m_ActiveSelf = src.m_ActiveSelf
			};
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			foreach (Component c in src.m_Components)
				if (!(c is Transform) && !c.m_Destroyed)
					map[c] = CreateComponent(go, c.GetType());
			foreach (Transform child in src.m_Transform.m_Children)
			{
				GameObject copy = CopyTree(child.m_GameObject, map);
				copy.m_IsPrefab = false;
				copy.m_Transform.Attach(go.m_Transform);
			}
			return go;
		}

		static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

		/// <summary>Copies the fields of src into dst: all fields of the engine stand-ins' own types, the serialized
		/// fields (public or [SerializeField], of a serializable type) of the game's types, as Unity does.</summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			if (src is Transform st)
			{
				var dt = (Transform)dst;
				dt.m_LocalPosition = st.m_LocalPosition;
				dt.m_LocalRotation = st.m_LocalRotation;
				dt.m_LocalScale = st.m_LocalScale;
			}
			for (Type t = src.GetType(); t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
			{
				bool engineType = t.Assembly == s_EngineAssembly;
				foreach (FieldInfo f in t.GetFields(flags))
				{
					if (!engineType && !IsSerialized(f)) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map, engineType, depth));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType, 0);
		}

		static bool IsSerializableType(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || depth > 2) return false;
			if (typeof(Object).IsAssignableFrom(t) || t.Assembly == s_EngineAssembly) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly;
		}

		static object CloneValue(object value, Dictionary<object, object> map, bool engineType, int depth)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate || depth > 10) return value;
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CloneValue(array.GetValue(i), map, engineType, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					list.Add(CloneValue(item, map, engineType, depth + 1));
				return list;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				return Activator.CreateInstance(t, value);
			bool engineValue = t.Assembly == s_EngineAssembly;
			if (t.IsValueType && engineValue) return value;
			if (!engineValue && !((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly)) return value;
			object clone = t.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType && !engineValue && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				clone = Activator.CreateInstance(t, true);
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(flags))
					if (engineValue || IsSerialized(f))
						f.SetValue(clone, CloneValue(f.GetValue(value), map, engineValue, depth + 1));
			return clone;
		}
		#endregion
	}
}
