/*
 * Holds a target scene name, position and rotation; every callback body is empty.
 */
using UnityEngine;

public class LeaveScript : MonoBehaviour
{
	public string NextSceneName;

	public Vector3 NextPosition;

	public Vector3 NextRotation;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter()
	{
	}
}
