// Stand-in for NGUI's UIPanel (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// A panel that does not clip: it spans the whole screen.
public class UIPanel : MonoBehaviour
{
	/// Width of the screen in UI units: the screen's pixels scaled by the UIRoot above the panel
	/// (UI units per pixel = the root's activeHeight / Screen.height); screen pixels without a root.
	public float width
	{
		get
		{
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);

			if (root == null || Screen.height <= 0)
			{
				return Screen.width;
			}
			return Screen.width * (root.activeHeight / (float)Screen.height);
		}
	}
}
