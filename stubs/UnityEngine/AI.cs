// Stand-in for part of the Unity engine (UnityEngine.AI navigation components), written for this project; not Unity's code.
namespace UnityEngine.AI
{
    /// <summary>No path is found: while not stopped, the agent walks straight towards its
    /// destination on the ground plane at its speed.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        const float Speed = 3.5f; // Unity's default agent speed
        bool hasDestination;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        void Update()
        {
            Vector3 to = destination - transform.position;
            to.y = 0;
            float step = Speed * Time.deltaTime;
            if (!hasDestination || isStopped || to.magnitude < 1e-4f)
            {
                return;
            }
            transform.position = transform.position + (to.magnitude <= step ? to : to.normalized * step);
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
    }
}
