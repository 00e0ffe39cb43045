// Stand-in for Google Mobile Ads (GoogleMobileAds.Api). No ad network here: a banner never loads
// unless a test sets BannerView.TestForceLoaded, and only BannerView.TestTapShownBanners closes one.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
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
        Top,
        Bottom
    }

    public class InterstitialAd
    {
    }

    public class BannerView
    {
        // Test hook, set only by tests: banners that load while it is true are loaded.
        public static bool TestForceLoaded;
        private static readonly List<BannerView> banners = new List<BannerView>();

        public event EventHandler<EventArgs> OnAdClosed;
        private bool loaded;
        private bool shown = true;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            banners.Add(this);
        }

        public void LoadAd(AdRequest request)
        {
            loaded = TestForceLoaded;
        }

        public void Show()
        {
            shown = true;
        }

        public void Hide()
        {
            shown = false;
        }

        public void Destroy()
        {
            banners.Remove(this);
        }

        // Test hook: the player taps each loaded, shown banner and comes back, which closes its ad.
        public static void TestTapShownBanners()
        {
            foreach (BannerView banner in banners.ToArray())
            {
                if (banner.loaded && banner.shown)
                {
                    banner.OnAdClosed?.Invoke(banner, EventArgs.Empty);
                }
            }
        }
    }
}
