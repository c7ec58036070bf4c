// Stand-in for the com.TelleRo.Extensions Vector3 extension CloneWith (plain stand-in, not the original code):
// a copy of the vector with the given components replaced.
using UnityEngine;

namespace com.TelleRo.Extensions
{
	public static class Vector3Extensions
	{
		public static Vector3 CloneWith(this Vector3 v, float? x = null, float? y = null, float? z = null)
		{
			return new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);
		}
	}
}
