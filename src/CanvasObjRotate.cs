using UnityEngine;

/// <summary>
/// Turns this UI element to face the main camera every frame.
/// </summary>
public class CanvasObjRotate : MonoBehaviour
{
    private RectTransform myRectTfm;

    // Use this for initialization
    private void Start()
    {
        myRectTfm = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Camera.main can be null when no camera tagged MainCamera is active.
        if(Camera.main != null)
            myRectTfm.LookAt(Camera.main.transform);
    }
}
