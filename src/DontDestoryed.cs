/*
 * Keeps the first instance across scene loads; when BOnly is set, later instances destroy
 * themselves.
 */
using UnityEngine;

public class DontDestoryed : MonoBehaviour
{
	public bool BOnly = true;

	private static bool bInit;

	private void Start()
	{
		if (BOnly && bInit)
		{
			Object.Destroy(base.gameObject);
			return;
		}
		bInit = true;
		Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Update()
	{
	}
}
