// Stand-in for Unity's CullingGroup, Gizmos, Android bridge and UnityEngine.Assertions
// (engine stand-in; see DESIGN.md). Gizmos draw nothing; this host is not Android.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;
        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
        public BoundingSphere(Vector4 packedSphere) { position = new Vector3(packedSphere.x, packedSphere.y, packedSphere.z); radius = packedSphere.w; }
    }

    public struct CullingGroupEvent
    {
        internal int m_Index;
        internal bool m_Visible, m_WasVisible;
        internal int m_Distance, m_PrevDistance;
        public int index { get { return m_Index; } }
        public bool isVisible { get { return m_Visible; } }
        public bool wasVisible { get { return m_WasVisible; } }
        public bool hasBecomeVisible { get { return m_Visible && !m_WasVisible; } }
        public bool hasBecomeInvisible { get { return !m_Visible && m_WasVisible; } }
        public int currentDistance { get { return m_Distance; } }
        public int previousDistance { get { return m_PrevDistance; } }
    }

    // Each frame a sphere is visible when it is in front of the target camera, within its view and far
    // plane; its distance band counts the bounding distances it is beyond (measured from the reference point).
    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);
        internal static readonly List<CullingGroup> s_All = new List<CullingGroup>();

        public StateChanged onStateChanged;
        public Camera targetCamera;
        public bool enabled = true;
        BoundingSphere[] m_Spheres = new BoundingSphere[0];
        int m_Count;
        float[] m_Distances = new float[0];
        Transform m_RefTransform;
        Vector3 m_RefPoint;
        bool[] m_Visible = new bool[0];
        int[] m_Band = new int[0];

        public CullingGroup() { s_All.Add(this); }
        public void Dispose() { s_All.Remove(this); onStateChanged = null; }
        public void SetBoundingSpheres(BoundingSphere[] array) { m_Spheres = array; m_Count = array.Length; }
        public void SetBoundingSphereCount(int count) { m_Count = count; }
        public void SetBoundingDistances(float[] distances) { m_Distances = (float[])distances.Clone(); }
        public void SetDistanceReferencePoint(Vector3 point) { m_RefPoint = point; m_RefTransform = null; }
        public void SetDistanceReferencePoint(Transform transform) { m_RefTransform = transform; }
        public bool IsVisible(int index) { return index < m_Visible.Length && m_Visible[index]; }
        public int GetDistance(int index) { return index < m_Band.Length ? m_Band[index] : 0; }

        internal void Update()
        {
            if (!enabled || m_Spheres == null) { return; }
            int n = Math.Min(m_Count, m_Spheres.Length);
            if (m_Visible.Length < n)
            {
                Array.Resize(ref m_Visible, n);
                Array.Resize(ref m_Band, n);
            }
            Vector3 refPoint = m_RefTransform != null ? m_RefTransform.position : m_RefPoint;
            for (int i = 0; i < n; i++)
            {
                BoundingSphere s = m_Spheres[i];
                bool vis = false;
                if (targetCamera != null && targetCamera.isActiveAndEnabled)
                {
                    Vector3 v = targetCamera.WorldToViewportPoint(s.position);
                    float slack = v.z > 0f ? s.radius / (2f * Mathf.Max(0.0001f, Mathf.Tan(targetCamera.fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z)) : 0f;
                    vis = v.z + s.radius > targetCamera.nearClipPlane && v.z - s.radius < targetCamera.farClipPlane
                        && v.x > -slack && v.x < 1f + slack && v.y > -slack && v.y < 1f + slack;
                }
                float d = Vector3.Distance(refPoint, s.position) - s.radius;
                int band = 0;
                while (band < m_Distances.Length && d > m_Distances[band]) { band++; }
                if (vis != m_Visible[i] || band != m_Band[i])
                {
                    var ev = new CullingGroupEvent { m_Index = i, m_Visible = vis, m_WasVisible = m_Visible[i], m_Distance = band, m_PrevDistance = m_Band[i] };
                    m_Visible[i] = vis;
                    m_Band[i] = band;
                    if (onStateChanged != null)
                    {
                        try { onStateChanged(ev); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                }
            }
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Dispose() { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    public static class Assert
    {
        static void Check(bool ok, string what, string message) { if (!ok) { throw new AssertionException(what, message); } }
        public static void IsTrue(bool condition, string message = null) { Check(condition, "Value was False", message); }
        public static void IsNotNull(Object value, string message = null) { Check(value != null, "Value was Null", message); }
        public static void IsNotNull<T>(T value, string message = null) where T : class { Check(value is Object o ? o != null : value != null, "Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { Check(EqualityComparer<T>.Default.Equals(expected, actual), "Values are not equal.\nExpected: " + expected + " == " + actual, message); }
    }
}
