// Stand-in for NGUI's UIButtonMessage (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// On a click, sends functionName to target (or to its own object when target is null).
public class UIButtonMessage : MonoBehaviour
{
	/// While set, no button message is sent.
	public static bool sLocked;

	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (sLocked || !enabled || string.IsNullOrEmpty(functionName))
		{
			return;
		}

		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName);
	}
}
