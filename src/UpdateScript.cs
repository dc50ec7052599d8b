/*
 * Survives scene loads and expires TimerManager timers once per rendered frame.
 */
using VeldaVel.Manager;
using UnityEngine;

public class UpdateScript : MonoBehaviour
{
	private void Start()
	{
		Object.DontDestroyOnLoad(base.gameObject);
		Time.timeScale = 1f;
	}

	private void Update()
	{
		TimerManager.Instance.expire();
	}
}
