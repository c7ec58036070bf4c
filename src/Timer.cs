using UnityEngine;
using System.Collections;

public class Timer  
{
	// the timer to count to when making this a fixed timer
	private float m_countToValue;
	
	// stored float for counting
	private float m_counter;
	
	// keep track of whether the timer is active
	private bool active = false;

	public Timer()
	{
		m_countToValue = 0.0f;
	}

	public Timer ( float countToValue)
	{
		m_countToValue = countToValue;
	}

	// a self-contained timer, because it is not
	// wrapped in a coroutine, it needs to be
	// physically updated by whatever code uses this class
	public void UpdateTimer()
	{
		m_counter += Time.deltaTime;
	}
	
	public void StartTimer()
	{
		active = true;
	}
	
	IEnumerator Begin()
	{
		// a while loop which runs whilst the timer is active
		while(active)
		{
			m_counter += Time.deltaTime;
			yield return 0;
		}
	}
	
	public bool HasFinished()
	{
		// check to see if the count is greater than or equal to the fixed amount
		if(m_counter >= m_countToValue)
		{
			return true;
		}
		
		return false;
	}
	
	// reset the timer
	public void ResetTimer()
	{
		m_counter = 0;
	}
	
	public float GetTime()
	{
		return m_counter;	
	}
}
