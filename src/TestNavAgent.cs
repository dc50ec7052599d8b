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
            // When the ray misses, the agent keeps its current course.
            Vector3 clikcPosition;

            NavMeshAgent agenInst = GetComponent<NavMeshAgent>();
            if (GetClickPosition(out clikcPosition) && agenInst)
            {
                agenInst.SetDestination(clikcPosition);
            }
        }
	}

	Ray BuildRayFromMouse()
	{
		return Camera.main.ScreenPointToRay (Input.mousePosition);
	}

	bool GetClickPosition(out Vector3 clickPosition)
	{
		Ray ray = BuildRayFromMouse ();
		
		RaycastHit rayHit;
		
		if (Physics.Raycast (ray, out rayHit, 10000.0f)) {			
			clickPosition = rayHit.point;
			return true;
		}			
		clickPosition = Vector3.zero;
		return false;
	}
}
