/*
 * Settings canvas singleton that hides itself on Awake; UnlockRedraw syncs the ad play marks and
 * the car insult toggle with SaveGameManager data.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameSettingManager : MonoBehaviour
{
    public static CanvasGameSettingManager Instance;

    public ButtonAdsPlay AdsMark_Child;
    public ButtonAdsPlay AdsMark_Cat;

    public ButtonAdsPlay AdsMark_Car1;
    public ButtonAdsPlay AdsMark_Car2;

    public GameObject[] MarkDown;

    public Toggle CarInsultToggle;

    private void Awake()
    {
        Instance = this;

        this.gameObject.SetActive(false);
    }

    public void UnlockRedraw()
    {
        // Indices 2 and 4 of Unlock_Chara drive the child and cat buttons; once either is
        // unlocked, its ad play mark is cleared, and nothing here turns it back on.
        if (SaveGameManager.Instance.Unlock_Chara[2])
        {
            Instance.AdsMark_Child.SetPlayMark(false);
        }

        if (SaveGameManager.Instance.Unlock_Chara[4])
        {
            Instance.AdsMark_Cat.SetPlayMark(false);
        }

        SetCarInsult(SaveGameManager.Instance.CarInsult);
    }

    public void SetCarInsult(bool bl)
    {
        // Assigning isOn raises the toggle's onValueChanged listeners when the value changes.
        this.CarInsultToggle.isOn = bl;
    }
}
