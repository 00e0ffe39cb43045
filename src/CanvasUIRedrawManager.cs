/*
 * Singleton that re-runs ChangeImage on each LocalizeUI listed in the inspector, refreshing the
 * localized UI images in array order.
 */
using UnityEngine;

public class CanvasUIRedrawManager : MonoBehaviour
{
    public static CanvasUIRedrawManager Instance;

    public LocalizeUI[] LocalizeUI;

    private void Awake()
    {
        Instance = this;
    }

    public void RedrawUILocalize()
    {
        for (var i = 0; i < this.LocalizeUI.GetLength(0); i++)
        {
            this.LocalizeUI[i].ChangeImage();
        }
    }
}
