/*
 * Singleton placeholder with an empty body and no behaviour yet.
 */
using UnityEngine;
using com.sellalio;
using Prime31;


public class IOSSocialNetworking : Singleton<IOSSocialNetworking>
{

	
}
