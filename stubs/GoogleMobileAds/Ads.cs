// Plain stand-in for the ad service: interstitial and rewarded video ads whose load result arrives on a later
// frame of the engine stand-in, loaded for a non-empty ad unit id and failed for an empty one. Showing an ad
// raises its opening, started, rewarded (rewarded video only) and closed events at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }

        /// <summary>On the next frame, while the ad is alive: loaded for a non-empty ad unit id, failed for an
        /// empty one.</summary>
        internal static void Answer(string adUnitId, Func<bool> alive, Action raiseLoaded, Action<AdFailedToLoadEventArgs> raiseFailed,
            Action markLoaded) => Engine.NextFrame(() =>
        {
            if (!alive()) return;
            if (string.IsNullOrEmpty(adUnitId))
            {
                raiseFailed(new AdFailedToLoadEventArgs { Message = "No ad unit id" });
                return;
            }
            markLoaded();
            raiseLoaded();
        });
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; internal set; }
    }

    public class Reward : EventArgs
    {
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;
        private bool destroyed;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request) => AdRequest.Answer(adUnitId, () => !destroyed,
            () => Engine.Raise(OnAdLoaded, this, EventArgs.Empty), args => Engine.Raise(OnAdFailedToLoad, this, args), () => loaded = true);

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded || destroyed) return;
            loaded = false;
            Console.WriteLine("ads: interstitial shown");
            Engine.Raise(OnAdClosed, this, EventArgs.Empty);
        }

        public void Destroy() => destroyed = true;
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loaded;

        static RewardBasedVideoAd() => Engine.Cleared += () => instance = null;

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId) => AdRequest.Answer(adUnitId, () => true,
            () => Engine.Raise(OnAdLoaded, this, EventArgs.Empty), args => Engine.Raise(OnAdFailedToLoad, this, args), () => loaded = true);

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("ads: rewarded video shown");
            Engine.Raise(OnAdOpening, this, EventArgs.Empty);
            Engine.Raise(OnAdStarted, this, EventArgs.Empty);
            Engine.Raise(OnAdRewarded, this, new Reward());
            Engine.Raise(OnAdClosed, this, EventArgs.Empty);
        }
    }
}
