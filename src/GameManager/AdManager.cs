/*
 * Shows interstitial and rewarded video ads through Google Mobile Ads, reading ad unit ids and
 * switches from Firebase Remote Config. The rewarded video is a shared instance taken in Start,
 * and the public events pass subscriptions straight to it, so they can only be subscribed once
 * that instance is set. Interstitials are made on demand: the first ShowInterstitial only requests
 * one, and a later call shows it if it has loaded or otherwise discards it and requests again. A
 * failed load retries after ten seconds, and closing an ad loads the next one.
 */
using System;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using GoogleMobileAds.Api;
using Player;
using UniRx;
using UnityEngine;
using GameLogicController = Assets.Scripts.GameManager.GameLogicController;

namespace GameManager
{
    public class AdManager : Singleton<AdManager>
    {
        private InterstitialAd _interstitialAd;

        #region Ad Unit IDs

        /// <summary>
        /// VIDEO_ID and REWARDED_VIDEO_ID are the values GameLogicController registers as Remote
        /// Config defaults for the two ad id keys.
        /// </summary>
        public const string BANNER_ID = "YOUR_BANNER_AD_UNIT_ID";
        public const string VIDEO_ID = "YOUR_VIDEO_AD_UNIT_ID";
        public const string REWARDED_VIDEO_ID = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

        public event EventHandler<EventArgs> OnAdLoaded
        {
            add { _rewardedVideoAd.OnAdLoaded += value; }
            remove { _rewardedVideoAd.OnAdLoaded -= value; }
        }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad
        {
            add { _rewardedVideoAd.OnAdFailedToLoad += value; }
            remove { _rewardedVideoAd.OnAdFailedToLoad -= value; }
        }

        public event EventHandler<EventArgs> OnAdOpening
        {
            add { _rewardedVideoAd.OnAdOpening += value; }
            remove { _rewardedVideoAd.OnAdOpening -= value; }
        }

        public event EventHandler<EventArgs> OnAdStarted
        {
            add { _rewardedVideoAd.OnAdStarted += value; }
            remove { _rewardedVideoAd.OnAdStarted -= value; }
        }

        public event EventHandler<EventArgs> OnAdClosed
        {
            add { _rewardedVideoAd.OnAdClosed += value; }
            remove { _rewardedVideoAd.OnAdClosed -= value; }
        }

        public event EventHandler<Reward> OnAdRewarded
        {
            add { _rewardedVideoAd.OnAdRewarded += value; }
            remove { _rewardedVideoAd.OnAdRewarded -= value; }
        }

        public event EventHandler<EventArgs> OnAdLeavingApplication
        {
            add { _rewardedVideoAd.OnAdLeavingApplication += value; }
            remove { _rewardedVideoAd.OnAdLeavingApplication -= value; }
        }

        #endregion

        private bool AdsDisabled
        {
            // Read on every call, so a newly activated Remote Config value takes effect at once.
            get { return FirebaseRemoteConfig.GetValue("ads_disabled").BooleanValue; }
        }

        public static int AdsAfterGameCount
        {
            // Remote Config stores numbers as long, and the cast narrows the value to int. It must
            // not be zero, because ShowInterstitial divides by it.
            get { return (int) FirebaseRemoteConfig.GetValue("ads_after_game_count").LongValue; }
        }

        private RewardBasedVideoAd _rewardedVideoAd;


        private void Start()
        {
            _rewardedVideoAd = RewardBasedVideoAd.Instance;
        }

        private void RequestInterstitial()
        {
            var adId = FirebaseRemoteConfig.GetValue("admob_video_id").StringValue;

            _interstitialAd = new InterstitialAd(adId);

            var request = new AdRequest.Builder().Build();
            _interstitialAd.LoadAd(request);

            // Handlers are attached to each new InterstitialAd, so every replacement ad gets its
            // own pair.
            _interstitialAd.OnAdFailedToLoad += (sender, args) =>
            {
                // The retry builds a fresh InterstitialAd, so the destroyed one is replaced rather
                // than reused.
                Observable.Timer(TimeSpan.FromSeconds(10)).Subscribe(_ => RequestInterstitial());
                DestroyInterstitial();
            };

            // Closing the ad releases it and loads the next one, so it is ready for the following call.
            _interstitialAd.OnAdClosed += (sender, args) =>
            {
                DestroyInterstitial();
                RequestInterstitial();
            };
        }

        /// <summary>
        /// Loads into the shared rewarded instance, which must already be set by Start or
        /// ShowRewardedVideo.
        /// </summary>
        public void RequestRewardedVideo()
        {
            // Create an empty ad request.
            var request = new AdRequest.Builder().Build();

            var adId = FirebaseRemoteConfig.GetValue("admob_rewarded_video_id").StringValue;

            // Load the rewarded video ad with the request.
            _rewardedVideoAd.LoadAd(request, adId);
        }

        public void ShowInterstitial()
        {
            var gameLogic = GameLogicController.Instance;

            var playerData = gameLogic.PlayerData;

            var gameCountAfterAdsDisplay = AdsAfterGameCount;

            // Skips the ad when ads are switched off remotely, when no achievement has been
            // explored, or when the total game count is a multiple of AdsAfterGameCount. With a
            // count of 3, games 3, 6 and 9 skip, while games 1, 2, 4 and 5 go on.
            if (AdsDisabled || playerData.PlayerStats.ExploredAchievementsCount == 0 || playerData.PlayerStats.TotalGamesCountRP.Value % gameCountAfterAdsDisplay == 0)
                return;

            if (_interstitialAd == null)
            {
                // The first call only starts loading; nothing is shown until a later call finds
                // the ad loaded.
                RequestInterstitial();
                return;
            }

            if (_interstitialAd.IsLoaded())
            {
                FirebaseAnalytics.LogEvent("admob",
                    new Parameter("ad_type", "interstitial_ad"));
                _interstitialAd.Show();
            }
            else
            {
                // An ad that is not ready yet is thrown away and requested again, so each call
                // restarts a slow load.
                DestroyInterstitial();
                RequestInterstitial();
            }
        }

        private void DestroyInterstitial()
        {
            // Destroy releases the ad but leaves the field set; the next RequestInterstitial
            // replaces it.
            if (_interstitialAd != null)
                _interstitialAd.Destroy();
        }

        public void ShowRewardedVideo()
        {
            // Before Start has taken the video instance, this takes it and only requests a video; a
            // video that is not loaded is neither shown nor requested here.
            if (_rewardedVideoAd == null)
            {
                _rewardedVideoAd = RewardBasedVideoAd.Instance;
                RequestRewardedVideo();
                return;
            }

            if (_rewardedVideoAd.IsLoaded())
            {
                FirebaseAnalytics.LogEvent("admob",
                    new Parameter("ad_type", "rewarded_ad"));
                _rewardedVideoAd.Show();
            }
        }
    }
}
