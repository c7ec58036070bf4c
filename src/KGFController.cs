/*
 * Shows or hides, as one group, the object tagged "KGF" and everything under it. Start gathers
 * that group once, and each click flips it and reports the new state to EventsEngine.
 */
using UnityEngine;
using System.Collections.Generic;

public class KGFController : MonoBehaviour 
{
	private bool mIsEnabled;
	private List<GameObject> Prefabs = new List<GameObject>();

	public KGFController()
	{

	}

	void Start()
	{
		GameObject lKGF = GameObject.FindGameObjectWithTag("KGF");
		if(lKGF)
		{
			// The true argument includes inactive children, and the result also holds the tagged
			// root itself.
			Transform[] lTransforms = lKGF.GetComponentsInChildren<Transform>(true);
			foreach(Transform lTransform in lTransforms)
			{
				Prefabs.Add(lTransform.gameObject);
			}
		}
	}


	void Enable()
	{
		foreach(GameObject lPrefab in Prefabs)
		{
			// Unity reports destroyed objects as false, so these are skipped.
			if(lPrefab)
			{
				lPrefab.SetActive(true);
			}
		}
	}
	void Disable()
	{
		foreach(GameObject lPrefab in Prefabs)
		{
			if(lPrefab)
			{
				lPrefab.SetActive(false);
			}
		}
	}

	void OnClick()
	{
		// mIsEnabled starts false, so the first click enables the group.
		if (mIsEnabled)
		{
			Disable();
			EventsEngine.KGFDisabled();
		}
		else
		{
			Enable();
			EventsEngine.KGFEnabled();
		}

		mIsEnabled = !mIsEnabled;
	}
}
