/*
 * Sets up the title screen. Awake registers the singleton and hides Canvas1GB. Start restores
 * saved volumes, starts the title music, resets the time scale and clears objects held by
 * DestroyManager. It also hides the load button when neither save flag is set and shows the app
 * version. ShowSystemSetting opens or closes the settings canvas: on open it fills the sliders
 * from the current volumes, and on close it saves the language and the volumes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MeshCombineStudio;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.AI;
using Sirenix.OdinInspector;
using Opsive.ThirdPersonController.Integrations.EVP;
using DG.Tweening;

public class TitleManager : MonoBehaviour
{
    public static TitleManager Instance;

    public GameObject         LoadButton;

    public GameObject         CanvasSystem;

    //タイトル用--------------------

    public Slider[]           Sliders;

    [SerializeField]
    private      Text         VerText;

    [SerializeField]
    private      GameObject   Canvas1GB;

    void Awake()
    {
        Instance = this;
        Canvas1GB.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        SoundManager.Instance.LoadVolumeAll();
        SoundManager.Instance.PlayBgm("audiostock_95964s");
        Time.timeScale = 1f;
        if (DestroyManager.Instance != null) DestroyManager.Instance.DestoryAll();

        // Without a "Saved" key the array stays as two false values, so the load button is hidden
        // as it would be for an empty save.
        bool[]   l_Loads = new bool[2];
        string[] SaveNamesAll = { "Saved" };
        if (ES2.Exists(SaveNamesAll[0])) l_Loads = ES2.LoadArray<bool>(SaveNamesAll[ 0]);
    

        if(l_Loads[0]==false && l_Loads[1] == false)
        {
            LoadButton.SetActive(false);
        }

        VerText.text = "Ver " + Application.version;

        if (DestroyManager.Instance != null && DestroyManager.Instance.JavaIsTestOpen())
        {
            DestroyManager.Instance.JavaSend233Log(DestroyManager.Send233LogKind.yh_mainView_show.ToString(), "", "", 0);
        }
    }

    public void ShowSystemSetting(bool bl)
    {
        if (bl)
        {
            // Slider order is fixed: 0 is BGM, 1 is sound effects and 2 is voice.
            Sliders[0].value = SoundManager.Instance.volume.bgm;
            Sliders[1].value = SoundManager.Instance.volume.se;
            Sliders[2].value = SoundManager.Instance.volume.voice;
        }
        if (!bl)
        {
            Localize.Instance.SaveCurrentLanguage();
            SoundManager.Instance.SaveVolumeAll();
        }
        CanvasSystem.SetActive(bl);
    }

   

}
