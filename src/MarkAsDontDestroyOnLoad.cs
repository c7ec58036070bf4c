/*
 * Keeps its whole object alive across scene loads and records each such component in a shared
 * static list that this class never trims.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarkAsDontDestroyOnLoad : MonoBehaviour
{
    public static List<MarkAsDontDestroyOnLoad> sInstances = new List<MarkAsDontDestroyOnLoad>();

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    private void Awake()
    {
        DontDestroyOnLoad( gameObject );
        sInstances.Add( this );
    }
}
