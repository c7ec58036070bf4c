// Stand-in for Unity's UnityEngine.GameObject (engine stand-in; not the real engine).
// Always has a Transform; AddComponent wakes the component at once when active; SetActive runs OnEnable/OnDisable
// down the hierarchy (a component's first activation runs its Awake); SendMessage calls methods of any access by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> mComponents = new List<Component>();
		[NonSerialized] internal Transform mTransform;
		[NonSerialized] internal bool mActiveSelf = true;
		[NonSerialized] internal bool mDontDestroyOnLoad;
		[NonSerialized] private string mTag = "Untagged";
		[NonSerialized] private int mLayer;

		public GameObject() : this("New Game Object") { }

		// A new object is active; it has only its Transform, so there is nothing to wake yet.
		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			Engine.Register(this);
			Engine.RegisterComponent(mTransform);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is kept as the tag here, while Unity throws when the tag is not defined in
		/// its tag list.
		/// </summary>
		public string tag { get { return mTag; } set { mTag = value; } }
		/// <summary>
		/// Any int is kept as the layer here, while Unity accepts only 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get { return mLayer; } set { mLayer = value; } }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (mIsDestroyed || !mActiveSelf) return false;
				Transform p = mTransform.mParent;
				return p == null || p.mGameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			bool now = activeInHierarchy;
			if (!was && now) Engine.Activate(this);
			else if (was && !now) Engine.Deactivate(this);
		}

		// Unity 4 shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return mTransform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c);
			if (c is MonoBehaviour && activeInHierarchy) Engine.Wake((MonoBehaviour)c);
			return c;
		}

		internal void AttachComponent(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
			Engine.RegisterComponent(c);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in mComponents)
				if (c is T && !c.mIsDestroyed) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c) && !c.mIsDestroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents)
				if (!c.mIsDestroyed && c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in mComponents)
				if (c is T && !c.mIsDestroyed) found.Add((T)(object)c);
			return found.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c) && !c.mIsDestroyed) found.Add(c);
			return found.ToArray();
		}

		// Self first, then the children depth-first; inactive objects only when includeInactive (Unity's rule).
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T mine = GetComponent<T>();
			if (mine != null) return mine;
			foreach (Transform child in mTransform.mChildren)
			{
				T found = child.mGameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component mine = GetComponent(type);
			if (mine != null) return mine;
			foreach (Transform child in mTransform.mChildren)
			{
				Component found = child.mGameObject.GetComponentInChildren(type);
				if (found != null) return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in mComponents)
				if (c is T && !c.mIsDestroyed) found.Add((T)(object)c);
			foreach (Transform child in mTransform.mChildren.ToArray())
				child.mGameObject.CollectInChildren(found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				if (!t.mGameObject.activeInHierarchy) continue;
				T found = t.mGameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				if (!includeInactive && !t.mGameObject.activeInHierarchy) continue;
				found.AddRange(t.mGameObject.GetComponents<T>());
			}
			return found.ToArray();
		}

		public bool CompareTag(string tag) { return mTag == tag; }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Engine.SendMessageTo(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = mTransform; t != null; t = t.mParent)
				received |= Engine.SendMessageTo(t.mGameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		private bool Broadcast(string methodName, object parameter)
		{
			bool received = Engine.SendMessageTo(this, methodName, parameter);
			foreach (Transform child in mTransform.mChildren.ToArray())
				received |= child.mGameObject.Broadcast(methodName, parameter);
			return received;
		}

		// Active objects only. "/A/B" starts at a root; "A/B" starts at any object named A; "A" is any object named A.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool fromRoot = name[0] == '/';
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[0]) continue;
				if (fromRoot && go.mTransform.mParent != null) continue;
				Transform t = go.mTransform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.FindActiveChild(parts[i]);
				if (t != null) return t.mGameObject;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined just gives null here, unlike Unity, which throws.
			foreach (GameObject go in Engine.LiveObjects())
				if (go.activeInHierarchy && go.mTag == tag) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			// A tag that is not defined gives an empty array here, unlike Unity, which throws.
			foreach (GameObject go in Engine.LiveObjects())
				if (go.activeInHierarchy && go.mTag == tag) found.Add(go);
			return found.ToArray();
		}
	}
}
