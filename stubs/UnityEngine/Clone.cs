// Stand-in for Unity's Object.Instantiate copying (engine stand-in; not the real engine).
// Copies the whole hierarchy: every GameObject, every component and its serialized fields (public fields and
// [SerializeField] private ones; not static, const, readonly or [NonSerialized]); lists, arrays and [Serializable] plain
// classes are deep-copied; a UnityEngine.Object reference into the original hierarchy points at the copy.
// Engine-side components (namespace UnityEngine) copy all their fields except [NonSerialized] bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Clone
	{
		private const int kMaxDepth = 10;
		private static readonly Dictionary<Type, FieldInfo[]> sFieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) return CopyPlainObject(original);
			GameObject source = go != null ? go : comp.mGameObject;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component src = pair.Key as Component;
				if (src != null) CopyFields(src, pair.Value, map);
			}
			// The copy is a root, placed where the original is in the world (or where asked).
			Transform ct = copy.mTransform, st = source.mTransform;
			ct.mLocalScale = st.mLocalScale;
			ct.mLocalPosition = placed ? position : st.position;
			ct.mLocalRotation = placed ? rotation : st.rotation;
			copy.name = source.name + "(Clone)";
			if (copy.activeInHierarchy) Engine.Activate(copy);
			return go != null ? (Object)copy : map[comp];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.mActiveSelf = source.mActiveSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			foreach (Component c in source.mComponents)
			{
				if (c.mIsDestroyed) continue;
				if (c is Transform)
				{
					map[c] = copy.mTransform;
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.AttachComponent(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.mTransform.mChildren)
			{
				if (child.mGameObject.mIsDestroyed) continue;
				GameObject cc = CopyTree(child.mGameObject, map);
				cc.mTransform.mParent = copy.mTransform;
				copy.mTransform.mChildren.Add(cc.mTransform);
			}
			return copy;
		}

		private static bool IsEngineType(Type t) { return t.Namespace == "UnityEngine"; }

		private static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] found;
			if (sFieldCache.TryGetValue(type, out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsNotSerialized || f.IsLiteral) continue;
					if (engine)
					{
						list.Add(f);
						continue;
					}
					if (f.IsInitOnly) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!IsSerializableType(f.FieldType)) continue;
					list.Add(f);
				}
			}
			found = list.ToArray();
			sFieldCache[type] = found;
			return found;
		}

		private static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			// An array of arrays, or a List of Lists, counts as serializable here and is
			// deep-copied, while Unity does not serialize such nested collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface) return false;
			return IsPlainSerializable(t);
		}

		// A [Serializable] class or struct of the game's own (not the BCL's: Unity does not serialize Dictionary etc.), or an engine one.
		private static bool IsPlainSerializable(Type t)
		{
			if (IsEngineType(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsSerializable && t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in this stub, whereas Unity gives a null field of a
			// [Serializable] class type a new, default instance when it serializes it.
			if (value == null) return null;
			Object uo = value as Object;
			if (!ReferenceEquals(uo, null))
			{
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			if (depth >= kMaxDepth) return value;
			if (t.IsArray)
			{
				Array a = (Array)value;
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return c;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)value;
				IList c = (IList)Activator.CreateInstance(t);
				foreach (object item in l) c.Add(CopyValue(item, map, depth + 1));
				return c;
			}
			// A struct is returned as its boxed copy, without its fields being walked. A list
			// inside it stays shared, and a reference into the original hierarchy is not remapped.
			// Unity serializes a struct's fields the same way as a class's.
			if (t.IsValueType || !IsPlainSerializable(t)) return value;
			object copy = RuntimeHelpers.GetUninitializedObject(t);
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null) copy = ctor.Invoke(null);
			foreach (FieldInfo f in SerializedFields(t))
				f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
			return copy;
		}

		// Materials, textures, ScriptableObjects...: a new object of the same type with its fields copied.
		private static Object CopyPlainObject(Object original)
		{
			if (original is Material) return new Material((Material)original);
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
