/*
 * Clamps this RectTransform's existing anchors into the device safe area once, in Awake.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SafeAreaBounds : MonoBehaviour
{
    private RectTransform target;

    void Awake()
    {
        target = this.GetComponent<RectTransform>();
        ApplySafeArea();
    }

    private void ApplySafeArea()
    {
        Rect safeAreaRect = Screen.safeArea;

        // Screen座標系で表された値を 0.0f〜1.0f の範囲で正規化する
        var min = safeAreaRect.position;
        // Example: with a 2340-high screen and a safe area starting at y=100, min.y becomes
        // 100/2340 ≈ 0.043.
        var max = safeAreaRect.position + safeAreaRect.size;
        min.x /= Screen.width;
        min.y /= Screen.height;
        max.x /= Screen.width;
        max.y /= Screen.height;

        // Anchors already inside the safe area are left unchanged; only those outside are pulled
        // to its edge.
        target.anchorMin = new Vector2(Mathf.Clamp(target.anchorMin.x, min.x, max.x), Mathf.Clamp(target.anchorMin.y, min.y, max.y));
        target.anchorMax = new Vector2(Mathf.Clamp(target.anchorMax.x, min.x, max.x), Mathf.Clamp(target.anchorMax.y, min.y, max.y));
    }
}
