/*
 * Before the first scene loads, instantiates a set of manager prefabs from Resources and marks
 * each DontDestroyOnLoad so they persist across scene changes.
 */
using UnityEngine;

public class RuntimeInitializer
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void InitializeBeforeSceneLoad()
    {
      
        // Each path must name a prefab inside a Resources folder; they are created in the order
        // listed.
        Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load("Ads/AdfurikunMovieRewardUtility")));

        Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load("Ads/AdsManager")));

        Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load("Ads/AdmobManager")));

        Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load("SoundManager")));

        Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load("CharaMakeTPCManager")));

        Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load("Localize")));

        Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load("LoadGameManager")));

        Object.DontDestroyOnLoad(Object.Instantiate(Resources.Load("SettingManager")));
    }


}
