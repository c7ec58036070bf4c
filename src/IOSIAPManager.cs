/*
 * Empty singleton class that declares no members or behaviour of its own.
 */
using UnityEngine;
using com.sellalio;
using Prime31;


public class IOSIAPManager : Singleton<IOSIAPManager>
{	
}
