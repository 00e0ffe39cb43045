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
        internal bool m_Visible;
        internal int m_Distance;
        public int index { get { return m_Index; } }
        public bool isVisible { get { return m_Visible; } }
        public int currentDistance { get { return m_Distance; } }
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
                    var ev = new CullingGroupEvent { m_Index = i, m_Visible = vis, m_Distance = band };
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
        /// <summary>
        /// Every call does nothing and each typed call or field read gives default(T), such as null
        /// or 0; Unity forwards these to a Java object through JNI.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Assertions
{
    // Nothing of it is called; a type keeps the namespace, which a script imports, in this assembly.
    public static class Assert
    {
    }
}
