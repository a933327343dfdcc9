// Stand-in for the Unity engine: navigation (UnityEngine.AI). There is no nav mesh: an agent walks
// its transform in a straight line toward its destination, on the horizontal plane (its height is
// kept, as a nav mesh would keep it on the floor), at `speed`, turning toward where it goes.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }

    public class NavMeshAgent : Behaviour
    {
        internal static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        /// <summary>Kept for the game to read; the stand-in agent reaches its speed at once.</summary>
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool autoBraking = true;
        public bool autoRepath = true;
        public bool autoTraverseOffMeshLink = true;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool updateUpAxis = true;
        public float baseOffset;
        public float radius = 0.5f;
        public float height = 2f;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int avoidancePriority = 50;
        public int areaMask = -1;
        public int agentTypeID;

        bool pathSet;
        Vector3 dest;
        bool stopped;
        Vector3 vel;
        Vector3 simPos;
        bool simPosKnown;

        public NavMeshAgent() { all.Add(this); }

        Vector3 Current { get { return updatePosition || !simPosKnown ? transform.position : simPos; } }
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
        public bool hasPath { get { return pathSet; } }
        public bool pathPending { get { return false; } }
        public bool isPathStale { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool isOnOffMeshLink { get { return false; } }
        public Vector3 steeringTarget { get { return pathSet ? dest : Current; } }
        public Vector3 pathEndPosition { get { return pathSet ? dest : Current; } }

        /// <summary>The straight-line (horizontal) distance left to the destination; 0 with no path.</summary>
        public float remainingDistance { get { return pathSet ? Flat(dest - Current).magnitude : 0f; } }
        bool Arrived { get { float d = remainingDistance; return d <= stoppingDistance || d < 1e-4f; } }

        /// <summary>Toward the destination at speed while moving; zero once within stoppingDistance, stopped or without a path.</summary>
        public Vector3 desiredVelocity
        {
            get
            {
                if (!pathSet || stopped || !isActiveAndEnabled || Arrived) return Vector3.zero;
                return Flat(dest - Current).normalized * speed;
            }
        }
        public Vector3 velocity { get { return vel; } set { vel = value; } }
        public Vector3 nextPosition
        {
            get { return Current; }
            set { simPos = value; simPosKnown = true; if (updatePosition) transform.position = value; }
        }

        public bool isStopped { get { return stopped; } set { stopped = value; if (value) vel = Vector3.zero; } }
        public void Stop() { isStopped = true; }
        public void Stop(bool stopUpdates) { isStopped = true; }
        public void Resume() { isStopped = false; }
        public void ResetPath() { pathSet = false; vel = Vector3.zero; }
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            simPos = newPosition; simPosKnown = true;
            vel = Vector3.zero;
            return true;
        }
        public void Move(Vector3 offset)
        {
            Vector3 p = Current + offset;
            simPos = p; simPosKnown = true;
            if (updatePosition) transform.position = p;
        }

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
            Vector3 pos = Current;
            if (!pathSet || stopped || Arrived || dt <= 0f)
            {
                if (dt > 0f) vel = Vector3.zero;
                simPos = pos; simPosKnown = true;
                return;
            }
            Vector3 to = Flat(dest - pos);
            float dist = to.magnitude;
            Vector3 dir = to / dist;
            float step = Mathf.Min(speed * dt, dist);
            pos += dir * step;
            vel = dir * (step / dt);
            simPos = pos; simPosKnown = true;
            if (updatePosition) transform.position = pos;
            if (updateRotation && step > 0f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), angularSpeed * dt);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
        public bool carveOnlyStationary = true;
        public float carvingMoveThreshold = 0.1f;
        public float carvingTimeToStationary = 0.5f;
        public NavMeshObstacleShape shape = NavMeshObstacleShape.Box;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 velocity;
    }
}
