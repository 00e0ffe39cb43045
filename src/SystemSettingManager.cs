/*
 * Mirrors stored settings onto the settings screen. Redraw copies four SaveGameManager flags onto
 * toggles, and each setter pushes one value to its toggle or text. SetFarClip and
 * SetWeaponColorMaterial also apply values to the camera or the weapon material.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemSettingManager : MonoBehaviour
{
    public static SystemSettingManager Instance;
    public Text farCliptext;
    public Toggle LookJoyStickToggle;
    public Toggle FriendlyFireToggle;
    public Toggle EventNoticeToggle;
    public Toggle WeaponColorChangeToggle;
    public Toggle ZZZToggle;
    public Toggle MemorySave;
    public Toggle SkipAIToggle;
    public Text CameraSpeedX;
    public Text CameraSpeedY;
    public GameObject StudentNumPanel;
    public bool CarON = true;
    /// <summary>
    /// Awake hides ZZZToggle whenever a SystemManager instance already exists at that point.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        if (SystemManager.Instance != null)
        {
            ZZZToggle.gameObject.SetActive(false);
        }
    }
    private void Start()
    {
        // Within this branch MemorySave is true, so the panel is always deactivated; with
        // MemorySave false the panel keeps its scene state.
        if (SettingManager.Instance.MemorySave)
        {
            if (StudentNumPanel != null)
            {
                StudentNumPanel.SetActive(!SettingManager.Instance.MemorySave);
            }
        }
    }
    /// <summary>
    /// Writes the same distance to the main camera and to SystemManager.DisplayDistance, then
    /// labels it; for example far = 500 shows "500m".
    /// </summary>
    public void SetFarClip(float far)
    {
        Camera.main.farClipPlane = far;
        SystemManager.DisplayDistance = far;
        Instance.farCliptext.text = Camera.main.farClipPlane.ToString() + "m";
    }
    public void SetLookJoyStick(bool bl)
    {
        LookJoyStickToggle.isOn = bl;
    }
    public void SetCameraSpeedText(float X, float Y)
    {
        CameraSpeedX.text = string.Empty + X;
        CameraSpeedY.text = string.Empty + Y;
    }
    public void SetFriendlyFire(bool bl)
    {
        FriendlyFireToggle.isOn = bl;
        // Unlike the other setters, this also activates the toggle's GameObject, so it shows even
        // if it was hidden.
        FriendlyFireToggle.gameObject.SetActive(true);
    }
    public void SetEventNotice(bool bl)
    {
        EventNoticeToggle.isOn = bl;
    }
    public void SetSkipAI(bool bl)
    {
        SkipAIToggle.isOn = bl;
    }
    public void SetWeaponColoToggle(bool bl)
    {
        WeaponColorChangeToggle.isOn = bl;
    }
    public void SetWeaponColorMaterial(bool bl)
    {
        if (bl == true)
        {
            MaterialManager.Instance.ResetWeaponColor();
        }
        else
        {
            MaterialManager.Instance.SetWeaponPink();
        }
    }
    public void SetZZZVisible(bool bl)
    {
        ZZZToggle.isOn = bl;
    }
    /// <summary>
    /// Only these four toggles are refreshed; the SkipAI, LookJoyStick and MemorySave toggles keep
    /// their current state.
    /// </summary>
    public void Redraw()
    {
        SetZZZVisible(SaveGameManager.Instance.ZZZVisible);
        SetWeaponColoToggle(SaveGameManager.Instance.WeaponColorChange);
        SetFriendlyFire(SaveGameManager.Instance.FriendlyFire);
        SetEventNotice(SaveGameManager.Instance.EventNotice);
    }
    public void SetMemorySave(bool bl)
    {
        if (MemorySave != null)
        {
            MemorySave.isOn = bl;
        }
    }
}
