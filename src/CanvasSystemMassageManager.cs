/*
 * System message popup singleton: Show writes the text, activates the canvas and schedules Hide
 * through Invoker after time seconds, 2 by default.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasSystemMassageManager : MonoBehaviour
{
    public static CanvasSystemMassageManager Instance;

    [HideInInspector]
    public Text textMes;

    private void Awake()
    {
        Instance = this;

        // The lookup runs before deactivation, while the child Text is still active and can be
        // found.
        this.textMes = this.GetComponentInChildren<Text>();

        this.gameObject.SetActive(false);
    }

    public void Show(string mes, float time = 2f)
    {
        this.textMes.text = mes;

        this.gameObject.SetActive(true);

        Invoker.InvokeDelayed(Hide, time);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
