// Stand-in for Chartboost's ChartboostSDK.CBLocation (plain stand-in, not the vendor's code): a named ad
// location; one object per name.
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		private static Dictionary<string, CBLocation> sLocations = new Dictionary<string, CBLocation>();

		private readonly string mName;

		private CBLocation(string name)
		{
			mName = name;
		}

		public static CBLocation locationFromName(string name)
		{
			CBLocation location;
			if (!sLocations.TryGetValue(name, out location))
			{
				location = new CBLocation(name);
				sLocations[name] = location;
			}
			return location;
		}

		public override string ToString()
		{
			return mName;
		}
	}
}
