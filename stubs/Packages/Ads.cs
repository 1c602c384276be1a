// Stand-in for the mobile ads package (GoogleMobileAds.Api). Plain ad service: there is no ad
// network here, so every load fails and reports it through OnAdFailedToLoad.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        bool loaded;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) =>
            OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad service" });
        public bool IsLoaded() => loaded;
        public void Show() => OnAdClosed?.Invoke(this, EventArgs.Empty);
        public void Destroy() => loaded = false;
    }
}
