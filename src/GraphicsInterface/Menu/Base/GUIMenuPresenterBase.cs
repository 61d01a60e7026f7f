/*
 * Base for menu screens that show and hide by changing a CanvasGroup's alpha and raycast blocking.
 * Awake fetches the RectTransform and CanvasGroup, then calls the subclass's Init, and Start later
 * calls LateInit. Show and Hide each run three coroutines strictly in order: a before-hook, the
 * visibility change, then an after-hook. Subclasses can override any stage to add animation.
 * MenuName defaults to the runtime type name and is the key other code uses to find a menu.
 */
using System;
using System.Collections;
using Firebase.Analytics;
using UniRx;
using UnityEngine;
using Observable = UniRx.Observable;

namespace GraphicsInterface.Menu.Base
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasGroup))]
    public abstract class GUIMenuPresenterBase : MonoBehaviour, IGUIMenu
    {
        protected string menuName;

        protected RectTransform RectTransform { get; set; }
        protected CanvasGroup CanvasGroup { get; set; }

        /// <summary>
        /// Computed once and cached. For a CreditsMenuPresenter it yields "CreditsMenuPresenter",
        /// the same string that GUIManager's type-based lookups use.
        /// </summary>
        public virtual string MenuName => menuName ?? (menuName = GetType().Name);

        private void Awake()
        {
            if (CanvasGroup == null)
            {
                CanvasGroup = GetComponent<CanvasGroup>();
            }

            if (RectTransform == null)
            {
                RectTransform = GetComponent<RectTransform>();
            }

            // Only a missing CanvasGroup stops initialisation, because Show, Hide and IsShown all
            // dereference it.
            if (CanvasGroup == null)
            {
                throw new Exception($"Canvas group not found on {MenuName}");
            }

            Init();
        }

        void Start()
        {
            LateInit();
        }

        public virtual void LateInit()
        {
            
        }
        
        public abstract void Init();
        
        public virtual void Show()
        {
            if (MenuName != "PopupMenuPresenter")
            {
                // Strips the suffix to form the screen name, so CreditsMenuPresenter becomes
                // CreditsMenu. The popup menu is never logged as a screen.
                var screenName = MenuName.Replace("Presenter", string.Empty);
                
                FirebaseAnalytics.SetCurrentScreen(screenName, MenuName);
            }
            
            // Each SelectMany starts the next coroutine only after the previous one completes.
            // AddTo(this) ends the chain if this component's GameObject is destroyed.
            Observable.FromCoroutine(OnShowing)
                .SelectMany(ShowCoroutine)
                .SelectMany(OnShow).Subscribe().AddTo(this);
        }

        protected virtual IEnumerator OnShowing()
        {
            yield break;
        }

        protected virtual IEnumerator ShowCoroutine()
        {
            CanvasGroup.alpha = 1f;
            CanvasGroup.blocksRaycasts = true;

            yield break;
        }

        protected virtual IEnumerator OnShow()
        {
            yield break;
        }


        public virtual void Hide()
        {
            Observable.FromCoroutine(OnHiding)
                .SelectMany(HideCoroutine)
                .SelectMany(OnHide).Subscribe().AddTo(this);
        }

        protected virtual IEnumerator OnHiding()
        {
            yield break;
        }

        protected virtual IEnumerator HideCoroutine()
        {
            CanvasGroup.alpha = 0f;
            CanvasGroup.blocksRaycasts = false;

            yield break;
        }

        protected virtual IEnumerator OnHide()
        {
            yield break;
        }

        public virtual bool IsShown()
        {
            // Visibility is read from blocksRaycasts rather than alpha, so any override of
            // ShowCoroutine or HideCoroutine must keep setting it.
            return CanvasGroup.blocksRaycasts;
        }
    }
}
