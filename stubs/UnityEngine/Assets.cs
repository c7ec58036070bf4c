// Stand-in for Unity's UnityEngine.TextAsset, ScriptableObject and the script attributes AddComponentMenu,
// ExecuteInEditMode, HideInInspector, RangeAttribute, SerializeField (engine stand-in; not the real engine).
using System;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string mText = "";

		public TextAsset() { }

		// Host side: an asset holding this text.
		public TextAsset(string text) { mText = text ?? ""; }

		public string text { get { return mText; } }
		public override string ToString() { return mText; }
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
