/*
 * Loads the Menu scene behind a percentage display and holds scene activation until Google Play
 * sign-in has an outcome. Success or an existing session allows activation directly. A failure, or
 * five seconds without an answer, shows a popup whose OK allows it. signInAnswered is the flag
 * shared between the sign-in callback and the timer.
 */
using System;
using System.Collections;
using Assets.Scripts.GameManager;
using GameManager;
using GraphicsInterface.CustomControls;
using GraphicsInterface.Menu;
using GraphicsInterface.Menu.Base;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class PreloaderMenuPresenter : GUIMenuPresenterBase
{
    AsyncOperation loadingOperation;

    bool signInAnswered;

    public Text percentageText;

    public override void Init()
    {
    }

    public override void LateInit()
    {
        // StartCoroutine runs the coroutine up to its first yield right away, so loadingOperation
        // is set before the lines below use it.
        this.StartCoroutine(this.LoadLevelCoroutine("Menu"));

        if (!Social.localUser.authenticated)
        {
            ConnectionManager connectionManager = ConnectionManager.Instance;

            connectionManager.Authenticate(
                loggedIn =>
                    {
                        this.signInAnswered = true;

                        if (loggedIn)
                        {
                            this.percentageText.text = "100%";

                            this.loadingOperation.allowSceneActivation = true;
                        }
                        else
                        {
                            this.FailedToLogin();
                        }
                    });
        }
        else
        {
            // Already signed in, so there is no answer to wait for.
            this.signInAnswered = true;
            this.loadingOperation.allowSceneActivation = true;
        }

        // The failure popup appears after five seconds only while sign-in has not answered.
        Observable.Timer(TimeSpan.FromSeconds(5d))
            .Where(_ => !this.signInAnswered)
            .Subscribe(_ => this.FailedToLogin())
            .AddTo(this);
    }

    void FailedToLogin()
    {
        PopupMenuPresenter popupMenu = GUIManager.Instance.GetMenu<PopupMenuPresenter>();
        // Any popup result releases activation, so the game continues to the menu without sign-in.
        popupMenu.ShowPopup(
            "Unable to connect to Google Play Services.\nYou can try again later in main menu.",
            result => { this.loadingOperation.allowSceneActivation = true; },
            0,
            PopupMenuPresenter.Buttons.OK);
    }

    IEnumerator LoadLevelCoroutine(string sceneName)
    {
        this.loadingOperation = SceneManager.LoadSceneAsync(sceneName);
        // With activation held, Unity stops progress at 0.9, so a reading of 90 is shown as 100%
        // to present the load as complete.
        this.loadingOperation.allowSceneActivation = false;

        while (!this.loadingOperation.isDone)
        {
            int percentage = (int)(this.loadingOperation.progress * 100);

            if (percentage == 90)
            {
                percentage = 100;
            }

            this.percentageText.text = percentage + "%";

            yield return null;
        }

        yield return null;
    }
}
