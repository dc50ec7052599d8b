// Stand-in for the Unity engine: a physics world with no colliders, and the straight-line movers (CharacterController, NavMeshAgent).
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return new RaycastHit[0];
        }
    }

    public sealed class CharacterController : Component
    {
        /// <summary>
        /// Unity's SimpleMove also applies gravity, collides and returns whether the controller is
        /// grounded; here it only slides along x and z and always returns true.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool moving;

        public float speed { get; set; } = 3.5f;
        public Vector3 velocity { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            moving = true;
            return true;
        }

        void Update()
        {
            if (!moving)
            {
                return;
            }
            Vector3 d = target - transform.position;
            if (d.magnitude <= speed * Time.deltaTime)
            {
                transform.position = target;
                velocity = Vector3.zero;
                moving = false;
            }
            else
            {
                velocity = d.normalized * speed;
                transform.position += velocity * Time.deltaTime;
            }
        }
    }
}
