// Stand-in for the Unity engine's player loop: EngineHost (the host's handle), the frame loop, messages
// found by name through reflection, coroutines, end-of-frame destroys and scene loads. Single-threaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Host-facing API of the engine stand-in (used by host/ and tests).</summary>
	public static class EngineHost
	{
		static string resourcesPath;

		/// <summary>The Resources folder; default "src/Resources" found from the current folder upwards.</summary>
		public static string ResourcesPath
		{
			get
			{
				if (resourcesPath != null) return resourcesPath;
				for (var d = new System.IO.DirectoryInfo(System.IO.Directory.GetCurrentDirectory()); d != null; d = d.Parent)
				{
					string p = System.IO.Path.Combine(d.FullName, "src", "Resources");
					if (System.IO.Directory.Exists(p)) return p;
				}
				return System.IO.Path.Combine("src", "Resources");
			}
			set { resourcesPath = value; Prefabs.ClearCache(); }
		}

		public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;

		/// <summary>Loads the scene now (SceneManager.LoadScene waits for the end of the frame).</summary>
		public static void LoadScene(string name) => Engine.LoadSceneNow(name);

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Engine.RunFrame();
		}

		/// <summary>Runs seconds * 60 frames (frames, whatever Time.timeScale is).</summary>
		public static void RunSeconds(float seconds) => RunFrames((int)Math.Round(seconds / Engine.Step));

		/// <summary>The key is down during the next frame.</summary>
		public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

		/// <summary>A finger goes down at screen (x, y) (pixels, origin bottom-left) in the next frame.</summary>
		public static void Touch(float x, float y) => Input.Queue(TouchPhase.Began, x, y);

		public static void Drag(float x, float y) => Input.Queue(TouchPhase.Moved, x, y);

		public static void Release() => Input.Queue(TouchPhase.Ended, 0f, 0f);

		/// <summary>The player leaves the app (true) or comes back (false).</summary>
		public static void ApplicationPause(bool paused) => Engine.ApplicationPause(paused);

		public static IReadOnlyList<string> OpenedUrls => Engine.openedUrls;

		public static bool QuitRequested => Engine.quitRequested;

		/// <summary>A reference the scene leaves empty on purpose: it gets no placeholder.</summary>
		public static void LeaveEmpty(Component target, string field) => Prefabs.LeaveEmpty(target, field);

		/// <summary>The name of the scene loaded last.</summary>
		public static string ActiveScene => Engine.activeScene;

		/// <summary>Live scene roots (DontDestroyOnLoad ones too), in creation order.</summary>
		public static IEnumerable<GameObject> RootObjects
		{
			get
			{
				foreach (GameObject go in Engine.LiveObjects())
					if (go.tf.parentTf == null) yield return go;
			}
		}

		/// <summary>Destroys every object, clears caches, time and input; registered scenes stay.</summary>
		public static void Reset() => Engine.Reset();
	}

	internal static class Engine
	{
		internal const float Step = 1f / 60f;

		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> openedUrls = new List<string>();
		internal static bool quitRequested;
		internal static string activeScene = "";

		// time
		internal static double time, realtime;
		internal static float deltaTime = Step, timeScale = 1f;
		internal static int frameCount;

		internal static GameObject constructingOwner;
		internal static int templateDepth;
		internal static int deferDepth;
		static List<Component> pending = new List<Component>();

		static readonly List<GameObject> liveObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static string pendingScene;

		enum Phase { Outside, Update, Coroutines, LateUpdate, EndOfFrame }
		static Phase phase = Phase.Outside;

		// ---- objects and components ----

		internal static void RegisterObject(GameObject go)
		{
			if (templateDepth > 0) go.isTemplate = true;
			else liveObjects.Add(go);
		}

		internal static List<GameObject> LiveObjects() => new List<GameObject>(liveObjects);

		internal static Component CreateComponent(GameObject go, Type type)
		{
			GameObject saved = constructingOwner;
			constructingOwner = go;
			try
			{
				var c = (Component)Activator.CreateInstance(type, true);
				c.owner = go;
				return c;
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
			finally
			{
				constructingOwner = saved;
			}
		}

		internal static Component AddComponent(GameObject go, Type type, bool addRequired)
		{
			if (ReferenceEquals(go, null) || go.isDestroyed) throw new NullReferenceException("AddComponent on a destroyed GameObject");
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: can't add a component of type " + type);
				return null;
			}
			if (addRequired)
				foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (rc.type != null && go.GetComponent(rc.type) == null) AddComponent(go, rc.type, true);
			Component c = CreateComponent(go, type);
			go.components.Add(c);
			if (go.isTemplate) return c;
			if (c is MonoBehaviour mb)
			{
				behaviours.Add(mb);
				if (deferDepth > 0) { c.pendingInit = true; pending.Add(c); }
				else if (go.activeInHierarchy) WakeAndEnable(c);
			}
			return c;
		}

		static bool Live(Component c) => !c.isDestroyed && !c.pendingInit && !c.owner.isTemplate && c.owner.activeInHierarchy;

		static void WakeAndEnable(Component c)
		{
			if (!(c is MonoBehaviour mb) || !Live(c)) return;
			if (!c.awoken)
			{
				c.awoken = true;
				CallMessage(mb, "Awake");
			}
			if (Live(c) && mb.enabledFlag && !c.onEnableSent)
			{
				c.onEnableSent = true;
				CallMessage(mb, "OnEnable");
			}
		}

		static void Disable(Component c)
		{
			if (!c.onEnableSent) return;
			c.onEnableSent = false;
			CallMessage((MonoBehaviour)c, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour) || !Live(b) || !b.awoken) return;
			if (b.enabledFlag) WakeAndEnable(b);
			else Disable(b);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeSelfFlag == value) return;
			bool was = go.activeInHierarchy;
			go.activeSelfFlag = value;
			if (was != go.activeInHierarchy) Reconcile(go);
		}

		/// <summary>Sends Awake/OnEnable or OnDisable to the tree after its active state changed.</summary>
		internal static void Reconcile(GameObject root)
		{
			if (root.isTemplate) return;
			foreach (GameObject go in Tree(root))
			{
				if (go.isDestroyed) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || c.isDestroyed || c.pendingInit) continue;
					if (go.activeInHierarchy) WakeAndEnable(c);
					else
					{
						Disable(c);
						StopAllCoroutines(mb);
					}
				}
			}
		}

		internal static List<GameObject> Tree(GameObject root)
		{
			var list = new List<GameObject>();
			var stack = new Stack<GameObject>();
			stack.Push(root);
			while (stack.Count > 0)
			{
				GameObject go = stack.Pop();
				list.Add(go);
				for (int i = go.tf.childList.Count - 1; i >= 0; i--) stack.Push(go.tf.childList[i].owner);
			}
			return list;
		}

		internal static IEnumerable<Component> ComponentsInTree(GameObject root, bool includeInactive)
		{
			foreach (GameObject go in Tree(root))
			{
				if (go.isDestroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				foreach (Component c in go.components.ToArray())
					if (!c.isDestroyed) yield return c;
			}
		}

		/// <summary>Awake/OnEnable are held back while a scene is built or a clone is made.</summary>
		internal static void BeginDefer() { deferDepth++; }

		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			List<Component> list = pending;
			pending = new List<Component>();
			foreach (Component c in list) c.pendingInit = false;
			foreach (Component c in list) WakeAndEnable(c);
		}

		internal static List<Component> PendingComponents() => new List<Component>(pending);

		// ---- destroy ----

		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
			if (IsTemplate(obj)) { Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name); return; }
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
			if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
		}

		internal static void DestroyImmediate(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
			DestroyNow(obj);
		}

		static bool IsTemplate(Object obj) => (obj is GameObject g && g.isTemplate) || (obj is Component c && c.owner != null && c.owner.isTemplate);

		static void DestroyNow(Object obj)
		{
			if (obj.isDestroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = Tree(go);
				if (!go.isTemplate)
				{
					foreach (GameObject g in tree)
						foreach (Component c in g.components.ToArray())
							if (c is MonoBehaviour && !c.isDestroyed) Disable(c);
					foreach (GameObject g in tree)
						foreach (Component c in g.components.ToArray())
							if (c is MonoBehaviour mb && !c.isDestroyed && c.awoken) CallMessage(mb, "OnDestroy");
				}
				go.tf.SetParentRaw(null);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components)
					{
						c.isDestroyed = true;
						if (c is MonoBehaviour mb) { StopAllCoroutines(mb); behaviours.Remove(mb); }
					}
					g.isDestroyed = true;
					liveObjects.Remove(g);
				}
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (!c.owner.isTemplate)
					{
						Disable(c);
						if (c.awoken) CallMessage(mb, "OnDestroy");
					}
					StopAllCoroutines(mb);
					behaviours.Remove(mb);
				}
				c.isDestroyed = true;
				c.owner.components.Remove(c);
			}
			else obj.isDestroyed = true;
		}

		static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.owner;
			if (ReferenceEquals(go, null)) return;
			if (go.tf.parentTf != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.keepOnLoad = true;
		}

		// ---- finding ----

		internal static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in liveObjects)
			{
				if (go.isDestroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components)
					if (!c.isDestroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			Type elem = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			var arr = (Object[])Array.CreateInstance(elem, list.Count);
			list.CopyTo(arr);
			return arr;
		}

		internal static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in liveObjects)
					if (go.name == name && go.activeInHierarchy) return go;
				return null;
			}
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in liveObjects)
			{
				if (go.name != parts[0] || (rootOnly && go.tf.parentTf != null)) continue;
				Transform t = parts.Length > 1 ? go.tf.Find(parts[1]) : go.tf;
				if (t != null && t.owner.activeInHierarchy) return t.owner;
			}
			return null;
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>A method by name on the class or a base below MonoBehaviour, public or not; argCount -1 = any.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					if (argCount < 0 || m.GetParameters().Length == argCount) { found = m; break; }
				}
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				LogException(e);
			}
			return null;
		}

		internal static void LogException(Exception e) => Debug.LogError(e.ToString());

		static void CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return;
			object r = Invoke(m, mb, null);
			if (name == "Start" && r is IEnumerator e && !mb.isDestroyed) StartCoroutine(mb, e, null);
		}

		/// <summary>OnApplicationPause(paused), then OnApplicationFocus(!paused), to every live behaviour that has them.</summary>
		internal static void ApplicationPause(bool paused)
		{
			foreach (string name in new[] { "OnApplicationPause", "OnApplicationFocus" })
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					MethodInfo m = Live(mb) ? FindMethod(mb.GetType(), name, 1) : null;
					if (m != null) Invoke(m, mb, new object[] { name == "OnApplicationPause" ? paused : !paused });
				}
		}

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			int received = 0;
			if (!go.isDestroyed && go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || c.isDestroyed) continue;
					Type t = c.GetType();
					MethodInfo m = FindMethod(t, name, value != null ? 1 : 0) ?? FindMethod(t, name, value != null ? 0 : 1);
					if (m == null) continue;
					received++;
					Invoke(m, mb, m.GetParameters().Length == 1 ? new[] { value } : null);
				}
			}
			if (received == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null"); return null; }
			if (mb.isDestroyed || mb.owner.isTemplate || !mb.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName, object value, bool withValue)
		{
			Type t = mb.GetType();
			MethodInfo m = withValue ? (FindMethod(t, methodName, 1) ?? FindMethod(t, methodName, 0)) : (FindMethod(t, methodName, 0) ?? FindMethod(t, methodName, 1));
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
			var e = Invoke(m, mb, args) as IEnumerator;
			if (e == null) return null;
			return StartCoroutine(mb, e, methodName);
		}

		internal static void StopCoroutines(MonoBehaviour mb, string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (ReferenceEquals(co.owner, mb) && co.methodName == methodName) Stop(co);
		}

		internal static void StopAllCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (ReferenceEquals(co.owner, mb)) Stop(co);
		}

		static void Stop(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		static int NextFrame() => frameCount + 1;

		/// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
		static void Resume(Coroutine co)
		{
			while (!co.done)
			{
				bool more;
				try
				{
					more = co.routine.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					more = false;
				}
				if (co.done) return; // stopped from inside
				if (!more) { Finish(co); return; }
				object y = co.routine.Current;
				co.wait = Wait.Frame;
				co.resumeFrame = NextFrame();
				co.child = null;
				switch (y)
				{
					case null:
						return;
					case WaitForSeconds ws:
						co.wait = Wait.Seconds;
						co.resumeTime = time + ws.seconds;
						return;
					case WaitForEndOfFrame _:
						co.wait = Wait.EndOfFrame;
						co.resumeFrame = phase != Phase.Outside && phase < Phase.EndOfFrame ? frameCount : NextFrame();
						return;
					case CustomYieldInstruction cy:
						bool keep;
						try { keep = cy.keepWaiting; }
						catch (Exception e) { LogException(e); Finish(co); return; }
						if (!keep) continue;
						co.wait = Wait.Custom;
						co.custom = cy;
						return;
					case Coroutine c:
						if (c.done) continue;
						co.wait = Wait.Child;
						co.child = c;
						c.waiters.Add(co);
						return;
					case IEnumerator e:
						var child = new Coroutine { owner = co.owner, routine = e };
						coroutines.Add(child);
						Resume(child);
						if (child.done) continue;
						co.wait = Wait.Child;
						co.child = child;
						child.waiters.Add(co);
						return;
					// The coroutine goes on at once; Unity waits until the operation has
					// completed.
					case AsyncOperation _:
						continue;
					default:
						return;
				}
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
			foreach (Coroutine w in co.waiters.ToArray())
			{
				if (w.done || !ReferenceEquals(w.child, co)) continue;
				w.child = null;
				Resume(w);
			}
			co.waiters.Clear();
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				MonoBehaviour mb = co.owner;
				if (mb.isDestroyed || !mb.owner.activeInHierarchy) { Stop(co); continue; }
				bool ready;
				switch (co.wait)
				{
					case Wait.Frame: ready = !endOfFrame && frameCount >= co.resumeFrame; break;
					case Wait.Seconds: ready = !endOfFrame && frameCount >= co.resumeFrame && time + 1e-6 >= co.resumeTime; break;
					case Wait.EndOfFrame: ready = endOfFrame && frameCount >= co.resumeFrame; break;
					case Wait.Custom:
						if (endOfFrame || frameCount < co.resumeFrame) { ready = false; break; }
						try { ready = !co.custom.keepWaiting; }
						catch (Exception e) { LogException(e); Finish(co); continue; }
						break;
					default: ready = false; break;
				}
				if (ready) Resume(co);
			}
		}

		// ---- frame loop ----

		internal static void RunFrame()
		{
			// Each frame is a fixed 1/60 s scaled by timeScale, and only Start, Update and
			// LateUpdate are sent; unlike Unity, FixedUpdate and OnGUI are never called.
			frameCount++;
			deltaTime = Step * timeScale;
			time += deltaTime;
			realtime += Step;
			Input.BeginFrame();
			try
			{
				phase = Phase.Update;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (Live(mb) && mb.awoken && mb.enabledFlag && !mb.started)
					{
						mb.started = true;
						CallMessage(mb, "Start");
					}
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (Live(mb) && mb.started && mb.enabledFlag) CallMessage(mb, "Update");
				phase = Phase.Coroutines;
				RunCoroutines(false);
				phase = Phase.LateUpdate;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (Live(mb) && mb.started && mb.enabledFlag) CallMessage(mb, "LateUpdate");
				phase = Phase.EndOfFrame;
				RunCoroutines(true);
				ProcessDestroys();
				if (pendingScene != null)
				{
					string s = pendingScene;
					pendingScene = null;
					LoadSceneNow(s);
				}
			}
			finally
			{
				phase = Phase.Outside;
				Input.EndFrame();
			}
		}

		// ---- scenes ----

		internal static void RequestScene(string name) { pendingScene = name; }

		internal static void LoadSceneNow(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			pendingScene = null;
			foreach (GameObject go in LiveObjects())
				if (!go.isDestroyed && go.tf.parentTf == null && !go.keepOnLoad) DestroyNow(go);
			pendingDestroy.RemoveAll(o => o.isDestroyed);
			activeScene = name;
			BeginDefer();
			try
			{
				try { build(); }
				catch (Exception e) { LogException(e); }
				foreach (Component c in PendingComponents())
					if (!c.isDestroyed) Prefabs.FillPlaceholders(c, 1);
			}
			finally
			{
				EndDefer();
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in LiveObjects())
				if (!go.isDestroyed && go.tf.parentTf == null) DestroyNow(go);
			liveObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			pending = new List<Component>();
			deferDepth = 0;
			templateDepth = 0;
			pendingScene = null;
			activeScene = "";
			time = realtime = 0;
			deltaTime = Step;
			timeScale = 1f;
			frameCount = 0;
			openedUrls.Clear();
			quitRequested = false;
			Input.ResetState();
			PlayerPrefs.ClearCache();
			Prefabs.ClearCache();
			Random.Reseed();
		}
	}

	internal enum Wait { Frame, Seconds, EndOfFrame, Custom, Child }

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Wait wait;
		internal int resumeFrame;
		internal double resumeTime;
		internal CustomYieldInstruction custom;
		internal Coroutine child;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine() { }
	}

	/// <summary>Waits the given seconds of scaled time (Time.timeScale).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene at the end of the frame: every object not kept with DontDestroyOnLoad is destroyed.</summary>
		public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
	}
}
