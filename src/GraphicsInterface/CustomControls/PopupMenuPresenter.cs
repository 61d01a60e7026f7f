using System;
using GraphicsInterface.Menu.Base;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace GraphicsInterface.CustomControls {
	/// <summary>
	/// Modal message popup whose buttons report a PopupResult to an optional callback, with an
	/// optional auto-close after a timeout.
	/// </summary>
	public class PopupMenuPresenter : GUIMenuPresenterBase {

		public enum Buttons {
			YesNo,
			OK,
			Cancel
		}

		public enum PopupResult {
			Yes,
			No,
			OK,
			Cancel,
			Timeout
		}

		public Text popupText;
		public Button noButton;
		public Button yesButton;
		public Button okButton;
		public Button cancelButton;

		public CanvasGroup yesNoCanvasGroup;
		public CanvasGroup okCanvasGroup;
		public CanvasGroup cancelCanvasGroup;

		// The shown popup's timeout and button handlers, released when it closes or another popup
		// replaces it, so a click or a timeout reaches only the current callback.
		private readonly CompositeDisposable popupSubscriptions = new CompositeDisposable();

		public override void Init() {
			popupSubscriptions.AddTo(this);
		}

		/// <summary>
		/// A timeoutSeconds of zero or less means the popup stays until a button is pressed;
		/// popupButtons picks which single button group becomes visible.
		/// </summary>
		public void ShowPopup(string message, Action<PopupResult> callback = null, int timeoutSeconds = 0, Buttons popupButtons = Buttons.OK) {
			popupText.text = message;

			// A popup shown over another one drops the earlier one's handlers and button group.
			popupSubscriptions.Clear();
			HideButtonGroup(yesNoCanvasGroup);
			HideButtonGroup(okCanvasGroup);
			HideButtonGroup(cancelCanvasGroup);

			IDisposable subscriptionTimeout = null;

			// The timer callback reports Timeout and closes the popup, hiding its button group too.
			if(timeoutSeconds > 0) {
				subscriptionTimeout = Observable
					.Timer(TimeSpan.FromSeconds(timeoutSeconds))
					.Subscribe(_ => {
						if(callback != null) {
							callback(PopupResult.Timeout);
						}

						ClosePopup();
					})
					.AddTo(popupSubscriptions);
			}

			// Each button subscription disposes the pending timer first, so a click and a timeout
			// never both reach the callback.
			if(callback != null) {
				noButton
					.OnClickAsObservable()
					.Subscribe(_ => {
						if(subscriptionTimeout != null) {
							subscriptionTimeout.Dispose();
						}

						callback(PopupResult.No);

						ClosePopup();
					})
					.AddTo(popupSubscriptions);

				yesButton
					.OnClickAsObservable()
					.Subscribe(_ => {
						if(subscriptionTimeout != null) {
							subscriptionTimeout.Dispose();
						}

						callback(PopupResult.Yes);

						ClosePopup();
					})
					.AddTo(popupSubscriptions);

				okButton
					.OnClickAsObservable()
					.Subscribe(_ => {
						if(subscriptionTimeout != null) {
							subscriptionTimeout.Dispose();
						}

						callback(PopupResult.OK);

						ClosePopup();
					})
					.AddTo(popupSubscriptions);

				cancelButton
					.OnClickAsObservable()
					.Subscribe(_ => {
						if(subscriptionTimeout != null) {
							subscriptionTimeout.Dispose();
						}

						callback(PopupResult.Cancel);

						ClosePopup();
					})
					.AddTo(popupSubscriptions);
			} else {
				// Without a callback, every button just closes the popup through one shared
				// command.
				ReactiveCommand onPopupButtonClick = new ReactiveCommand();

				onPopupButtonClick
					.Subscribe(_ => {
						ClosePopup();
					})
					.AddTo(popupSubscriptions);

				onPopupButtonClick.BindTo(yesButton).AddTo(popupSubscriptions);
				onPopupButtonClick.BindTo(noButton).AddTo(popupSubscriptions);
				onPopupButtonClick.BindTo(okButton).AddTo(popupSubscriptions);
				onPopupButtonClick.BindTo(cancelButton).AddTo(popupSubscriptions);
			}

			// Only the requested group is shown here; ClosePopup, or the next popup, hides it again.
			switch(popupButtons) {
				case Buttons.OK:
					ShowButtonGroup(okCanvasGroup);
					break;
				case Buttons.YesNo:
					ShowButtonGroup(yesNoCanvasGroup);
					break;
				case Buttons.Cancel:
					ShowButtonGroup(cancelCanvasGroup);
					break;
			}

			Show();
		}

		void ShowButtonGroup(CanvasGroup group) {
			group.alpha = 1;
			group.blocksRaycasts = true;
		}

		void HideButtonGroup(CanvasGroup group) {
			group.alpha = 0;
			group.blocksRaycasts = false;
		}

		/// <summary>
		/// Hidden from outside too, the popup drops its pending timeout and button handlers.
		/// </summary>
		public override void Hide() {
			popupSubscriptions.Clear();
			base.Hide();
		}

		void ClosePopup() {
			HideButtonGroup(yesNoCanvasGroup);
			HideButtonGroup(okCanvasGroup);
			HideButtonGroup(cancelCanvasGroup);

			Hide();
		}
	}
}
