/*
 * Declares an empty class deriving from Singleton, adding no members of its own.
 */
using UnityEngine;





public class IAdController : Singleton<IAdController>
{
    
}
