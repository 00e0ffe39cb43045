// Stand-in for Simple Waypoint System (SWS): paths are their waypoints (or, when none are set, the path
// object's children in order); splineMove walks straight from point to point at its speed.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];

        public Vector3[] GetPathPoints()
        {
            int count = waypoints.Length > 0 ? waypoints.Length : transform.childCount;
            Vector3[] points = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = (waypoints.Length > 0 ? waypoints[i] : transform.GetChild(i)).position;
            }
            return points;
        }
    }

    /// <summary>
    /// No curve is sampled here: GetPathPoints gives the waypoints themselves, joined by straight
    /// moves, whereas in SWS a Bezier path yields points spread along its curve.
    /// </summary>
    public class BezierPathManager : PathManager
    {
    }

    public class splineMove : MonoBehaviour
    {
        public enum LoopType { none, loop, pingPong, random }

        public PathManager pathContainer;
        public LoopType loopType = LoopType.none;
        public bool moveToPath;
        public float speed = 5f;
        int currentPoint;
        Vector3[] points;
        int step = 1;

        public void StartMove()
        {
            if (pathContainer == null)
            {
                return;
            }
            points = pathContainer.GetPathPoints();
            currentPoint = 0;
            step = 1;
            if (!moveToPath && points.Length > 0)
            {
                transform.position = points[0];
            }
        }

        public void Stop()
        {
            points = null;
        }

        void Update()
        {
            if (points == null || points.Length == 0)
            {
                return;
            }
            Vector3 goal = points[currentPoint];
            Vector3 dir = goal - transform.position;
            if (dir != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(dir);
            }
            transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
            if (transform.position != goal)
            {
                return;
            }
            int last = points.Length - 1;
            if (loopType == LoopType.random)
            {
                currentPoint = Random.Range(0, points.Length);
            }
            else if (currentPoint + step >= 0 && currentPoint + step <= last)
            {
                currentPoint += step;
            }
            else if (loopType == LoopType.loop)
            {
                currentPoint = 0;
            }
            else if (loopType == LoopType.pingPong && last > 0)
            {
                step = -step;
                currentPoint += step;
            }
            else
            {
                points = null;
            }
        }
    }
}
