/*
 * Keeps one persistent banner ad controller. Awake publishes it as Instance and keeps it alive
 * across scene loads. Start initializes the ads SDK with either the live or the test app ID, then
 * requests a bottom banner that starts hidden. Other code shows or hides the banner through the
 * public methods, and from the second ad close onward the banner is hidden.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class AdmobManager : MonoBehaviour
{
    string appId;
    string adUnitId;

    private InterstitialAd interstitial;

    [SerializeField]
    private bool Test;

    BannerView bannerView;

    public static AdmobManager Instance;

    /// <summary>
    /// 現在のボタンのクリック回数
    /// </summary>
    int ClickCount;
    //実行時主処理開始
    private void Awake()
    {
        // Instance points to whichever object ran Awake last, so a second copy replaces the first
        // reference.
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        // GoogleMobileAdsの初期化
        appId = "YOUR_ADMOB_APP_ID";
        if (Test)
        {
            appId = "YOUR_ADMOB_TEST_APP_ID";
        }
        // Admob Appの初期化
        MobileAds.Initialize(appId);
        //バナー広告のリクエスト詳細
        RequestBanner();
    }

    /// <summary>
    /// バナー広告のリクエスト詳細
    /// </summary>
    void RequestBanner()
    {
        //本番環境用
        adUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
        if (Test)
        {
            //テスト環境用Id
            adUnitId = "YOUR_ADMOB_TEST_BANNER_UNIT_ID";
        }

        // Destroying the previous view before creating a new one keeps only one banner alive if
        // RequestBanner runs again.
        if (this.bannerView != null)
        {
            this.bannerView.Destroy();
        }

        // Initialize a BannerView.
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        bannerView.LoadAd(request);

        // 広告を閉じたときに呼ばれるイベント
        bannerView.OnAdClosed += OnClosedAd;

        // The banner loads hidden, so it appears only after AdmobBannerShow is called.
        bannerView.Hide();
    }
    //Admobバナー広告非表示処
    public void AdmobBannerHide()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }
    //Admobバナー広告表示処
    public void AdmobBannerShow()
    {
        if (bannerView != null)
        {
            bannerView.Show();
            Debug.Log("Admob表示");
        }
    }
    public void OnClosedAd(object sender, System.EventArgs args)
    {
        // ClickCount only ever increases, so every close from the second one onward hides the
        // banner.
        ClickCount++;
        //2回のボタンクリック処理
        if (ClickCount >= 2)
        {
            //Admobバナー広告非表示処
            AdmobBannerHide();
        }
    }
}
