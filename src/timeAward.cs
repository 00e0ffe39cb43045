/*
 * Handles the menu's rewards and store: a daily bonus, free-money and gift buttons, in-app
 * purchase callbacks and a rate prompt. Button clicks call DestroyManager.JavaShowAd with this
 * object's name and the name of a handler method below. Each handler grants money through
 * SystemManager.MoneyAddPay; in debug mode, the handler is also called directly. PlayerPrefs
 * stores the last daily-award date and whether the rate prompt was answered, while Update runs
 * timers for the gift button and the rate prompt. Purchases go out through JavaBuyMoney and return
 * through OnPaySuccess or OnPayFailed.
 */
using ExitGames.Client.Photon.StructWrapping;
using Photon.Pun;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class timeAward : MonoBehaviour
{

    public static timeAward instance;

    public GameObject RateUs;

    public bool isStartRateUs;

    public float isStartRateUsTimes;

    /// <summary>
    /// In seconds of scaled game time, so the prompt appears after 7 minutes of play.
    /// </summary>
    private float maxRateUsTimes = 420;

    public GameObject storepanel;

    //是否超过了1天
    DateTime today;
    /// <summary>
    /// Parsed from PlayerPrefs; when the key is missing, DateTime.MinValue is used, so a first run
    /// never counts as the same day.
    /// </summary>
    DateTime dayGetAwardTimesDay;
    public GameObject daytimeaward;
    public GameObject dayawardText;
    /// <summary>
    /// Shape of the JSON payload read by OnPaySuccess; only productId is used.
    /// </summary>
    public class Info {
        public string productId;
    }


    public static timeAward GetInstance()
    {
        if (instance == null)
        {
            instance = new timeAward();
        }
        return instance;
    }
    private void Start()
    {
        instance = this;
        // The flag is consumed once here, and 400 money is granted after a 4-second delay.
        if (DestroyManager.Instance.isAward)
        {
            DestroyManager.Instance.isAward = false;
            StartCoroutine(MenuToGameAward());
        }

        today = DateTime.Now;
        // The value round-trips through DateTime.ToString and Parse, so writing and reading must
        // use the same culture format.
        dayGetAwardTimesDay = DateTime.Parse(PlayerPrefs.GetString("dayGetAwardTimesDay", DateTime.MinValue.ToString()));

        // In debug mode, the reward is granted immediately and the ad is still requested.
        freeMoneyBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (DestroyManager.Instance.isDebug)
            {
                HomeFreeMoneyHandle("");
            }
            DestroyManager.Instance.JavaShowAd(name, "HomeFreeMoneyHandle", 1);
        });

        GiftBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (DestroyManager.Instance.isDebug)
            {
                SuccessGiftHandle("");
            }
            DestroyManager.Instance.JavaShowAd(name, "SuccessGiftHandle", 1);
        });

        //——————————每日福利——————————
        transform.Find("dayaward/yes").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (DestroyManager.Instance.isDebug)
            {
                SuccessDayAward("");
            }
            DestroyManager.Instance.JavaShowAd(name, "SuccessDayAward", 1);
        });

        // Both branches hide the daily panel; when today's award is unclaimed, the close handler
        // also hides its text for 3 seconds.
        if (IsOneDay(dayGetAwardTimesDay, today))
        {
            daytimeaward.SetActive(false);
        }
        else
        {
            daytimeaward.SetActive(false);
            DayawardCloseHandle();
        }

        // The rate timer starts only if the prompt was never answered and play is online;
        // otherwise the prompt is hidden at once.
        if (PlayerPrefs.GetInt("RateUs", 0) == 0 &&  DestroyManager.Instance.isOnLine)
        {
            isStartRateUs = true;
        }
        else
        {
            isStartRateUs = false;
            RateUs.SetActive(false);
        }
    }

    public GameObject freeMoneyBtn;
    public GameObject GiftBtn;
    [HideInInspector]
    public float isStartGiftUI;
    [HideInInspector]
    public bool isGiftUI = true;
    private void Update()
    {

        // Once isGiftUI becomes false, 180 seconds later the gift button hides and the timer
        // resets.
        if (!isGiftUI)
        {
            isStartGiftUI += Time.deltaTime;
            if (isStartGiftUI >= 180)
            {
                isStartGiftUI = 0;
                isGiftUI = true;
                GiftBtn.SetActive(false);
            }
        }

        if (isStartRateUs)
        {
            isStartRateUsTimes += Time.deltaTime;
            // When the timer reaches 420 seconds, RateUs appears once and counting stops.
            if (isStartRateUsTimes >= maxRateUsTimes)
            {
                isStartRateUs = false;
                RateUs.gameObject.SetActive(true);
            }
        }
    }


    public void BuyMoneyClick(string info)
    {
        // Expects "id,price". An id of "0" requests free ad money; any other id needs a price, so
        // "3,6.0" calls JavaBuyMoney("3", 6f).
        string[] arr = info.Split(',');

        if (arr[0] == "0")
        {
            if (DestroyManager.Instance.isDebug)
            {
                FreeMoneyHandle("");
            }
            DestroyManager.Instance.JavaShowAd(name, "FreeMoneyHandle", 1);
        }
        else
        {
            JavaBuyMoney(arr[0], Convert.ToSingle(arr[1]));
        }
    }

    public void FreeMoneyHandle(string msg)
    {
        SystemManager.Instance.MoneyAddPay(300, false);
        DestroyManager.Instance.ShowToast("获得300现金");
    }


    /// <summary>
    /// 购买成功回调
    /// </summary>
    /// <param name="msg"></param>
    public void OnPaySuccess(string msg)
    {
        Info _info = JsonUtility.FromJson<Info>(msg);
        string productId = _info.productId;
        // Product ids 1 to 5 grant 5000, 10000, 20000, 50000 and 100000; an unknown id grants
        // nothing, but the success toast still shows.
        if (productId == "1")
        {
            SystemManager.Instance.MoneyAddPay(5000, false);
        }else if (productId == "2")
        {
            SystemManager.Instance.MoneyAddPay(10000, false);
        }
        else if (productId == "3")
        {
            SystemManager.Instance.MoneyAddPay(20000, false);
        }
        else if (productId == "4")
        {
            SystemManager.Instance.MoneyAddPay(50000, false);
        }
        else if (productId == "5")
        {
            SystemManager.Instance.MoneyAddPay(100000, false);
        }

        DestroyManager.Instance.ShowToast("支付成功");
    }


    /// <summary>
    /// 购买失败回调
    /// </summary>
    /// <param name="msg"></param>
    public void OnPayFailed(string msg)
    {
        DestroyManager.Instance.ShowToast("支付失败");
    }

    public void HomeFreeMoneyHandle(string msg)
    {
        SystemManager.Instance.MoneyAddPay(300, false);
        DestroyManager.Instance.ShowToast("获得300现金");
    }

    //判断是否是同一天的方法  
    public bool IsOneDay(DateTime time1, DateTime time2)
    {
        // Compares calendar dates only, so 23:59 and 00:01 the next day count as different days.
        return time1.Year == time2.Year && time1.Month == time2.Month && time1.Day == time2.Day;
    }

    public void SuccessDayAward(string msg)
    {
        SystemManager.Instance.MoneyAddPay(500, false);
        DestroyManager.Instance.ShowToast("获得500现金");
        // Stores the date captured in Start, not the moment of claiming.
        PlayerPrefs.SetString("dayGetAwardTimesDay", today.ToString());
        daytimeaward.SetActive(false);
    }

    public void DayawardCloseHandle()
    {
        dayawardText.SetActive(false);
        StartCoroutine(ShowDayawardCloseUI());
    }

    private IEnumerator ShowDayawardCloseUI()
    {
        // Realtime wait, so the text returns after 3 real seconds even while paused.
        yield return new WaitForSecondsRealtime(3f);
        dayawardText.SetActive(true);
    }

    private IEnumerator MenuToGameAward()
    {
        yield return new WaitForSeconds(4f);
        SystemManager.Instance.MoneyAddPay(400, false);
        DestroyManager.Instance.ShowToast("获得400现金");
    }


    public void SuccessGiftHandle(string msg)
    {
        GiftBtn.SetActive(false);
        isGiftUI = true;
        // Adds itemsubs[3] to the character, so that list must hold at least four items.
        SystemManager.Instance.m_Character.GetComponent<CharacterStatus>().AddItem(ItemManager.Instance.itemsubs[3]);
        SystemManager.Instance.MoneyAddPay(400, false);
        DestroyManager.Instance.ShowToast("获得400现金和炒面一份");
    }

    public void OnRateUsYesBtnClick(string url)
    {
        ButtonSetting.Instance.ButtonOpenURL(url);
        // Marks the prompt as answered so Start never restarts its timer.
        PlayerPrefs.SetInt("RateUs", 1);
        RateUs.gameObject.SetActive(false);
    }



    /// <summary>
    /// JAVA
    /// </summary>
    /// <param name="id"></param>
    /// <param name="price"></param>
    public static void JavaBuyMoney(string id, float price)
    {
        try
        {
            // Calls the static purchase method through the Android bridge; any exception is logged
            // and swallowed.
            AndroidJavaObject JO = new AndroidJavaClass("com.mpg.gameutils.GameUtils");
            JO.CallStatic("purchase", id, price);
        }
        catch (Exception)
        {
            Debug.Log("JavaBuyMoney Exception");
        }
    }
}
