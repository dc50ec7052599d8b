using UnityEngine;

public class TestNavAgent : MonoBehaviour {

    public TestNavAgent()
    { 
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            // When the ray misses, the click position falls back to the origin, so the agent heads
            // there.
            Vector3 clikcPosition = GetClickPosition();

            NavMeshAgent agenInst = GetComponent<NavMeshAgent>();
            if (agenInst)
            {
                agenInst.SetDestination(clikcPosition);
            }
        }
	}

	Ray BuildRayFromMouse()
	{
		return Camera.main.ScreenPointToRay (Input.mousePosition);
	}

	Vector3 GetClickPosition()
	{
		Ray ray = BuildRayFromMouse ();
		
		RaycastHit rayHit;
		
		// Only hits within 10 units of the camera count.
		if (Physics.Raycast (ray, out rayHit, 10.0f)) {			
			return rayHit.point;
		}			
		return new Vector3 (0, 0, 0);
	}
}
