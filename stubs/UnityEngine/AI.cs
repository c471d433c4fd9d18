// Stand-in for part of the Unity engine (UnityEngine.AI navigation components), written for this project; not Unity's code.
namespace UnityEngine.AI
{
    /// <summary>Records what the game asks of it; no path is found and nothing moves.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 destination { get; set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
    }
}
