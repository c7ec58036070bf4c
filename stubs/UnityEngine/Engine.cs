// The engine stand-in's internals (stand-in for what Unity's player loop does; not the real engine): the object
// registry, the frame loop, magic-method calls by reflection, activation, destruction, coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		private sealed class MagicMethod
		{
			public MethodInfo Info;
			public Type ParamType; // null: no parameter
			public bool ReturnsEnumerator;
		}

		private sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Name;
			public float Due;
			public float Rate; // < 0: once
			public bool Cancelled;
		}

		private static readonly List<GameObject> sObjects = new List<GameObject>();
		private static readonly List<Component> sComponents = new List<Component>();
		private static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		private static readonly List<Object> sDestroyQueue = new List<Object>();
		private static readonly List<KeyValuePair<Object, float>> sDelayedDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly HashSet<Object> sDestroying = new HashSet<Object>();
		private static readonly Dictionary<Type, Dictionary<string, MagicMethod[]>> sMethodCache = new Dictionary<Type, Dictionary<string, MagicMethod[]>>();

		internal static bool sInFrame;
		private static List<Action> sLater = new List<Action>();
		internal static bool sLoadingScene;
		private static bool sPastEndOfFrame;
		internal static string sPendingLevel;

		// ---------------------------------------------------------------- registry

		internal static void Register(GameObject go) { sObjects.Add(go); }

		internal static void RegisterComponent(Component c)
		{
			sComponents.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) sBehaviours.Add(mb);
		}

		// The scene is loaded: every behaviour of an active object wakes, in the order it was added.
		internal static void EndScene()
		{
			sLoadingScene = false;
			foreach (MonoBehaviour mb in sBehaviours.ToArray())
				if (mb.mGameObject != null && mb.mGameObject.activeInHierarchy) Wake(mb);
		}

		internal static GameObject[] LiveObjects() { return sObjects.ToArray(); }

		internal static List<T> LiveComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in sComponents)
			{
				T t = c as T;
				if (t != null && !t.mIsDestroyed) found.Add(t);
			}
			return found;
		}

		private static MonoBehaviour[] BehavioursSnapshot() { return sBehaviours.ToArray(); }

		// ---------------------------------------------------------------- magic methods

		private static MagicMethod[] Methods(Type type, string name)
		{
			Dictionary<string, MagicMethod[]> byName;
			if (!sMethodCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MagicMethod[]>();
				sMethodCache[type] = byName;
			}
			MagicMethod[] found;
			if (byName.TryGetValue(name, out found)) return found;
			// Most-derived first: a `new` method hides the base one; an override dispatches virtually anyway.
			List<MagicMethod> list = new List<MagicMethod>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1) continue;
					list.Add(new MagicMethod
					{
						Info = m,
						ParamType = ps.Length == 1 ? ps[0].ParameterType : null,
						ReturnsEnumerator = typeof(IEnumerator).IsAssignableFrom(m.ReturnType),
					});
				}
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		// With an argument: a one-parameter method that takes it, else a parameterless one. Without: parameterless first.
		private static MagicMethod FindMethod(Type type, string name, object arg, bool hasArg)
		{
			MagicMethod[] ms = Methods(type, name);
			if (ms.Length == 0) return null;
			if (hasArg)
			{
				foreach (MagicMethod m in ms)
				{
					if (m.ParamType == null) continue;
					if (arg == null ? !m.ParamType.IsValueType : m.ParamType.IsInstanceOfType(arg)) return m;
				}
			}
			foreach (MagicMethod m in ms)
				if (m.ParamType == null) return m;
			foreach (MagicMethod m in ms)
				if (m.ParamType != null) return m;
			return null;
		}

		private static object CallMethod(MonoBehaviour target, MagicMethod m, object arg, out bool ok)
		{
			ok = true;
			object[] args = null;
			if (m.ParamType != null)
			{
				object value = arg;
				if (value == null && m.ParamType.IsValueType) value = Activator.CreateInstance(m.ParamType);
				else if (value != null && !m.ParamType.IsInstanceOfType(value)) value = ConvertArg(value, m.ParamType);
				args = new object[] { value };
			}
			try
			{
				return m.Info.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ok = false;
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				ok = false;
				Debug.LogException(e);
				return null;
			}
		}

		private static object ConvertArg(object value, Type type)
		{
			try { return Convert.ChangeType(value, type); }
			catch (Exception) { return value; }
		}

		// Calls a magic method (Awake, Update, OnTriggerEnter...) if the behaviour has one; an IEnumerator result runs as a coroutine.
		internal static bool CallMagic(MonoBehaviour mb, string name) { return Call(mb, name, null, false); }
		internal static bool CallMagic(MonoBehaviour mb, string name, object arg) { return Call(mb, name, arg, true); }

		private static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MagicMethod m = FindMethod(mb.GetType(), name, arg, hasArg);
			if (m == null) return false;
			bool ok;
			object result = CallMethod(mb, m, arg, out ok);
			if (ok && m.ReturnsEnumerator && result != null) StartCoroutine(mb, (IEnumerator)result, null);
			return true;
		}

		internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object arg)
		{
			MagicMethod m = FindMethod(mb.GetType(), name, arg, arg != null);
			if (m == null || !m.ReturnsEnumerator) return null;
			bool ok;
			return CallMethod(mb, m, arg, out ok) as IEnumerator;
		}

		// SendMessage: every MonoBehaviour of an active object, enabled or not (as Unity).
		internal static bool SendMessageTo(GameObject go, string name, object arg)
		{
			if (Object.IsNull(go) || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.mIsDestroyed) continue;
				received |= Call(mb, name, arg, arg != null);
			}
			return received;
		}

		private static void SendToAll(GameObject go, string name, object arg)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.mIsDestroyed) Call(mb, name, arg, true);
			}
		}

		internal static void SendTrigger(GameObject go, string name, Collider other) { SendToAll(go, name, other); }

		// ---------------------------------------------------------------- activation

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.mIsDestroyed || sLoadingScene) return;
			if (!mb.mAwoken)
			{
				mb.mAwoken = true;
				CallMagic(mb, "Awake");
			}
			if (mb.mEnabled && !mb.mOnEnableCalled && !mb.mIsDestroyed && mb.mGameObject.activeInHierarchy)
			{
				mb.mOnEnableCalled = true;
				CallMagic(mb, "OnEnable");
			}
		}

		// The object just became active in the hierarchy: wake its behaviours, then its active children.
		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy || sLoadingScene) return;
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) Wake(mb);
				else if (c is ParticleSystem) ((ParticleSystem)c).Activated();
				if (!go.activeInHierarchy) return;
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
				if (child.mGameObject.mActiveSelf) Activate(child.mGameObject);
		}

		// The object just stopped being active in the hierarchy: OnDisable and stop coroutines, down the hierarchy.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				StopCoroutines(mb, null, null, null);
				if (mb.mOnEnableCalled)
				{
					mb.mOnEnableCalled = false;
					CallMagic(mb, "OnDisable");
				}
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
				Deactivate(child.mGameObject);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.mIsDestroyed || mb.mGameObject == null || !mb.mAwoken || !mb.mGameObject.activeInHierarchy) return;
			if (mb.mEnabled && !mb.mOnEnableCalled)
			{
				mb.mOnEnableCalled = true;
				CallMagic(mb, "OnEnable");
			}
			else if (!mb.mEnabled && mb.mOnEnableCalled)
			{
				mb.mOnEnableCalled = false;
				CallMagic(mb, "OnDisable");
			}
		}

		// ---------------------------------------------------------------- destruction

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (Object.IsNull(obj)) return;
			if (delay > 0f) sDelayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			else if (!sDestroyQueue.Contains(obj)) sDestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj) || sDestroying.Contains(obj)) return;
			sDestroying.Add(obj);
			try
			{
				GameObject go = obj as GameObject;
				Component c = obj as Component;
				if (go != null) DestroyGameObject(go);
				else if (c != null) DestroyComponent(c);
				else obj.mIsDestroyed = true;
			}
			finally
			{
				sDestroying.Remove(obj);
			}
		}

		private static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy) Deactivate(go);
			CallOnDestroy(go);
			Transform t = go.mTransform;
			if (t.mParent != null && !t.mParent.mGameObject.mIsDestroyed) t.mParent.mChildren.Remove(t);
			MarkDestroyed(go);
		}

		private static void CallOnDestroy(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.mAwoken && !mb.mIsDestroyed) CallMagic(mb, "OnDestroy");
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
				CallOnDestroy(child.mGameObject);
		}

		private static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.mTransform.mChildren.ToArray())
				MarkDestroyed(child.mGameObject);
			foreach (Component c in go.mComponents.ToArray())
				Forget(c);
			// Removed before it is flagged: a destroyed object Equals every other destroyed one (as Unity's).
			sObjects.Remove(go);
			go.mIsDestroyed = true;
		}

		private static void Forget(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, null, null, null);
				CancelInvoke(mb, null);
				mb.mOnEnableCalled = false;
				sBehaviours.Remove(mb);
			}
			sComponents.Remove(c);
			c.mIsDestroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, null, null, null);
				if (mb.mOnEnableCalled)
				{
					mb.mOnEnableCalled = false;
					CallMagic(mb, "OnDisable");
				}
				if (mb.mAwoken) CallMagic(mb, "OnDestroy");
			}
			if (c.mGameObject != null) c.mGameObject.mComponents.Remove(c);
			Forget(c);
		}

		private static void ProcessDestroyQueue()
		{
			while (sDestroyQueue.Count > 0)
			{
				Object obj = sDestroyQueue[0];
				sDestroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		private static void ProcessDelayedDestroys()
		{
			for (int i = 0; i < sDelayedDestroys.Count; i++)
			{
				if (Time.time < sDelayedDestroys[i].Value) continue;
				QueueDestroy(sDelayedDestroys[i].Key, 0f);
				sDelayedDestroys.RemoveAt(i);
				i--;
			}
		}

		// Every root not marked DontDestroyOnLoad goes, with OnDisable/OnDestroy.
		internal static void DestroySceneObjects()
		{
			foreach (GameObject go in LiveObjects())
				if (!go.mIsDestroyed && go.mTransform.mParent == null && !go.mDontDestroyOnLoad) DestroyNow(go);
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.mOwner = owner;
			co.mRoutine = routine;
			co.mMethodName = methodName;
			if (routine == null) { co.mDone = true; return co; }
			if (owner.mIsDestroyed || !owner.mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.mDone = true;
				return co;
			}
			sCoroutines.Add(co);
			Step(co);
			return co;
		}

		private static void Step(Coroutine co)
		{
			if (co.mDone) return;
			co.mLastStepFrame = Time.frameCount;
			bool more;
			try
			{
				more = co.mRoutine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (co.mDone) return;
			if (!more)
			{
				Finish(co);
				return;
			}
			object y = co.mRoutine.Current;
			co.mWaitFor = null;
			co.mWaitsForTime = false;
			co.mWaitsForEndOfFrame = false;
			co.mResumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds)
			{
				co.mWaitsForTime = true;
				co.mResumeTime = Time.time + ((WaitForSeconds)y).mSeconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				co.mWaitsForEndOfFrame = true;
				co.mResumeFrame = sInFrame && !sPastEndOfFrame ? Time.frameCount : Time.frameCount + 1;
			}
			else if (y is IEnumerator)
			{
				co.mWaitFor = StartCoroutine(co.mOwner, (IEnumerator)y, null);
			}
			else if (y is Coroutine || y is WWW)
			{
				co.mWaitFor = y;
			}
		}

		private static void Finish(Coroutine co)
		{
			co.mDone = true;
			sCoroutines.Remove(co);
		}

		private static bool Alive(Coroutine co)
		{
			MonoBehaviour owner = co.mOwner;
			if (owner.mIsDestroyed || !owner.mGameObject.activeInHierarchy)
			{
				Finish(co);
				return false;
			}
			return true;
		}

		private static bool Ready(Coroutine co)
		{
			if (co.mDone || co.mWaitsForEndOfFrame || co.mLastStepFrame == Time.frameCount) return false;
			if (!Alive(co)) return false;
			Coroutine child = co.mWaitFor as Coroutine;
			if (child != null) return child.mDone;
			WWW www = co.mWaitFor as WWW;
			if (www != null)
			{
				www.WaitUntilDone();
				return www.isDone;
			}
			if (co.mWaitsForTime) return Time.time >= co.mResumeTime;
			return Time.frameCount >= co.mResumeFrame;
		}

		private static void CoroutinePass()
		{
			// Repeat so that a coroutine waiting on one that finished in this pass goes on in the same frame.
			bool progress = true;
			while (progress)
			{
				progress = false;
				foreach (Coroutine co in sCoroutines.ToArray())
				{
					if (!Ready(co)) continue;
					Step(co);
					progress = true;
				}
			}
		}

		private static void EndOfFramePass()
		{
			bool progress = true;
			while (progress)
			{
				progress = false;
				foreach (Coroutine co in sCoroutines.ToArray())
				{
					if (co.mDone || !co.mWaitsForEndOfFrame || Time.frameCount < co.mResumeFrame) continue;
					if (!Alive(co)) continue;
					co.mWaitsForEndOfFrame = false;
					Step(co);
					progress = true;
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mOwner != owner) continue;
				if (methodName != null && co.mMethodName != methodName) continue;
				if (routine != null && co.mRoutine != routine) continue;
				if (coroutine != null && co != coroutine) continue;
				Finish(co);
			}
		}

		// ---------------------------------------------------------------- invokes

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			sInvokes.Add(new InvokeEntry { Owner = owner, Name = name, Due = Time.time + time, Rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			foreach (InvokeEntry e in sInvokes.ToArray())
			{
				if (e.Owner != owner || (name != null && e.Name != name)) continue;
				e.Cancelled = true;
				sInvokes.Remove(e);
			}
		}

		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			foreach (InvokeEntry e in sInvokes)
				if (e.Owner == owner && (name == null || e.Name == name)) return true;
			return false;
		}

		private static void InvokePass()
		{
			foreach (InvokeEntry e in sInvokes.ToArray())
			{
				if (e.Cancelled) continue;
				if (e.Owner.mIsDestroyed) { sInvokes.Remove(e); continue; }
				if (Time.time < e.Due) continue;
				if (e.Rate < 0f) sInvokes.Remove(e);
				else e.Due += Math.Max(e.Rate, 0.0001f);
				if (!CallMagic(e.Owner, e.Name))
					Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
			}
		}

		// ---------------------------------------------------------------- the frame

		private static void StartPass()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in BehavioursSnapshot())
				{
					if (mb.mStarted || !mb.mOnEnableCalled || mb.mIsDestroyed) continue;
					mb.mStarted = true;
					CallMagic(mb, "Start");
					any = true;
				}
			}
		}

		private static void UpdatePass(string name)
		{
			foreach (MonoBehaviour mb in BehavioursSnapshot())
				if (mb.mStarted && mb.mOnEnableCalled && !mb.mIsDestroyed) CallMagic(mb, name);
		}

		private static void VisibilityPass()
		{
			foreach (Renderer r in LiveComponents<Renderer>())
			{
				bool visible = r.isVisible;
				if (visible == r.mWasVisible) continue;
				r.mWasVisible = visible;
				SendToAll(r.mGameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
			}
		}

		private static void GuiPass()
		{
			GUI.BeginPass();
			foreach (MonoBehaviour mb in BehavioursSnapshot())
				if (mb.mOnEnableCalled && !mb.mIsDestroyed) CallMagic(mb, "OnGUI");
			GUI.EndPass();
		}

		private static void AdvanceBuiltins()
		{
			foreach (Animation a in LiveComponents<Animation>()) a.Advance(Time.deltaTime);
			foreach (AudioSource s in LiveComponents<AudioSource>()) s.Advance(Time.unscaledDeltaTime);
			foreach (ParticleSystem p in LiveComponents<ParticleSystem>()) p.Advance(Time.deltaTime);
		}

		internal static void Frame()
		{
			if (sInFrame) return;
			// Destroys asked for between frames (by the host's input, a scene's build) take effect before this frame.
			ProcessDestroyQueue();
			sInFrame = true;
			sPastEndOfFrame = false;
			try
			{
				Time.BeginFrame(Host.FrameTime);
				Input.BeginFrame();
				ProcessDelayedDestroys();
				StartPass();
				LaterPass();
				UpdatePass("Update");
				CoroutinePass();
				InvokePass();
				AdvanceBuiltins();
				UpdatePass("LateUpdate");
				// Trigger messages go out here, after LateUpdate. Unity sends its OnTrigger
				// messages in the physics step, before Update.
				Physics.TriggerPass();
				VisibilityPass();
				// Each live, enabled behaviour gets exactly one OnGUI call per frame here. Unity
				// calls OnGUI several times a frame, once per GUI event such as layout and
				// repaint.
				GuiPass();
				EndOfFramePass();
				sPastEndOfFrame = true;
				// Destroy calls queued during the frame take effect only here, after the
				// visibility, OnGUI and end-of-frame passes. So an object destroyed in Update
				// still gets those calls this frame, whereas Unity destroys it after the Update
				// loop and before rendering.
				ProcessDestroyQueue();
				if (sPendingLevel != null)
				{
					string level = sPendingLevel;
					sPendingLevel = null;
					Application.LoadLevelNow(level);
				}
				Input.EndFrame();
			}
			finally
			{
				sInFrame = false;
			}
		}

		internal static void Later(Action action) { sLater.Add(action); }

		// What a plugin's service answered since the last frame arrives now, before Update.
		private static void LaterPass()
		{
			List<Action> due = sLater;
			sLater = new List<Action>();
			foreach (Action action in due)
			{
				try { action(); }
				catch (Exception e) { Host.Log(e.ToString()); }
			}
		}

		internal static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in BehavioursSnapshot())
				if (mb.mOnEnableCalled && !mb.mIsDestroyed) CallMagic(mb, "OnApplicationPause", paused);
		}

		// Everything goes at once, without callbacks.
		internal static void Reset()
		{
			foreach (Component c in sComponents) c.mIsDestroyed = true;
			foreach (GameObject go in sObjects) go.mIsDestroyed = true;
			sObjects.Clear();
			sLoadingScene = false;
			sLater.Clear();
			sComponents.Clear();
			sBehaviours.Clear();
			foreach (Coroutine co in sCoroutines) co.mDone = true;
			sCoroutines.Clear();
			sInvokes.Clear();
			sDestroyQueue.Clear();
			sDelayedDestroys.Clear();
			sDestroying.Clear();
			sPendingLevel = null;
			sInFrame = false;
			sPastEndOfFrame = false;
		}
	}
}
