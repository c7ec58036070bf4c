/*
 * Triggers a rock trap when the Switch comes within m_range of it, playing the Mantis chop once
 * and the RockTrap idle animation. It counts the trap as avoided once a living Switch passes its
 * x.
 */
using UnityEngine;

public class FallingRock : MonoBehaviour
{
	public enum Target
	{
		Top = 0,
		Bottom = 1
	}

	public float m_range;

	private float m_triggerPosition;

	private bool m_started;

	private bool m_passed;

	private GameObject m_mantis;

	private GameObject m_trap;

	public Target m_target = Target.Bottom;

	[HideInInspector]
	public bool IsDynamic;

	public static float sLastDanceRandVal;

	private void Start()
	{
		// The trigger x is fixed at Start: a rock at 1000 with range 300 fires at 700. Children
		// are found by the exact names Mantis and RockTrap.
		m_triggerPosition = base.transform.position.x - m_range;
		for (int i = 0; i < base.transform.childCount; i++)
		{
			GameObject child = base.transform.GetChild(i).gameObject;
			if (child.name == "Mantis")
			{
				m_mantis = child;
			}
			else if (child.name == "RockTrap")
			{
				m_trap = child;
			}
		}
		m_mantis.animation["chop"].wrapMode = WrapMode.Once;
	}

	private void Update()
	{
		if (!m_started && Singleton<GameController>.Instance.Switch.transform.position.x >= m_triggerPosition)
		{
			m_started = true;
			m_mantis.animation.Play("chop");
			m_trap.animation.Play("idle");
		}
		if (!m_passed && Singleton<GameController>.Instance.Switch.transform.position.x > base.transform.position.x && Singleton<GameController>.Instance.Switch.IsAlive())
		{
			m_passed = true;
			Singleton<StatsController>.Instance.RockTrapsAvoidedTotal++;
			Singleton<StatsController>.Instance.ThisRun.RockTrapsAvoided++;
		}
	}
}
