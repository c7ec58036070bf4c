using UnityEngine;

/// <summary>
/// This is simply a MonoBehaviour that the compiler can use to continue execution of a file at
/// this point should its preprocessors not be satisfied.
/// </summary>
public class PreprocessorIgnore : MonoBehaviour
{
	
}
