/*
 * Binds the settings screen to saved player preferences and to the Google Play sign-in state. The
 * sound and music toggles share their reactive properties with PlayerData, and on change they mute
 * or restore the matching mixer group. The play services toggle signs in, or asks before signing
 * out. It flips itself back when sign-in fails or sign-out is declined. Closing the menu saves the
 * game, and restore defaults switches both audio toggles back on after confirmation.
 */
using Assets.Scripts.GameManager;
using GameManager;
using GraphicsInterface.CustomControls;
using GraphicsInterface.Menu.Base;
using GraphicsInterface.Menu.Credits;
using Player;
using UniRx;
using UnityEngine;
using UnityEngine.Audio;

namespace GraphicsInterface.Menu.Settings
{
    [RequireComponent(typeof(Animator))]
    public class SettingsMenuPresenter : GUIMenuPresenterBase
    {
        /// <summary>
        /// Names of exposed AudioMixer parameters; they must match the mixer asset, or SetFloat has
        /// no effect.
        /// </summary>
        public const string MusicVol = "musicVol";
        public const string SoundsVol = "sfxVol";

        public AudioMixer mainMixer;
        
        public ToggleController soundsToggle;
        public ToggleController musicToggle;

        public DravevoButton closeButton;
        public ToggleController playServicesToggle;
        public DravevoButton aboutButton;
        public DravevoButton restoreDefaultsButton;

        public override void Init()
        {
            PlayerData playerData = GameLogicController.Instance.PlayerData;

            this.soundsToggle.reactiveProperty = playerData.SoundsEnabledRP;
            this.musicToggle.reactiveProperty = playerData.MusicEnabledRP;

            this.soundsToggle.OnValueChanged += isOn => {
                    // 0 dB is full volume and -80 dB is the mixer floor, which effectively mutes
                    // the group; the value is also written back to PlayerData.
                    this.mainMixer.SetFloat(SettingsMenuPresenter.SoundsVol, isOn ? 0 : -80);
                    playerData.SoundsEnabledRP.Value = isOn;
                    };

            this.musicToggle.OnValueChanged += isOn => {
                    this.mainMixer.SetFloat(SettingsMenuPresenter.MusicVol, isOn ? 0 : -80);
                    playerData.MusicEnabledRP.Value = isOn;
                    };

            // The toggle mirrors ConnectedRP, so it shows the current sign-in state when the
            // screen opens.
            this.playServicesToggle.reactiveProperty = ConnectionManager.Instance.ConnectedRP;
            this.playServicesToggle.OnValueChanged += isOn =>
                {
                    ConnectionManager connectionManager = ConnectionManager.Instance;
                    PopupMenuPresenter popupMenu = GUIManager.Instance.GetMenu<PopupMenuPresenter>();

                    if (isOn)
                    {
                        connectionManager.Authenticate(
                            success =>
                            {
                                // On failure the toggle is switched back off, so it does not show
                                // a connection that failed.
                                if (!success)
                                {
                                    popupMenu.ShowPopup("Unable to connect to Google Play Services.", null, 0, PopupMenuPresenter.Buttons.OK);
                                    this.playServicesToggle.SwitchToggle(false);
                                }
                            });
                    }
                    else
                    {
                        // Turning the toggle off while not connected needs no sign-out, so nothing
                        // happens.
                        if (connectionManager.ConnectedRP.Value)
                        {
                            popupMenu.ShowPopup(
                                "Are you sure you want to sign out?",
                                result =>
                                    {
                                        if (result == PopupMenuPresenter.PopupResult.Yes)
                                        {
                                            ConnectionManager.Instance.SignOut();
                                        }
                                        else
                                        {
                                            // Declining keeps the session, so the toggle returns
                                            // to on.
                                            this.playServicesToggle.SwitchToggle(true);
                                        }
                                    },
                                0,
                                PopupMenuPresenter.Buttons.YesNo);
                        }
                    }
                };

            this.aboutButton.Initialize();
            this.aboutButton.OnClickAsObservable()
                .Subscribe(
                    _ =>
                        {
                            CreditsMenuPresenter creditsPresenter = GUIManager.Instance.GetMenu<CreditsMenuPresenter>();

                            creditsPresenter.Show();
                        });

            this.closeButton.Initialize();
            this.closeButton.OnClickAsObservable()
                .Subscribe(
                    _ =>
                    {
                        // Hides the menu, then saves, so toggle changes made on this screen are
                        // persisted.
                        GUIManager.Instance.HideMenu(this);
                        GameLogicController.Instance.SaveGame();
                    })
                .AddTo(this);

            this.restoreDefaultsButton.Initialize();
            this.restoreDefaultsButton.OnClickAsObservable()
                .Subscribe(
                    _ =>
                        {
                            PopupMenuPresenter popupMenu = GUIManager.Instance.GetMenu<PopupMenuPresenter>();
                            popupMenu.ShowPopup(
                                "Are you sure you want to restore \ndefault settings?",
                                (result) =>
                                    {
                                        if (result == PopupMenuPresenter.PopupResult.Yes)
                                        {
                                            // Resets only the audio toggles; the play services
                                            // state is left as it is.
                                            this.soundsToggle.SwitchToggle(true);
                                            this.musicToggle.SwitchToggle(true);
                                        }
                                    },
                                0,
                                PopupMenuPresenter.Buttons.YesNo);
                        })
                .AddTo(this);
        }
    }
}
