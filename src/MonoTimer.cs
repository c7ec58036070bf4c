using UnityEngine;
using System.Collections;

public class MonoTimer : MonoBehaviour
{
	// the flag for whether the counter should be updated
	private bool m_active = false;
	
	// the flag for whether the counter should be paused
	private bool m_isPaused = false;
	
	// the counter
	private float m_counter = 0;
	
	public void Begin()
	{
		// if the timer is already active do nothing
		if(m_active)
		{
			return;
		}
		
		// otherwise activate and begin counting
		else
		{
			m_active = true;
			StopCoroutine("Count");
			StartCoroutine("Count");
		}
	}
	
	public void Restart()
	{
		m_counter = 0;
		m_active = true;
		StopCoroutine("Count");
		StartCoroutine("Count");
	}
	
	public void Stop()
	{
		m_active = false;
	}
	
	public void Pause()
	{
		m_isPaused = true;
	}
	
	public void Resume()
	{
		m_isPaused = false;
	}
	
	public float GetTimeFloat()
	{
		return m_counter;
	}
	
	public int getTimeInt()
	{
		return (int) m_counter;
	}

	// the enumerator to update the counter
	IEnumerator Count () {

		while(m_active)
		{
			if(!m_isPaused)
			{
				m_counter += Time.deltaTime;
			}
			yield return 0;
		}
	}	
}
