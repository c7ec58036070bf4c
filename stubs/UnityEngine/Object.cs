// Stand-in for Unity's UnityEngine.Object (engine stand-in; not the real engine).
// A destroyed object compares equal to null and converts to false; Destroy takes effect at the end of the frame;
// Instantiate copies a whole hierarchy (see Clone.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int sNextInstanceId;

		[NonSerialized] internal bool mIsDestroyed;
		[NonSerialized] private int mInstanceId = ++sNextInstanceId;
		[NonSerialized] private string mName = "";

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public int GetInstanceID() { return mInstanceId; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mIsDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && IsNull(this)); }
		public override int GetHashCode() { return mInstanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Destroy: at the end of the current frame (called outside a frame, before the next frame).
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.mDontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Clone.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone.Instantiate(original, true, position, rotation); }

		// Components on active GameObjects (Unity's rule), in creation order.
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.mComponents)
					if (!c.mIsDestroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { found.Add(go); continue; }
				foreach (Component c in go.mComponents)
					if (!c.mIsDestroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}
	}
}
