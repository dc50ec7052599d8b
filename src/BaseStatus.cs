/*
 * Times a status: Update adds each frame's delta to elapsed time, and GetRestTime returns duration
 * minus elapsed, negative once overrun.
 */
using UnityEngine;

public class BaseStatus
{
    protected float m_fDuration = 0;
    protected float m_fPassed = 0;

    public BaseStatus()
    {
    }

    public virtual void Enter()
    {
    }

    public virtual void Update()
    {
        m_fPassed += Time.deltaTime;
    }

    public virtual void Leave()
    {
    }

	public float GetRestTime()
	{
		return m_fDuration - m_fPassed;
	}
}
