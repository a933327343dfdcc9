// Stand-in for the Unity engine: navigation (UnityEngine.AI). There is no nav mesh: an agent walks
// its transform in a straight line toward its destination, on the horizontal plane (its height is
// kept, as a nav mesh would keep it on the floor), at `speed`, turning toward where it goes.
// An obstacle carves nothing.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        internal static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();

        const float AngularSpeed = 120f;
        public float speed = 3.5f;
        public float stoppingDistance;

        bool pathSet;
        Vector3 dest;

        public NavMeshAgent() { all.Add(this); }

        Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

        public Vector3 destination
        {
            get { return pathSet ? dest : transform.position; }
            set { SetDestination(value); }
        }
        /// <summary>Sets the destination (true), or as Unity fails (false, logged) on an inactive or disabled agent.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            dest = target;
            pathSet = true;
            return true;
        }

        /// <summary>The straight-line (horizontal) distance left to the destination; 0 with no path.</summary>
        float remainingDistance { get { return pathSet ? Flat(dest - transform.position).magnitude : 0f; } }
        bool Arrived { get { float d = remainingDistance; return d <= stoppingDistance || d < 1e-4f; } }

        /// <summary>Toward the destination at speed while moving; zero once within stoppingDistance or without a path.</summary>
        public Vector3 desiredVelocity
        {
            get
            {
                if (!pathSet || !isActiveAndEnabled || Arrived) return Vector3.zero;
                return Flat(dest - transform.position).normalized * speed;
            }
        }

        public void ResetPath() { pathSet = false; }

        /// <summary>Disabling the agent (or its object) drops its path, as in Unity.</summary>
        internal override void OnActiveChanged(bool activeAndEnabled)
        {
            if (!activeAndEnabled) ResetPath();
        }

        internal static void StepAll(float dt)
        {
            foreach (NavMeshAgent a in all.ToArray())
            {
                if (a.destroyed) { all.Remove(a); continue; }
                if (a.gameObject == null || !a.isActiveAndEnabled) continue;
                a.Step(dt);
            }
        }

        void Step(float dt)
        {
            if (!pathSet || Arrived || dt <= 0f) return;
            Vector3 pos = transform.position;
            Vector3 to = Flat(dest - pos);
            float dist = to.magnitude;
            Vector3 dir = to / dist;
            float step = Mathf.Min(speed * dt, dist);
            transform.position = pos + dir * step;
            if (step > 0f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), AngularSpeed * dt);
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
