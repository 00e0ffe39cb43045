/*
 * Registers itself as the static Instance on Awake, then hides the canvas.
 */
using UnityEngine;

public class CanvasBackToTitle : MonoBehaviour
{
    public static CanvasBackToTitle Instance;

    private void Awake()
    {
        Instance = this;

        this.gameObject.SetActive(false);
    }
}
