/*
 * An empty singleton type with no members of its own.
 */
using UnityEngine;

public class KindleIAPManager : Singleton<KindleIAPManager>
{

}
