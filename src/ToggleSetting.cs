/*
 * Holds handlers that each read the isOn state of the Toggle on this same GameObject and apply it
 * to one game setting. The setting is either a Unity engine value or a field or method on a
 * manager singleton such as SaveGameManager or SystemManager. Each handler reads the toggle
 * afresh, so it applies the state at the moment of the call.
 */
using UnityEngine;
using DG.Tweening;

public class ToggleSetting : MonoBehaviour
{

    public void OnToggleSlow()
    {
        // Unchecked caps a frame's delta time at 0.04 s, so below 25 fps game time runs slower
        // than real time. Checked allows up to 0.2 s per frame.
        if (GetComponent<UnityEngine.UI.Toggle>().isOn == false)
        {
            Time.maximumDeltaTime = 0.04f;
        }
        else
        {
            Time.maximumDeltaTime = 0.2f;
        }
    }
    public void OnToggleEventNotice()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SaveGameManager.Instance.EventNotice = l_Toggle;
    }
    public void OnToggleShadow()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;

        // Real light shadows and the blob shadow object are kept opposite. On means Hard shadows
        // with the blob hidden; off means no shadows with the blob shown.
        if (l_Toggle == false)
        {
            SystemManager.Instance.m_light.shadows = LightShadows.None;
        }
        else
        {
            SystemManager.Instance.m_light.shadows = LightShadows.Hard;
        }

        SystemManager.Instance.BlobShadow.SetActive(!l_Toggle);
    }
    public void OnToggleFPS30()
    {
        // Checked targets 30 fps and unchecked targets 60 fps.
        if (GetComponent<UnityEngine.UI.Toggle>().isOn == false)
        {
            Application.targetFrameRate = 60;
        }
        else
        {
            Application.targetFrameRate = 30;
        }
    }
    public void OnToggleDebug_AnimatorOFF()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        // Both the Animator and the AnimatorMonitor follow the toggle, so unchecking stops the
        // player's animation and its monitor together.
        SystemManager.Instance.m_Character.GetComponent<Animator>().enabled = l_Toggle;
        SystemManager.Instance.m_Character.GetComponent<Opsive.ThirdPersonController.AnimatorMonitor>().enabled = l_Toggle;
    }
    public void OnToggleFPS_Visible()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SystemManager.Instance.FPS_Visible(l_Toggle);
    }
    public void OnToggleAutoDistance_Visible()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SystemManager.Instance.AutoDistance = l_Toggle;
    }
    public void OnToggleViewJoyStickON()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SystemManager.Instance.CF2_LookJoySickONOFF(l_Toggle);
    }
    public void OnToggleFriendlyFireON()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SaveGameManager.Instance.FriendlyFire = l_Toggle;
    }
    public void OnToggleSkipAION()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SaveGameManager.Instance.SkipAI = l_Toggle;

        // Only switching on calls SetAISkip; switching off just clears the flag.
        if (l_Toggle == true)
        {
            StudentManager.Instance.SetAISkip();
        }
    }
    public void OnToggleNightFog()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SaveGameManager.Instance.MidnightFog = l_Toggle;

        SystemManager.Instance.NightFog(l_Toggle);

        // Each midnight light object is shown or hidden to match the fog setting.
        int Max = SystemManager.Instance.Lights_Midnight.GetLength(0);
        for (int i = 0; i < Max; i++)            SystemManager.Instance.Lights_Midnight[i].SetActive( l_Toggle);
    }
    public    void OnTogglePlayCharacterAION()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SystemManager.Instance.ChangeCharaAION = l_Toggle;
    }
    public void OnToggleHairPhysics()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SystemManager.Instance.HairPhysicsONOFF(l_Toggle);
    }


    public void TreeONOFF()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        // Every entry in SystemManager's Trees array is set active or inactive to match the
        // toggle.
        int Max = SystemManager.Instance.Trees.GetLength(0);
        for (int i = 0; i < Max; i++)
        {
            SystemManager.Instance.Trees[i].SetActive(l_Toggle);
        }
    }
    public void ViolentLanguageAtCar()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SaveGameManager.Instance.CarInsult = l_Toggle;
    }
    public void WeaponColorChange()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SaveGameManager.Instance.WeaponColorChange = l_Toggle;
        SystemSettingManager.Instance.SetWeaponColorMaterial(l_Toggle);
    }
    public void ZZZVisible()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        SaveGameManager.Instance.ZZZVisible = l_Toggle;
    }
    public void MemorySave()
    {
        bool l_Toggle = GetComponent<UnityEngine.UI.Toggle>().isOn;
        // ES2 is written only when the value differs from the one held, so repeated calls with the
        // same state skip the save.
        if (SettingManager.Instance.MemorySave != l_Toggle)
        {
            ES2.Save(l_Toggle, "MemorySave");
        }
        SettingManager.Instance.MemorySave = l_Toggle;
        if(l_Toggle == true && SettingManager.Instance.MemorySave == true)
        {
            // A texture limit of 1 skips the top mipmap level, which halves texture resolution.
            // Turning the option off leaves the limit unchanged here.
            QualitySettings.masterTextureLimit = 1;
        }
        Debug.Log("MemorySave=" + SettingManager.Instance.MemorySave);
    }

}
