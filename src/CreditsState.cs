/*
 * Home button hands off to the state manager's back handling.
 */
using UnityEngine;

public class CreditsState : MonoBehaviour
{
	public void OnHomePressed()
	{
		Singleton<StateManager>.Instance.OnBackPressed();
	}
}
