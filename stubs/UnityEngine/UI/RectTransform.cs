// Stand-in for Unity's RectTransform and RectTransformUtility (engine stand-in; see DESIGN.md).
// No layout: anchoredPosition3D is the localPosition; screen/local conversions are plain camera math.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }

        /// <summary>
        /// This stub returns localPosition unchanged and never reads the anchors, while Unity
        /// measures anchoredPosition3D from the anchors' reference point, so the two values differ
        /// in most layouts.
        /// </summary>
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = new Vector3(screenPoint.x, screenPoint.y, 0f);
            localPoint = Vector2.zero;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                float enter;
                if (!new Plane(rect.rotation * Vector3.back, rect.position).Raycast(ray, out enter))
                {
                    return false;
                }
                world = ray.GetPoint(enter);
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
