/*
 * Stores a build's configuration, version and date as strings, each falling back to the "Unknown"
 * sentinel, and derives the dot-separated parts of the version on demand. Each part property
 * splits Version afresh on every read, and ShortVersion joins the three parts back together.
 */
using UnityEngine;
using System.Xml.Serialization;

//------------------------------------------------------------------------
// Holds the details about the build we are currently in.
//------------------------------------------------------------------------
public class BuildInfo : MonoBehaviour
{
	public string Configuration = kUnknownValue;
	public string Version = kUnknownValue;
	public string Date = kUnknownValue;

	/// <summary>
	/// Sentinel for an unset value; the version properties compare Version against it with string
	/// equality and return it whenever a part is absent.
	/// </summary>
	public static string kUnknownValue = "Unknown";

	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	public void Reset()
	{
		// Unity calls Reset when the component is first added or reset in the Inspector; this puts
		// all three fields back to the sentinel.
		Version = kUnknownValue;
		Date = kUnknownValue;
		Configuration = kUnknownValue;
	}
	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	public string MajorVersion
	{
		get
		{
			if( Version == kUnknownValue )
			{
				return kUnknownValue;
			}

			string[] splitVersion = Version.Split('.');
			if( splitVersion == null || splitVersion.Length < 1 )
			{
				return kUnknownValue;
			}

			// Splitting on '.' gives at least one element, so '1.2.3' yields '1', and a version
			// with no dots returns the whole string.
			return splitVersion[0];
		}
	}
	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	public string MinorVersion
	{
		get
		{
			if( Version == kUnknownValue )
			{
				return kUnknownValue;
			}
			
			string[] splitVersion = Version.Split('.');
			// '1.2' splits into two parts, so Minor is '2'; '1' alone yields the sentinel.
			if( splitVersion == null || splitVersion.Length < 2 )
			{
				return kUnknownValue;
			}
			
			return splitVersion[1];
		}
	}
	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	public string PatchVersion
	{
		get
		{
			if( Version == kUnknownValue )
			{
				return kUnknownValue;
			}
			
			string[] splitVersion = Version.Split('.');
			// '1.2' has only two parts, so Patch is the sentinel.
			if( splitVersion == null || splitVersion.Length < 3 )
			{
				return kUnknownValue;
			}
			
			return splitVersion[2];
		}
	}
	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	public string ShortVersion
	{
		get
		{
			// Missing parts show as the sentinel, e.g. Version '1.2' gives '1.2.Unknown', and an
			// unset Version gives 'Unknown.Unknown.Unknown'.
			return string.Format( "{0}.{1}.{2}", MajorVersion, MinorVersion, PatchVersion );
		}
	}
}
