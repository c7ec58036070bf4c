// Stand-in for NGUI's UIButton (UI plugin stand-in; not the real plugin).
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// Set by the game while a full-screen ad is up: button input is locked. The flag is
	/// only held here; a host that presses buttons reads it.
	public static bool sInputLocked;
}
