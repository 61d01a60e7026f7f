/*
 * Wires the main menu buttons when the menu is initialised. Start opens level selection, shop
 * opens the store, leaders opens the leaderboard and settings toggles the settings menu. The
 * play-games button signs in when needed before showing achievements, and close quits the app.
 * Multiplayer is shown but made non-interactive. After initialisation, LateInit reports the screen
 * to Firebase Analytics and starts a Remote Config fetch.
 */
using System;
using Assets.Scripts.GameManager;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using GameManager;
using GraphicsInterface.CustomControls;
using GraphicsInterface.Menu.Base;
using GraphicsInterface.Menu.LevelSelection;
using GraphicsInterface.Menu.Store;
using GraphicsInterface.Menu.Settings;
using UniRx;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GraphicsInterface.Menu.Main
{
    public class MainMenuPresenter : GUIMenuPresenterBase
    {
        public DravevoButton start;
        public DravevoButton multiplayer;
        public DravevoButton leaders;
        public DravevoButton shop;
        public DravevoButton settings;
        public DravevoButton playGames;
        public DravevoButton close;

        public override void Init()
        {
            MusicManager.Instance.Stop();

            this.start.Initialize();
            this.start.OnClickAsObservable()
                .Subscribe(_ => { GUIManager.Instance.ShowMenu<LevelSelectionMenuPresenter>() ;})
                .AddTo(this);

            // Left without Initialize or a click handler, so the button is only displayed.
            this.multiplayer.interactable = false;

            this.shop.Initialize();
            this.shop.OnClickAsObservable()
                .Subscribe(_ =>
                           GUIManager.Instance.ShowMenu(
                               typeof(StoreMenuPresenter)))
                .AddTo(this);

            this.leaders.Initialize();
            this.leaders.OnClickAsObservable()
                .Subscribe(_ => ConnectionManager.Instance.ShowLeaderBoardUI())
                .AddTo(this);

            this.settings.Initialize();
            this.settings.OnClickAsObservable()
                .Subscribe(_ =>
                           {
                               // The same button acts as a toggle: it shows the settings menu when
                               // hidden and hides it when shown.
                               var settingsMenu = GUIManager.Instance.GetMenu<SettingsMenuPresenter>();

                               if (!settingsMenu.IsShown())
                               {
                                   GUIManager.Instance.ShowMenu(settingsMenu.MenuName);
                               }
                               else
                               {
                                   GUIManager.Instance.HideMenu(settingsMenu.MenuName);
                               }
                           })
                .AddTo(this);

            this.playGames.Initialize();
            this.playGames.OnClickAsObservable()
                .Subscribe(
                    _ =>
                    {
                        ConnectionManager connectionManager = ConnectionManager.Instance;

                        // A user who is not signed in goes through Authenticate first.
                        // Achievements open only if sign-in succeeds; otherwise an OK-only popup
                        // reports the failure.
                        if (!Social.localUser.authenticated)
                        {
                            connectionManager.Authenticate(
                                loggedIn =>
                                {
                                    if (!loggedIn)
                                    {
                                        GUIManager.Instance.GetMenu<PopupMenuPresenter>()
                                            .ShowPopup("Unable to connect to Google Play Services.", null, 0, PopupMenuPresenter.Buttons.OK);
                                    }
                                    else
                                    {
                                        connectionManager.ShowAchievements();
                                    }
                                });
                        }
                        else
                        {
                            // When already signed in, achievements open after a one-second timer;
                            // AddTo cancels the timer if this menu is destroyed first.
                            Observable.Timer(TimeSpan.FromSeconds(1d))
                                .Subscribe(__ => connectionManager.ShowAchievements())
                                .AddTo(this);
                        }
                    })
                .AddTo(this);

            this.close.Initialize();
            this.close.OnClickAsObservable()
                .Subscribe(_ => Application.Quit());
        }

        public override void LateInit()
        {
            FirebaseAnalytics.SetCurrentScreen("MainMenu", MenuName);

            // FetchAsync is not awaited, so ActivateFetched runs right after the fetch starts and
            // applies whatever fetched values are already available.
            FirebaseRemoteConfig.FetchAsync();
            FirebaseRemoteConfig.ActivateFetched();
        }
    }
}
