// Stands in for Unity's engine: navigation without a mesh. An enabled agent that is not stopped
// walks straight to its destination at its speed; every point lies on the mesh.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Always succeeds and returns the source position, ignoring maxDistance and areaMask;
        /// Unity returns false when no point on the mesh lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        [SerializeField]
        float m_Speed = 3.5f;
        [SerializeField]
        float m_StoppingDistance;
        [SerializeField]
        float m_Radius = 0.5f;

        internal float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public int avoidancePriority { get; set; }
        public bool isStopped { get; set; }
        /// <summary>
        /// Always false in this stub, whereas Unity can report true while a path requested by
        /// SetDestination is still being computed.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool hasPath { get; private set; }
        internal Vector3 destination { get; private set; }
        public Vector3 velocity { get; private set; }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, destination) : 0; }
        }

        /// <summary>Fails on a disabled agent; otherwise sets a new path, which the agent walks unless it is stopped.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
                return false;
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        internal override void Disabled()
        {
            ResetPath();
            isStopped = false;
        }

        internal void Move()
        {
            velocity = Vector3.zero;
            if (!hasPath || isStopped || !isActiveAndEnabled)
                return;
            var to = destination - transform.position;
            float left = to.magnitude - stoppingDistance;
            if (left <= 0)
                return;
            velocity = to.normalized * speed;
            transform.position += to.normalized * Math.Min(Math.Min(left + 0.01f, to.magnitude), speed * Time.deltaTime);
        }
    }
}
