using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small shared helpers.
/// </summary>
public static class GARREZAUtils
{
	// Screens whose long side has at least this many pixels count as Retina HD.
	private const int kRetinaHdLongSide = 1920;

	/// <summary>
	/// Whether the screen is Retina HD class (1920 pixels or more on its long side).
	/// </summary>
	public static bool IsRetinaHdDevice()
	{
		return Mathf.Max(Screen.width, Screen.height) >= kRetinaHdLongSide;
	}

	/// <summary>
	/// A new list holding the items, in order (e.g. a snapshot of a dictionary's keys).
	/// </summary>
	public static List<T> ToDynList<T>(IEnumerable<T> items)
	{
		return new List<T>(items);
	}
}
