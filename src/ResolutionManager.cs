/*
 * Drives a four-button resolution picker. Start reads the device resolution from SettingManager,
 * hides the very-high button on smaller screens, then highlights the button matching the stored
 * quality. SetResolution takes a target width and records the matching quality in SettingManager.
 * It highlights that button, rescales the screen to that width while keeping the aspect ratio,
 * picks a texture limit, and saves the quality with ES2. Instance is assigned in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using ControlFreak2;

public class ResolutionManager : MonoBehaviour
{
    public static ResolutionManager Instance;
    [SerializeField] private Button bLow;
    [SerializeField] private Button bMiddle;
    [SerializeField] private Button bHigh;
    [SerializeField] private Button bVhigh;
    private Resolution cResolution;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        cResolution = SettingManager.Instance.cResolution;
        // 解像度が1920以下の場合出来る選択肢を隠す。
        if(cResolution.width < 1920 && cResolution.height < 1920)
        {
            HideButtonHigh();
        }
        ButtonRefresh();
    }

    // ボタン色更新
    public void ButtonRefresh()
    {
        // Each branch clears all buttons before tinting one; if the stored quality matches none of
        // the four, the buttons keep their current colours.
        if (SettingManager.Instance.mResolutionQuality == SettingManager.ResolutionQualityType.Low)
        {
            ButtonAllWhite();
            bLow.GetComponent<Image>().color = new Color(1f, 0.8f, 0.8f, 1f);
        }
        if (SettingManager.Instance.mResolutionQuality == SettingManager.ResolutionQualityType.Middle)
        {
            ButtonAllWhite();
            bMiddle.GetComponent<Image>().color = new Color(1f, 0.8f, 0.8f, 1f);
        }
        if (SettingManager.Instance.mResolutionQuality == SettingManager.ResolutionQualityType.High)
        {
            ButtonAllWhite();
            bHigh.GetComponent<Image>().color = new Color(1f, 0.8f, 0.8f, 1f);
        }

        if (SettingManager.Instance.mResolutionQuality == SettingManager.ResolutionQualityType.Vhigh)
        {
            ButtonAllWhite();
            bVhigh.GetComponent<Image>().color = new Color(1f, 0.8f, 0.8f, 1f);
        }
    }

    public void ButtonAllWhite()
    {
        bLow.GetComponent<Image>().color = Color.white;
        bMiddle.GetComponent<Image>().color = Color.white;
        bHigh.GetComponent<Image>().color = Color.white;
        bVhigh.GetComponent<Image>().color = Color.white;
    }

    // 解像度設定
    public void SetResolution(float reso)
    {
        ButtonAllWhite();
        Color color = new Color(1f, 0.8f, 0.8f, 1f);
        // Only the exact values 800, 1024, 1280 and 1920 change the quality and highlight a
        // button; any other width leaves all buttons white and the stored quality unchanged, but
        // the screen is still resized below.
        if (reso == 800)
        {
            SettingManager.Instance.mResolutionQuality = SettingManager.ResolutionQualityType.Low;
            bLow.GetComponent<Image>().color = color;
        }
        if (reso == 1024)
        {
            SettingManager.Instance.mResolutionQuality = SettingManager.ResolutionQualityType.Middle;
            bMiddle.GetComponent<Image>().color = color;
        }
        if (reso == 1280)
        {
            SettingManager.Instance.mResolutionQuality = SettingManager.ResolutionQualityType.High;
            bHigh.GetComponent<Image>().color = color;
        }
        if (reso == 1920)
        {
            SettingManager.Instance.mResolutionQuality = SettingManager.ResolutionQualityType.Vhigh;
            bVhigh.GetComponent<Image>().color = color;
        }
        // Scaling both sides by reso/width keeps the aspect ratio: a 1080x2340 native resolution
        // with reso 800 gives scale 0.7407, width 800 and height 1733 after truncation.
        float scale = reso / (float)Instance.cResolution.width;
        int width = (int)(Instance.cResolution.width * scale);
        int height = (int)(Instance.cResolution.height * scale);

        CFScreen.SetResolution(width, height, true, 0);

        // テクスチャをどれだけ圧縮するか。
        if(reso <= 800)
        {
            QualitySettings.masterTextureLimit = 1;
        }
        else if(reso == 1024)
        {
            QualitySettings.masterTextureLimit = 0;
        }
        else
        {
            QualitySettings.masterTextureLimit = 0;
        }
        // MemorySave overrides the width-based choice and always forces half-resolution textures.
        if (SettingManager.Instance.MemorySave)
        {
            QualitySettings.masterTextureLimit = 1;
        }

        // 解像度設定保存(ES2クラス)
        ES2.Save(SettingManager.Instance.mResolutionQuality, "mResolutionQuality");
    }
    public void HideButtonHigh()
    {
        bVhigh.gameObject.SetActive(false);
    }
}
