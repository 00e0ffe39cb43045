// Stand-in for UnityEngine.AI (engine stand-in; see DESIGN.md): there is no baked NavMesh here, so every
// place is on it and every path is the straight line; an agent moves straight toward its destination.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public struct NavMeshHit
    {
        public Vector3 position, normal;
        public float distance;
        public int mask;
        public bool hit;
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        internal NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
        public NavMeshPathStatus status { get { return m_Status; } }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored and the hit's mask is always 1; Unity returns
            // false when no NavMesh point lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_Corners = new[] { sourcePosition, targetPosition };
            path.m_Status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f;
        public bool updatePosition = true, updateRotation = true;
        public int areaMask = NavMesh.AllAreas;
        [NonSerialized] Run m_Run = new Run();

        class Run
        {
            public bool HasPath, Stopped, Placed;
            public Vector3 Destination, Position, Velocity;
        }

        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        /// <summary>
        /// Paths exist at once here; in Unity pathPending can stay true for frames after
        /// SetDestination while the path is computed.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return m_Run.HasPath; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public bool isStopped { get { return m_Run.Stopped; } set { m_Run.Stopped = value; } }
        public Vector3 velocity { get { return m_Run.Velocity; } set { m_Run.Velocity = value; } }
        public Vector3 desiredVelocity { get { return m_Run.HasPath && !m_Run.Stopped ? (m_Run.Destination - Position).normalized * speed : Vector3.zero; } }
        public float remainingDistance { get { return m_Run.HasPath ? Vector3.Distance(Position, m_Run.Destination) : 0f; } }
        public Vector3 destination { get { return m_Run.HasPath ? m_Run.Destination : Position; } set { SetDestination(value); } }
        public Vector3 nextPosition
        {
            get { return Position; }
            set
            {
                Place(value);
                if (updatePosition) { transform.position = value; }
            }
        }

        Vector3 Position
        {
            get
            {
                if (!m_Run.Placed || updatePosition) { Place(transform.position); }
                return m_Run.Position;
            }
        }
        void Place(Vector3 p) { m_Run.Position = p; m_Run.Placed = true; }

        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (m_Run.HasPath) { NavMesh.CalculatePath(Position, m_Run.Destination, areaMask, p); }
                return p;
            }
            set { SetPath(value); }
        }

        void OnEnable() { Place(transform.position); }
        void OnDisable() { m_Run.HasPath = false; m_Run.Velocity = Vector3.zero; }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Run.Destination = target;
            m_Run.HasPath = true;
            return true;
        }
        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.m_Corners.Length == 0) { ResetPath(); return false; }
            return SetDestination(path.m_Corners[path.m_Corners.Length - 1]);
        }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(Position, targetPosition, areaMask, path); }
        public void ResetPath() { m_Run.HasPath = false; }
        public void Stop() { m_Run.Stopped = true; }
        public bool Warp(Vector3 newPosition)
        {
            Place(newPosition);
            transform.position = newPosition;
            m_Run.Velocity = Vector3.zero;
            return true;
        }
        public void Move(Vector3 offset)
        {
            Place(Position + offset);
            if (updatePosition) { transform.position = m_Run.Position; }
        }

        // One presentation step: straight toward the destination at speed, stopping at stoppingDistance.
        internal void Step(float dt)
        {
            Vector3 pos = Position;
            if (!m_Run.HasPath || m_Run.Stopped)
            {
                m_Run.Velocity = Vector3.zero;
                return;
            }
            Vector3 to = m_Run.Destination - pos;
            float dist = to.magnitude;
            // The agent moves at full speed from the first step, and acceleration and radius go
            // unused, while Unity's agent speeds up by acceleration.
            float move = Mathf.Min(speed * dt, dist - stoppingDistance);
            if (dist < 0.0001f)
            {
                m_Run.HasPath = false;
            }
            if (move <= 0f)
            {
                m_Run.Velocity = Vector3.zero;
                return;
            }
            Vector3 dir = to / dist;
            pos += dir * move;
            m_Run.Velocity = dt > 0f ? dir * (move / dt) : Vector3.zero;
            Place(pos);
            if (updatePosition) { transform.position = pos; }
            var flat = new Vector3(dir.x, 0f, dir.z);
            // The facing snaps to the move direction at once; Unity's agent turns toward it at a
            // limited angular speed.
            if (updateRotation && flat.sqrMagnitude > 1e-6f) { transform.rotation = Quaternion.LookRotation(flat); }
            if (Vector3.Distance(pos, m_Run.Destination) < 0.0001f) { m_Run.HasPath = false; }
        }
    }

    /// <summary>
    /// Stores its shape only: agents here neither avoid it nor are blocked by it, unlike Unity.
    /// </summary>
    public class NavMeshObstacle : Behaviour
    {
        public Vector3 center, size = Vector3.one;
        public float radius = 0.5f, height = 2f;
    }
}
