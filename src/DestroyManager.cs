using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the session flags (online, award, debug), the online player's names, and the objects to
/// clear when going back to the title. Also the bridge to the Android side (ads, logs, toasts):
/// ad answers come back by name to the target object, so the object keeps the name
/// "DestroyManager".
/// </summary>
public class DestroyManager : MonoBehaviour
{
    public static DestroyManager Instance;

    public enum Send233LogKind
    {
        yh_online_name_click,
        yh_onlinemode_fail,
        yh_onlinebtn_click,
        yh_chat,
        yh_mainView_show,
        yh_onlinemode_success,
        yh_play_game,
    }

    public bool isOnLine;
    public bool isDebug;
    // 広告を見てからゲーム開始した時の報酬フラグ
    public bool isAward;

    public int PlayerIndex;
    public string CurrentPlayerName = string.Empty;
    public string BoyName = string.Empty;
    public string GirlName = string.Empty;
    public string CurrentPlayerSix = "boy";

    public float ConnectTime;
    public float EndConnectTime;
    public float isConnectBtnTimeTemp;

    // PlayerPrefs のキー名
    public string CanSend = "CanSend";
    public string SendTime = "SendTime";

    public string[] NameHead = { "Sakura", "Haru", "Yuki", "Sora", "Ren", "Aoi", "Hina", "Kai" };
    public string[] NameTail = { "chan", "kun", "ko", "ta", "mi", "suke", "na", "ya" };

    private List<GameObject> DestroyObjs = new List<GameObject>();

    private const string JavaClass = "com.mpg.gameutils.GameUtils";

    void Awake()
    {
        // A duplicate removes only this component; the first one keeps the session.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        PlayerIndex = UnityEngine.Random.Range(0, 100000);
    }

    public void AddDestroyObj(GameObject obj)
    {
        if (obj != null && !DestroyObjs.Contains(obj))
        {
            DestroyObjs.Add(obj);
        }
    }

    // 登録したオブジェクトを全部消す
    public void DestoryAll()
    {
        for (int i = 0; i < DestroyObjs.Count; i++)
        {
            if (DestroyObjs[i] != null)
            {
                Destroy(DestroyObjs[i]);
            }
        }
        DestroyObjs.Clear();
    }

    public string GetRandomName()
    {
        return NameHead[UnityEngine.Random.Range(0, NameHead.Length)] + NameTail[UnityEngine.Random.Range(0, NameTail.Length)] + UnityEngine.Random.Range(10, 100);
    }

    //------------------------------------------------------------
    // JAVA
    //------------------------------------------------------------
    /// <summary>
    /// Asks for a rewarded ad (kind 0: unlock or start, 1: money); the Java side answers by
    /// sending method to target when the ad was watched.
    /// </summary>
    public void JavaShowAd(string target, string method, int kind)
    {
        try
        {
            new AndroidJavaClass(JavaClass).CallStatic("showAd", target, method, kind);
        }
        catch (Exception)
        {
            Debug.Log("JavaShowAd Exception");
        }
    }

    public bool JavaIsTestOpen()
    {
        try
        {
            return new AndroidJavaClass(JavaClass).CallStatic<bool>("isTestOpen");
        }
        catch (Exception)
        {
            Debug.Log("JavaIsTestOpen Exception");
        }
        return false;
    }

    public void JavaSend233Log(string kind)
    {
        JavaSend233Log(kind, "", "", 0);
    }

    public void JavaSend233Log(string kind, string key, string value)
    {
        JavaSend233Log(kind, key, value, 0);
    }

    public void JavaSend233Log(string kind, string key, string value, int num)
    {
        try
        {
            new AndroidJavaClass(JavaClass).CallStatic("send233Log", kind, key, value, num);
        }
        catch (Exception)
        {
            Debug.Log("JavaSend233Log Exception");
        }
    }

    public void ShowToast(string msg)
    {
        try
        {
            new AndroidJavaClass(JavaClass).CallStatic("showToast", msg);
        }
        catch (Exception)
        {
            Debug.Log("ShowToast Exception");
        }
    }
}
