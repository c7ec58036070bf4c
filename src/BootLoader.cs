using UnityEngine;

/// <summary>
/// The Boot scene's first object: decides once whether this is a low-end device, which picks the
/// low-end prefabs and effects everywhere else (BootLoader.sLowEnd).
/// </summary>
public class BootLoader : MonoBehaviour
{
	// Devices with this much system memory (MB) or less count as low end.
	private const int kLowEndMemorySize = 512;

	public static bool sLowEnd = false;

	private void Awake()
	{
		sLowEnd = DeviceInfo.SystemMemorySize <= kLowEndMemorySize;
	}
}
