/*
 * Starts the state machine at scene start with the object named Anchor and a GameStateCreator,
 * enters the battle state, advances it each fixed step, and passes level-loaded notices to the
 * current state.
 */
using VeldaVel.Manager;
using UnityEngine;

public class AppComponent : MonoBehaviour
{
	private GameObject gm;

	private void Start()
	{
		gm = GameObject.Find("Anchor");
		Time.timeScale = 1f;
		StateManager.Instance.setup(gm, new GameStateCreator());
		StateManager.Instance.SetState(BattleStateView.TYPE);
	}

	private void FixedUpdate()
	{
		// Runs in FixedUpdate, so state updates follow the physics step rate and not the frame
		// rate.
		StateManager.Instance.update();
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
	}

	public void OnApplicationQuit()
	{
	}

	public void OnLevelWasLoaded(int iLevel)
	{
		Debug.Log("OnLevelWasLoaded:" + iLevel);
		Debug.Log(StateManager.Instance.currentState);
		StateManager.Instance.currentState.OnLevelWasLoaded(iLevel);
	}
}
