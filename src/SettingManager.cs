/*
 * Keeps display settings alive across scene loads. Awake loads the quality level, the Saved flags
 * and Started from ES2 when those keys exist. Update waits until ResolutionManager exists. In that
 * frame it applies the low-memory rule, the stored MemorySave flag and the width for the quality
 * level, then disables itself, so the resolution is set once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using Photon.Pun;
using ECM.Common;
using ECM.Components;
using ECM;
using Sirenix.OdinInspector;
using Photon.Realtime;
using Opsive.ThirdPersonController.Wrappers;

public class SettingManager : MonoBehaviour
{

    public static SettingManager Instance;
    [HideInInspector]
    public Resolution cResolution;

    public ResolutionQualityType mResolutionQuality = ResolutionQualityType.Middle;
    public bool Started;
    public bool[] Saved;
    public bool JoystickON;
    public bool JoystickSetFlag;
    public bool MemorySave;
    bool Initialize = false;


    public enum ResolutionQualityType{
        Low = 0,
        Middle = 1,
        High = 2,
        Vhigh = 3,
    }

    void Awake()
    {
        Instance = this;
        GameObject.DontDestroyOnLoad(gameObject);
        cResolution = Screen.currentResolution;

        //解像度の品質初期値

        mResolutionQuality = ResolutionQualityType.High;

        string key = "mResolutionQuality";
        if (ES2.Exists(key))
        {
            mResolutionQuality = ES2.Load<ResolutionQualityType>(key);
        }

        key = "Saved";
        if (ES2.Exists(key))
        {
            Saved = ES2.LoadArray<bool>(key);
        }

        key = "Started";
        if (ES2.Exists(key))
        {
            Started = ES2.Load<bool>(key);
        }

    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(ResolutionManager.Instance == null)
        {
            return;
        }

        // Devices reporting 2648 MB or less get width 1024, MemorySave on and the high button
        // hidden; a reported size of 0 skips this step.
        if(SystemInfo.systemMemorySize != 0 && SystemInfo.systemMemorySize <= 2648)
        {
            ResolutionManager.Instance.SetResolution(1024.0f);
            MemorySave = true;
            if(ResolutionManager.Instance != null)
            {
                ResolutionManager.Instance.HideButtonHigh();
            }
        }

        string key = "MemorySave";
        if (ES2.Exists(key))
        {
            // A saved MemorySave value overrides the one the memory check just set.
            Instance.MemorySave = ES2.Load<bool>(key);
        }


        SystemSettingManager.Instance.SetMemorySave(Instance.MemorySave);

        // The quality width is applied last, replacing the 1024 from the memory check. For
        // example, High sets 1280.
        if (mResolutionQuality == ResolutionQualityType.Low)
        {
            ResolutionManager.Instance.SetResolution(800.0f);
        }
        if (mResolutionQuality == ResolutionQualityType.Middle)
        {
            ResolutionManager.Instance.SetResolution(1024.0f);
        }
        if (mResolutionQuality == ResolutionQualityType.High)
        {
            ResolutionManager.Instance.SetResolution(1280.0f);
        }
        if (mResolutionQuality == ResolutionQualityType.Vhigh)
        {
            ResolutionManager.Instance.SetResolution(1920.0f);
        }

        Initialize = true;

        this.enabled = false;
    }

    Color[] PlayerHair = new Color[6];
    Color[] PlayerEye = new Color[6];
    Color[] PlayerGlasses = new Color[6];
    Color[] PlayerHairAcce = new Color[6];
    Color[,] PlayerCloth = new Color[6, 2];

}
