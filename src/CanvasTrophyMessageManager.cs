/*
 * Trophy popup singleton that writes into its child Text, shows itself and hides again after time
 * seconds, 3 by default.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasTrophyMessageManager : MonoBehaviour
{
    public static CanvasTrophyMessageManager Instance;

    [HideInInspector]
    public Text textMes;

    private void Awake()
    {
        Instance = this;

        this.textMes = this.GetComponentInChildren<Text>();

        this.gameObject.SetActive(false);
    }

    public void Show(string mes, float time = 3f)
    {
        this.textMes.text = mes;

        this.gameObject.SetActive(true);

        // Invoke calls Hide by name, so renaming Hide would stop the popup from closing.
        this.Invoke("Hide", time);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
