/*
 * An empty component with only a parameterless constructor and no behaviour.
 */
using UnityEngine;

public class LeadboltController : MonoBehaviour 
{
	public LeadboltController ()
	{
	}
}
