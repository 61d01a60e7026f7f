/*
 * Connects the player to Google Play Games and opens its achievements and leaderboard screens.
 * Awake creates the ConnectedRP flag and activates the Play Games platform, so that Unity's Social
 * API is routed to it. Each Show method opens its screen at once when the local user is signed in;
 * otherwise it authenticates first and opens the screen only if that succeeds. ConnectedRP takes
 * each authentication result and is cleared on sign out.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UniRx;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GameManager
{
    public class ConnectionManager : Singleton<ConnectionManager>
    {
        public BoolReactiveProperty ConnectedRP { get; private set; }
        
        private void Awake()
        {
            // Created in Awake, before any other method reads it; Authenticate and SignOut write
            // to it.
            ConnectedRP = new BoolReactiveProperty();
            GooglePlaySetup();
        }

        private void GooglePlaySetup()
        {
            var config = new PlayGamesClientConfiguration.Builder().Build();

            PlayGamesPlatform.InitializeInstance(config);
            // recommended for debugging:
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();
        }

        public void Authenticate(System.Action<bool> callbackAction = null)
        {
            // A user who is already signed in gets the callback with true at once, and ConnectedRP
            // is left unchanged on this path.
            if (Social.localUser.authenticated)
            {
                if (callbackAction != null)
                    callbackAction(true);
                return;
            }
            // authenticate user:
            Social.localUser.Authenticate((bool success) =>
            {
                // Set before the callback runs, so a callback that reads ConnectedRP sees the new
                // state.
                ConnectedRP.Value = success;
                if (callbackAction != null)
                    callbackAction(success);
            });
        }

        public void SignOut()
        {
            if (Social.localUser.authenticated)
            {
                PlayGamesPlatform.Instance.SignOut();
                ConnectedRP.Value = false;
            }
        }

        public void ShowAchievements()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                Authenticate(success =>
                {
                    if(success)
                        Social.ShowAchievementsUI();
                });
            }
        }

        public void ShowLeaderBoardUI()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                Authenticate((success) =>
                {
                    if (success)
                        Social.ShowLeaderboardUI();
                });
            }
        }

        /// <summary>
        /// Opens a single leaderboard by id through the Play Games instance, where the overload
        /// above opens them all.
        /// </summary>
        public void ShowLeaderBoardUI(string boardId)
        {
            if (Social.localUser.authenticated)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI(boardId);
            }
            else
            {
                Authenticate((success) =>
                {
                    if (success)
                        PlayGamesPlatform.Instance.ShowLeaderboardUI(boardId);
                });
            }
        }
    }
}
