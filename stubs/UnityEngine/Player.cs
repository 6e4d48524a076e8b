// Stand-in for the Unity player itself (not Unity API): the scene registry, the frame loop, the object registry, the lifecycle messages, the log and the host's input; used by the host (example/) and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>The length of one frame (game time).</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>Every line written by Debug.Log* (and so by the game's Logger).</summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		/// <summary>WWW host name → "host:port" replacements (from env UNITY_WWW_HOSTS = "a=127.0.0.1:1,b=127.0.0.1:2").</summary>
		public static readonly Dictionary<string, string> HostMap = ReadHostMap();

		/// <summary>Certificate hashes (hex SHA-1) that WWW trusts beside the machine's own: the host adds the config server stand-in's.</summary>
		public static readonly HashSet<string> TrustedCertificates = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>What Application.systemLanguage answers (the phone's language).</summary>
		public static SystemLanguage SystemLanguage = SystemLanguage.English;

		static string s_PersistentDataPath;
		static string s_DataPath;

		/// <summary>Application.persistentDataPath, set by the host (a folder under the system temp dir until then).</summary>
		public static string PersistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityPlayer", "persistent");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set
			{
				if (s_PersistentDataPath != value) PlayerPrefs.ClearCache();
				s_PersistentDataPath = value;
			}
		}

		/// <summary>Application.dataPath, set by the host (a folder under the system temp dir until then).</summary>
		public static string DataPath
		{
			get
			{
				if (s_DataPath == null)
					s_DataPath = Path.Combine(Path.GetTempPath(), "UnityPlayer", "data");
				Directory.CreateDirectory(s_DataPath);
				return s_DataPath;
			}
			set { s_DataPath = value; }
		}

		static Dictionary<string, string> ReadHostMap()
		{
			Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string env = Environment.GetEnvironmentVariable("UNITY_WWW_HOSTS");
			if (!string.IsNullOrEmpty(env))
			{
				foreach (string pair in env.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0) map[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
				}
			}
			return map;
		}

		// ---- scenes ----

		static readonly SortedDictionary<int, (string name, Action build)> s_Scenes = new SortedDictionary<int, (string, Action)>();
		static int s_PendingLoad = -1;
		static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
		static bool s_Building;
		static List<Component> s_Pending = new List<Component>();

		public static int CurrentScene { get; private set; } = -1;
		public static string CurrentSceneName { get; private set; } = "";

		public static void RegisterScene(int buildIndex, string name, Action build) { s_Scenes[buildIndex] = (name, build); }

		internal static int SceneIndex(string name)
		{
			foreach (var kv in s_Scenes)
				if (kv.Value.name == name) return kv.Key;
			return -1;
		}

		/// <summary>Asks for a scene load at the end of the current frame (SceneManager.LoadScene, Application.LoadLevelAsync).</summary>
		internal static bool RequestLoad(int index, AsyncOperation op)
		{
			if (!s_Scenes.ContainsKey(index))
			{
				Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			s_PendingLoad = index;
			if (op != null) s_PendingOps.Add(op);
			return true;
		}

		/// <summary>Loads a scene at once (used to boot): destroys every object not kept with DontDestroyOnLoad, builds the scene, Awake/OnEnable, sceneLoaded, OnLevelWasLoaded.</summary>
		public static void LoadScene(int index)
		{
			if (!s_Scenes.TryGetValue(index, out var scene))
			{
				Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
			Compact();
			CurrentScene = index;
			CurrentSceneName = scene.name;

			s_Building = true;
			try { scene.build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { s_Building = false; }
			List<Component> pending = s_Pending;
			s_Pending = new List<Component>();
			foreach (Component c in pending)
				if (c.m_GameObject.IsLive && c.m_GameObject.activeInHierarchy) AwakeAndEnable(c);

			SceneManager.RaiseSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnLevelWasLoaded", index, true);
		}

		// ---- the frame loop ----

		static bool s_QuitSent;

		/// <summary>Runs one frame of FrameTime.</summary>
		public static void Step()
		{
			WWW.CompletePending();
			Time.Advance(FrameTime);
			Input.BeginFrame();

			RunStarts();
			Input.DeliverEvents();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && mb.isActiveAndEnabled) CallMessage(mb, "Update", null, false);
			RunInvokes();
			Coroutines.Run(false);
			RunStarts();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Started && mb.isActiveAndEnabled) CallMessage(mb, "LateUpdate", null, false);
			Coroutines.Run(true);

			ProcessDestroys();
			if (s_PendingLoad >= 0)
			{
				int index = s_PendingLoad;
				s_PendingLoad = -1;
				LoadScene(index);
				foreach (AsyncOperation op in s_PendingOps) op.m_Done = true;
				s_PendingOps.Clear();
			}
			if (QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnApplicationQuit", null, false);
				PlayerPrefs.Save();
			}
			Compact();
		}

		/// <summary>Runs frames for the given game time (unscaled).</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Runs frames until the condition holds (true) or maxSeconds of game time have passed (false).</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			if (condition()) return true;
			int frames = (int)Math.Ceiling(maxSeconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++)
			{
				Step();
				if (condition()) return true;
			}
			return false;
		}

		/// <summary>Destroys every object and clears scenes, log, input, time, invokes, loaded resources and the PlayerPrefs cache.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_Pending.Clear();
			s_PendingOps.Clear();
			s_PendingLoad = -1;
			s_Building = false;
			Coroutines.Clear();
			s_Scenes.Clear();
			CurrentScene = -1;
			CurrentSceneName = "";
			Input.Reset();
			Time.Reset();
			PlayerPrefs.ClearCache();
			Resources.ClearCache();
			WWW.ClearPending();
			EventSystem.current = null;
			QuitRequested = false;
			s_QuitSent = false;
			Log.Clear();
		}

		// ---- input from the host ----

		/// <summary>A touch (and left mouse button) at the screen point: Began in the next frame, Ended in the one after.</summary>
		public static void Tap(Vector2 screenPos) => Input.EnqueueTap(screenPos);

		/// <summary>A touch moving from one screen point to another over a few frames (Began, Moved..., Ended);
		/// the drag is also delivered to the IBeginDragHandler/IDragHandler/IEndDragHandler of the targets.</summary>
		public static void Drag(Vector2 from, Vector2 to, params GameObject[] targets) => Input.EnqueueDrag(from, to, targets);

		/// <summary>A key pressed in the next frame (GetKeyDown) and released in the one after.</summary>
		public static void KeyPress(KeyCode key) => Input.EnqueueKey(key);

		// ---- log ----

		internal static void WriteLog(string line)
		{
			lock (Log) Log.Add(line);
		}

		// ---- object registry ----

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static bool BuildingAsset;

		/// <summary>The live GameObjects (not prefab assets, not destroyed), in creation order.</summary>
		public static IReadOnlyList<GameObject> Objects
		{
			get
			{
				Compact();
				return s_Objects.AsReadOnly();
			}
		}

		internal static void RegisterObject(GameObject go) => s_Objects.Add(go);
		internal static void RegisterBehaviour(MonoBehaviour mb) => s_Behaviours.Add(mb);

		static void Compact()
		{
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed) yield return go;
		}

		/// <summary>The live, active GameObjects (or their components) of that type, in creation order.</summary>
		internal static IEnumerable<Object> FindLive(Type type)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- lifecycle ----

		internal static void OnCreatedActive(GameObject go)
		{
			if (go.IsLive && go.activeInHierarchy) Activate(go);
		}

		internal static void ComponentAdded(Component c)
		{
			if (s_Building) s_Pending.Add(c);
			else AwakeAndEnable(c);
		}

		/// <summary>The object has just become active in the hierarchy: Awake (first time) and OnEnable for it and its active children.</summary>
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) return;
				ComponentAdded(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf && !child.m_Destroyed && go.activeInHierarchy) Activate(child.gameObject);
		}

		static void AwakeAndEnable(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.m_Destroyed) return;
			if (!mb.m_Awakened)
			{
				mb.m_Awakened = true;
				CallMessage(mb, "Awake", null, false);
			}
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled && !mb.m_EnabledState)
			{
				mb.m_EnabledState = true;
				CallMessage(mb, "OnEnable", null, false);
			}
		}

		/// <summary>The object is no longer active in the hierarchy: OnDisable, and its coroutines stop.</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				Coroutines.StopAll(mb);
				if (mb.m_EnabledState)
				{
					mb.m_EnabledState = false;
					CallMessage(mb, "OnDisable", null, false);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.m_GameObject.IsLive || !mb.m_Awakened || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled && !mb.m_EnabledState)
			{
				mb.m_EnabledState = true;
				CallMessage(mb, "OnEnable", null, false);
			}
			else if (!mb.m_Enabled && mb.m_EnabledState)
			{
				mb.m_EnabledState = false;
				CallMessage(mb, "OnDisable", null, false);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started || !mb.m_Awakened || !mb.isActiveAndEnabled) continue;
				mb.m_Started = true;
				CallMessage(mb, "Start", null, false);
			}
		}

		// ---- messages ----

		const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] FindMethods(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = Array.Empty<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(MethodFlags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				if (list.Count > 0) { found = list.ToArray(); break; }
			}
			s_Methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the behaviour's method of that name (private and inherited included); a returned IEnumerator starts as a coroutine.
		/// Exceptions are logged. False when there is no such method.</summary>
		internal static bool CallMessage(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo[] methods = FindMethods(mb.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo m = methods[0];
			foreach (MethodInfo candidate in methods)
				if (candidate.GetParameters().Length == (hasArg ? 1 : 0)) { m = candidate; break; }
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				object a = arg;
				if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
				args = new[] { a };
			}
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine && !mb.m_Destroyed) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		// ---- InvokeRepeating ----

		sealed class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
			public bool cancelled;
		}

		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.cancelled || !e.target.m_GameObject.IsLive || e.target.m_Destroyed) { e.cancelled = true; continue; }
				if (Time.time < e.time || !e.target.m_GameObject.activeInHierarchy) continue;
				if (e.repeat > 0f) e.time += e.repeat;
				else e.cancelled = true;
				CallMessage(e.target, e.method, null, false);
			}
			s_Invokes.RemoveAll(e => e.cancelled);
		}

		// ---- Destroy ----

		static readonly List<(Object obj, float due)> s_DestroyQueue = new List<(Object, float)>();

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_DestroyQueue.Add((obj, t <= 0f ? float.NegativeInfinity : Time.time + t));
		}

		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				List<Object> due = new List<Object>();
				s_DestroyQueue.RemoveAll(e =>
				{
					if (e.due > Time.time) return false;
					due.Add(e.obj);
					return true;
				});
				if (due.Count == 0) return;
				foreach (Object o in due) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			switch (obj)
			{
				case GameObject go:
					if (go.IsLive && go.activeInHierarchy) Deactivate(go);
					SendOnDestroy(go);
					MarkDestroyed(go);
					go.transform.AttachRaw(null);
					break;
				case Component c:
					if (c is MonoBehaviour mb)
					{
						Coroutines.StopAll(mb);
						if (mb.m_EnabledState)
						{
							mb.m_EnabledState = false;
							CallMessage(mb, "OnDisable", null, false);
						}
						if (mb.m_Awakened) CallMessage(mb, "OnDestroy", null, false);
					}
					c.m_Destroyed = true;
					c.m_GameObject.m_Components.Remove(c);
					break;
				default:
					obj.m_Destroyed = true;
					break;
			}
		}

		static void SendOnDestroy(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && mb.m_Awakened && !mb.m_Destroyed) CallMessage(mb, "OnDestroy", null, false);
			foreach (Transform child in go.transform.m_Children.ToArray())
				SendOnDestroy(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
			}
			foreach (Transform child in go.transform.m_Children)
				MarkDestroyed(child.gameObject);
		}
	}
}
