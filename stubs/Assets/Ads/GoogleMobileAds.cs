// Stand-in for Google Mobile Ads (GoogleMobileAds.Api). No ad network here: a banner never loads,
// so its ad never closes.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here, whereas the real call starts the Mobile Ads SDK.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class InterstitialAd
    {
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Destroy()
        {
        }
    }
}
