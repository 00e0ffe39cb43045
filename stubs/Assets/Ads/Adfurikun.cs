// Stand-in for the Adfurikun SDK's movie utilities (reward, interstitial, native ad view). No ad
// network here: no movie is ever prepared unless a test calls AdfurikunMovieRewardUtility.TestForceReady(true).
using System;
using System.Collections;
using UnityEngine;

public enum ADF_MovieStatus
{
    NotPrepared,
    PrepareSuccess,
    StartPlaying,
    FinishedPlaying,
    FailedPlaying,
    AdClose
}

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
    private static bool testReady;

    public Action<string> onNotPrepared;
    public Action<string> onPrepareSuccess;
    public Action<string, string> onStartPlaying;
    public Action<string, string> onFinishPlaying;
    public Action<string, string> onFailedPlaying;
    public Action<string, string> onCloseAd;

    private string appID = "";
    private GameObject srcObject;
    private bool initialized;

    // Test hook, called only by tests: while true an initialized utility has a movie ready, and playing
    // it runs start, finish and close on successive frames. Nothing else ever sets it.
    public static void TestForceReady(bool ready)
    {
        testReady = ready;
    }

    public void initializeMovieReward()
    {
        initialized = true;
        if (testReady)
        {
            Notify(ADF_MovieStatus.PrepareSuccess);
        }
    }

    public bool isPreparedMovieReward()
    {
        return initialized && testReady;
    }

    // Callbacks go to this object's MovieRewardCallback(ArrayList {status, appID, adnetworkKey}).
    public void setMovieRewardSrcObject(GameObject obj)
    {
        srcObject = obj;
    }

    public void playMovieReward()
    {
        if (isPreparedMovieReward())
        {
            StartCoroutine(Play());
        }
        else
        {
            Notify(ADF_MovieStatus.NotPrepared);
        }
    }

    private IEnumerator Play()
    {
        Notify(ADF_MovieStatus.StartPlaying);
        yield return null;
        Notify(ADF_MovieStatus.FinishedPlaying);
        yield return null;
        Notify(ADF_MovieStatus.AdClose);
    }

    private void Notify(ADF_MovieStatus status)
    {
        const string network = "";
        switch (status)
        {
            case ADF_MovieStatus.NotPrepared: onNotPrepared?.Invoke(appID); break;
            case ADF_MovieStatus.PrepareSuccess: onPrepareSuccess?.Invoke(appID); break;
            case ADF_MovieStatus.StartPlaying: onStartPlaying?.Invoke(appID, network); break;
            case ADF_MovieStatus.FinishedPlaying: onFinishPlaying?.Invoke(appID, network); break;
            case ADF_MovieStatus.FailedPlaying: onFailedPlaying?.Invoke(appID, network); break;
            case ADF_MovieStatus.AdClose: onCloseAd?.Invoke(appID, network); break;
        }
        if (srcObject != null)
        {
            srcObject.SendMessage("MovieRewardCallback", new ArrayList { (int)status, appID, network }, SendMessageOptions.DontRequireReceiver);
        }
    }
}

// Never prepared here, so none of its callbacks is ever called.
public class AdfurikunMovieInterstitialUtility : MonoBehaviour
{
    public Action<string> onNotPrepared;
    public Action<string> onPrepareSuccess;
    public Action<string, string> onStartPlaying;
    public Action<string, string> onFinishPlaying;
    public Action<string, string> onFailedPlaying;
    public Action<string, string> onCloseAd;
}

// Never loads here, so none of its callbacks is ever called.
public class AdfurikunMovieNativeAdViewUtility : MonoBehaviour
{
    public Action<string> onLoadFinish;
    public Action<string, string> onLoadError;
    public Action<string> onPlayStart;
    public Action<string, bool> onPlayFinish;
    public Action<string, string> onPlayError;
}
