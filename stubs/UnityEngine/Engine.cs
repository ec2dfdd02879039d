// Stand-in for the engine's player loop, used by the host only: frame step, scene loading, messages,
// coroutines, object life cycle, input setters and the asset registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private enum Phase { Update, Coroutines, Gui, EndOfFrame }

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public int yieldFrame;
			public double resumeAt;
			public bool done;
		}

		private class Repeat
		{
			public MonoBehaviour owner;
			public string method;
			public double next;
			public float rate;
		}

		public static TextWriter Out = Console.Out;
		/// <summary>Builds the objects of the named scene; called by every load.</summary>
		public static Action<string> SceneBuilder;
		public static bool QuitRequested;
		public static string SceneName { get; private set; } = string.Empty;
		public static IReadOnlyList<string> GuiTexts { get { return s_lastGuiTexts; } }

		internal static double s_time;
		internal static bool s_inGui;
		internal static Vector2? s_guiClick;
		internal static readonly List<string> s_guiTexts = new List<string>();
		internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		private static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<Component> s_components = new List<Component>();
		private static readonly List<Object> s_pendingDestroy = new List<Object>();
		private static readonly List<Routine> s_routines = new List<Routine>();
		private static readonly List<Repeat> s_repeats = new List<Repeat>();
		private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		private static List<string> s_lastGuiTexts = new List<string>();
		private static int s_frame;
		private static Phase s_phase;
		private static bool s_building;
		private static string s_pendingLoad;
		private static AsyncOperation s_pendingOperation;
		private static int s_loadFrame;

		// ---- host side ----

		public static void Configure(RuntimePlatform platform, string persistentDataPath)
		{
			Application.platform = platform;
			Application.persistentDataPath = persistentDataPath;
			Directory.CreateDirectory(persistentDataPath);
		}

		/// <summary>Forgets every object, coroutine, asset and input state, as a new start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.parent == null)
					_DestroyNow(go);
			s_routines.Clear();
			s_repeats.Clear();
			s_pendingDestroy.Clear();
			s_assets.Clear();
			s_pendingLoad = null;
			s_pendingOperation = null;
			s_time = 0;
			s_frame = 0;
			QuitRequested = false;
			SceneName = string.Empty;
			Input.s_mouseHeld = Input.s_mouseHeldBefore = false;
			Input.s_keys.Clear();
		}

		public static IEnumerable<GameObject> LiveObjects() { return s_objects.ToArray(); }

		public static void RegisterAsset(string path, Object asset)
		{
			if (asset is GameObject go)
				_MarkAsset(go.transform);
			s_assets[path] = asset;
		}

		public static void SetMouse(bool held, Vector2 position)
		{
			Input.s_mouseHeld = held;
			Input.mousePosition = position;
		}

		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
				Input.s_keys.Add(key);
			else
				Input.s_keys.Remove(key);
		}

		/// <summary>A click for the GUI of the next frame, in GUI coordinates (origin top left).</summary>
		public static void ClickGui(Vector2 point) { s_guiClick = point; }

		public static void SetAnimatorState(Animator animator, string state) { animator.m_stateName = state; }

		public static IEnumerable<string> RunningCoroutines()
		{
			foreach (Routine routine in s_routines)
				if (!routine.done && !routine.owner.m_destroyed)
					yield return routine.owner.GetType().Name + "." + routine.body.GetType().Name;
		}

		/// <summary>Calls the method named message on every script of the object, as SendMessage does.</summary>
		public static void SendMessage(GameObject go, string message, object argument = null)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_destroyed)
					_Message(mb, message, argument);
		}

		/// <summary>Unloads the scene (but what is kept with DontDestroyOnLoad), builds the named one and wakes it.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.parent == null && !go.m_persistent && !go.m_destroyed)
					_DestroyNow(go);
			SceneName = name;
			s_building = true;
			try
			{
				if (SceneBuilder != null)
					SceneBuilder(name);
			}
			catch (Exception e)
			{
				_ReportError(e);
			}
			finally
			{
				s_building = false;
			}
			foreach (Component c in s_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_awoken && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
					_Awake(mb);
		}

		/// <summary>One frame: Start, Update, coroutines and repeats, OnGUI, end of frame, destroys, a pending load.</summary>
		public static void Frame()
		{
			s_frame++;
			s_time += Time.deltaTime;
			Component[] components = s_components.ToArray();
			foreach (Component c in components)
			{
				if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_started && _Running(mb))
				{
					mb.m_started = true;
					_Message(mb, "Start");
				}
			}
			s_phase = Phase.Update;
			foreach (Component c in components)
				if (c is MonoBehaviour mb && mb.m_started && _Running(mb))
					_Message(mb, "Update");

			s_phase = Phase.Coroutines;
			// Coroutines keep running while their object is inactive, since only destroyed owners
			// are skipped; Unity stops a script's coroutines when its object is deactivated.
			foreach (Routine routine in s_routines.ToArray())
				if (!routine.done && !routine.owner.m_destroyed && !(routine.wait is WaitForEndOfFrame) && _Ready(routine))
					_Step(routine);
			foreach (Repeat repeat in s_repeats.ToArray())
			{
				if (!repeat.owner.m_destroyed && s_time + 1e-6 >= repeat.next)
				{
					repeat.next += repeat.rate;
					_Message(repeat.owner, repeat.method);
				}
			}

			s_phase = Phase.Gui;
			s_inGui = true;
			s_guiTexts.Clear();
			foreach (Component c in s_components.ToArray())
				if (c is MonoBehaviour mb && mb.m_started && _Running(mb))
					_Message(mb, "OnGUI");
			s_inGui = false;
			s_guiClick = null;
			s_lastGuiTexts = new List<string>(s_guiTexts);

			s_phase = Phase.EndOfFrame;
			foreach (Routine routine in s_routines.ToArray())
				if (!routine.done && !routine.owner.m_destroyed && routine.wait is WaitForEndOfFrame && routine.yieldFrame <= s_frame)
					_Step(routine);
			s_routines.RemoveAll(r => r.done || r.owner.m_destroyed);
			s_repeats.RemoveAll(r => r.owner.m_destroyed);

			foreach (Object o in s_pendingDestroy.ToArray())
				_DestroyNow(o);
			s_pendingDestroy.Clear();

			if (s_pendingLoad != null && (s_pendingOperation == null || s_frame >= s_loadFrame))
			{
				string name = s_pendingLoad;
				AsyncOperation operation = s_pendingOperation;
				s_pendingLoad = null;
				s_pendingOperation = null;
				LoadScene(name);
				if (operation != null)
					operation.isDone = true;
			}
			Input.s_mouseHeldBefore = Input.s_mouseHeld;
			s_phase = Phase.Update;
		}

		// ---- engine side ----

		/// <summary>A plain load happens at the end of this frame, an asynchronous one at the end of the next.</summary>
		internal static void RequestLoad(string name, AsyncOperation operation)
		{
			s_pendingLoad = name;
			s_pendingOperation = operation;
			s_loadFrame = s_frame + 1;
		}

		internal static void Register(GameObject go) { s_objects.Add(go); }

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (!go.m_asset)
				s_components.Add(c);
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!go.m_components.Exists(c => required.m_Type0.IsInstanceOfType(c)))
					AddComponent(go, required.m_Type0);
			Component added = CreateComponent(go, type);
			if (added is MonoBehaviour mb && !s_building && !go.m_asset && go.activeInHierarchy)
				_Awake(mb);
			return added;
		}

		internal static void SetActive(GameObject go, bool value)
		{
			bool before = go.activeInHierarchy;
			go.m_active = value;
			if (before != go.activeInHierarchy && !go.m_asset)
				_ActivationChanged(go.transform, value, true);
		}

		internal static void SetEnabled(Behaviour behaviour, bool value)
		{
			if (behaviour.m_enabled == value)
				return;
			behaviour.m_enabled = value;
			if (!value && behaviour is MonoBehaviour mb && mb.m_awoken && mb.gameObject.activeInHierarchy)
				_Message(mb, "OnDisable");
		}

		/// <summary>
		/// Destroying a Transform is later ignored without any message, where Unity logs an error.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
				s_pendingDestroy.Add(obj);
		}

		/// <summary>
		/// Given a child, this keeps its whole root hierarchy alive across loads; Unity applies
		/// DontDestroyOnLoad only to root objects and warns when it is given a child.
		/// </summary>
		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			Transform root = go.transform;
			while (root.parent != null)
				root = root.parent;
			root.gameObject.m_persistent = true;
		}

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in s_objects)
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		/// <summary>Deep copy with children; fields the engine would serialize are copied and references inside the copy remapped.</summary>
		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasBuilding = s_building;
			s_building = true;
			GameObject copy = _CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component)
					_CopyFields(pair.Key, pair.Value, map);
			s_building = wasBuilding;
			if (!s_building && copy.activeInHierarchy)
				foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>(false))
					_Awake(mb);
			return map[original];
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine routine = new Routine { owner = owner, body = body };
			s_routines.Add(routine);
			_Step(routine);
			return new Coroutine();
		}

		internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float rate)
		{
			s_repeats.Add(new Repeat { owner = owner, method = method, next = s_time + time, rate = rate });
		}

		/// <summary>Calls a method of the script by name, as StartCoroutine(string) does; errors reach the caller.</summary>
		internal static object CallMethod(MonoBehaviour target, string name, object[] args)
		{
			MethodInfo method = _FindMethod(target.GetType(), name, args.Length);
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		// ---- private ----

		private static bool _Running(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// No OnEnable is sent here or anywhere in this stub, while Unity sends it after Awake and
		/// whenever a script or its object is enabled again; only OnDisable exists here.
		/// </summary>
		private static void _Awake(MonoBehaviour mb)
		{
			mb.m_awoken = true;
			_Message(mb, "Awake");
		}

		private static void _ActivationChanged(Transform t, bool active, bool isRoot)
		{
			if (!isRoot && !t.gameObject.m_active)
				return;
			foreach (Component c in t.gameObject.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_destroyed)
					continue;
				if (active && !mb.m_awoken && !s_building)
					_Awake(mb);
				else if (!active && mb.m_awoken && mb.m_enabled)
					_Message(mb, "OnDisable");
			}
			foreach (Transform child in t.m_children.ToArray())
				_ActivationChanged(child, active, false);
		}

		private static void _DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_children.ToArray())
					_DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.m_components.ToArray())
					_DestroyComponent(c, active);
				if (go.transform.m_parent != null)
					go.transform.m_parent.m_children.Remove(go.transform);
				go.m_destroyed = true;
				s_objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				_DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.m_components.Remove(c);
			}
		}

		/// <summary>
		/// Sends OnDisable but never OnDestroy, which Unity sends to each destroyed script that had
		/// awoken.
		/// </summary>
		private static void _DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour mb && mb.m_awoken && mb.m_enabled && active)
				_Message(mb, "OnDisable");
			c.m_destroyed = true;
			s_components.Remove(c);
		}

		private static void _MarkAsset(Transform t)
		{
			t.gameObject.m_asset = true;
			s_objects.Remove(t.gameObject);
			foreach (Component c in t.gameObject.m_components)
				s_components.Remove(c);
			foreach (Transform child in t.m_children)
				_MarkAsset(child);
		}

		private static GameObject _CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.m_active = source.m_active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			go.transform.localScale = source.transform.localScale;
			if (parent != null)
			{
				go.transform.m_parent = parent;
				parent.m_children.Add(go.transform);
			}
			foreach (Component c in source.m_components)
				if (!(c is Transform))
					map[c] = CreateComponent(go, c.GetType());
			foreach (Transform child in source.transform.m_children)
				_CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		private static void _CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			if (source is Behaviour behaviour)
				((Behaviour)target).m_enabled = behaviour.m_enabled;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engineType || field.IsPublic || field.IsDefined(typeof(SerializeField), false))
						field.SetValue(target, _Remap(field.GetValue(source), map));
			}
		}

		private static object _Remap(object value, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (value is Object o)
				return map.TryGetValue(o, out mapped) ? mapped : value;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(_Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(_Remap(item, map));
				return copy;
			}
			if (value is IDictionary dictionary)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry entry in dictionary)
					copy[entry.Key] = _Remap(entry.Value, map);
				return copy;
			}
			// Any other reference, such as an instance of a plain class, ends up shared by the
			// original and its copy, and lists and dictionaries get new containers; Unity's
			// serialization gives the copy its own instances of serializable classes and does not
			// carry dictionaries over.
			return value;
		}

		private static bool _Ready(Routine routine)
		{
			if (routine.wait is AsyncOperation operation)
				return operation.isDone;
			if (routine.wait is WWW www)
				return www.isDone;
			if (routine.wait is WaitForSeconds)
				return s_frame > routine.yieldFrame && s_time + 1e-6 >= routine.resumeAt;
			// Any other yielded value, a Coroutine or a nested IEnumerator included, resumes one
			// frame later; Unity waits until a yielded coroutine has finished.
			return s_frame > routine.yieldFrame;
		}

		private static void _Step(Routine routine)
		{
			try
			{
				if (!routine.body.MoveNext())
				{
					routine.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				_ReportError(e);
				routine.done = true;
				return;
			}
			routine.wait = routine.body.Current;
			routine.yieldFrame = routine.wait is WaitForEndOfFrame && s_phase == Phase.EndOfFrame ? s_frame + 1 : s_frame;
			if (routine.wait is WaitForSeconds seconds)
				routine.resumeAt = s_time + seconds.m_seconds;
		}

		private static MethodInfo _FindMethod(Type type, string name, int argumentCount)
		{
			string key = type.FullName + ":" + name + ":" + argumentCount;
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (method.Name == name && method.GetParameters().Length == argumentCount)
						found = method;
			s_methods[key] = found;
			return found;
		}

		/// <summary>Runs a script message; a method taking one argument gets it. An exception is printed and play goes on.</summary>
		private static void _Message(MonoBehaviour target, string name, object argument = null)
		{
			// A message method written as an iterator, such as IEnumerator Start, is invoked and
			// its enumerator dropped, so its body never runs; Unity runs such a Start as a
			// coroutine.
			MethodInfo method = argument == null ? null : _FindMethod(target.GetType(), name, 1);
			object[] args = method == null ? new object[0] : new[] { argument };
			if (method == null)
				method = _FindMethod(target.GetType(), name, 0);
			if (method == null)
				return;
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				_ReportError(e.InnerException);
			}
		}

		private static void _ReportError(Exception e)
		{
			string trace = e.StackTrace ?? string.Empty;
			int end = trace.IndexOf('\n');
			Out.WriteLine("Error: " + e.GetType().Name + ": " + e.Message + " " + (end < 0 ? trace : trace.Substring(0, end)).Trim());
		}
	}
}
