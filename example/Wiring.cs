using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
	// Fills what the scene leaves unset, the way a loaded Unity scene has it: every serialized list, array, string and
	// [Serializable] class is there, and each unset object reference of the game's own components gets its own fresh
	// object (a child named after the field), or the scene's one where the game keeps a single one of that kind.
	public static class Wiring
	{
		public static void FillScene()
		{
			foreach (GameObject go in new List<GameObject>(Host.AllObjects))
			{
				foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				{
					Fill(behaviour, 0);
				}
			}
		}

		public static void Fill(object target, int depth)
		{
			Component owner = target as Component;
			for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = (field.IsPublic && !field.IsNotSerialized && !field.IsDefined(typeof(HideInInspector), false))
						|| field.IsDefined(typeof(SerializeField), false);
					if (!serialized || field.IsInitOnly || field.GetValue(target) is object && !IsUnityNull(field.GetValue(target)))
					{
						continue;
					}
					object value = Make(field.FieldType, field.Name, owner, depth);
					if (value != null)
					{
						field.SetValue(target, value);
					}
				}
			}
		}

		static bool IsUnityNull(object value)
		{
			return value is UnityEngine.Object && !(UnityEngine.Object)value;
		}

		static object Make(Type type, string name, Component owner, int depth)
		{
			if (type == typeof(string))
			{
				return string.Empty;
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(type);
			}
			if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && depth < 4 && type.GetConstructor(Type.EmptyTypes) != null)
				{
					object plain = Activator.CreateInstance(type);
					Fill(plain, depth + 1);
					return plain;
				}
				return null;
			}
			if (owner == null || !IsGameType(owner.GetType()) || depth > 3 || type.IsAbstract)
			{
				return null;
			}
			if (type == typeof(GameObject))
			{
				return Child(owner, name).gameObject;
			}
			if (type == typeof(Transform))
			{
				return Child(owner, name);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type == typeof(tk2dCamera) || type == typeof(Camera) || IsGameType(type) && Single(type) != null)
				{
					return UnityEngine.Object.FindObjectOfType(type);
				}
				Component component = Child(owner, name).gameObject.AddComponent(type);
				if (component is MonoBehaviour)
				{
					Fill(component, depth + 1);
				}
				return component;
			}
			UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}

		static Transform Child(Component owner, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = owner.transform;
			return child.transform;
		}

		// A kind the game keeps one of: the scene already holds one.
		static UnityEngine.Object Single(Type type)
		{
			UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(type);
			return found.Length == 1 ? found[0] : null;
		}

		// The game's own classes (global namespace, not a plugin stand-in).
		static bool IsGameType(Type type)
		{
			return type.Namespace == null && type.Assembly == typeof(GameController).Assembly
				&& !type.Name.StartsWith("UI") && !type.Name.StartsWith("tk2d") && type.Name != "NGUITools" && type.Name != "RealTime";
		}
	}
}
