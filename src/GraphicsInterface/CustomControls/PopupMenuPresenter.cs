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

		public override void Init() { }

		/// <summary>
		/// A timeoutSeconds of zero or less means the popup stays until a button is pressed;
		/// popupButtons picks which single button group becomes visible.
		/// </summary>
		public void ShowPopup(string message, Action<PopupResult> callback = null, int timeoutSeconds = 0, Buttons popupButtons = Buttons.OK) {
			popupText.text = message;

			IDisposable subscriptionTimeout = null;

			// The timer callback reports Timeout and calls Hide directly, so the button groups
			// keep their current alpha and raycast state.
			if(timeoutSeconds > 0) {
				subscriptionTimeout = Observable
					.Timer(TimeSpan.FromSeconds(timeoutSeconds))
					.Subscribe(_ => {
						if(callback != null) {
							callback(PopupResult.Timeout);
						}

						Hide();
					})
					.AddTo(this);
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
					.AddTo(this);

				yesButton
					.OnClickAsObservable()
					.Subscribe(_ => {
						if(subscriptionTimeout != null) {
							subscriptionTimeout.Dispose();
						}

						callback(PopupResult.Yes);

						ClosePopup();
					})
					.AddTo(this);

				okButton
					.OnClickAsObservable()
					.Subscribe(_ => {
						if(subscriptionTimeout != null) {
							subscriptionTimeout.Dispose();
						}

						callback(PopupResult.OK);

						ClosePopup();
					})
					.AddTo(this);

				cancelButton
					.OnClickAsObservable()
					.Subscribe(_ => {
						if(subscriptionTimeout != null) {
							subscriptionTimeout.Dispose();
						}

						callback(PopupResult.Cancel);

						ClosePopup();
					})
					.AddTo(this);
			} else {
				// Without a callback, every button just closes the popup through one shared
				// command.
				ReactiveCommand onPopupButtonClick = new ReactiveCommand();

				onPopupButtonClick
					.Subscribe(_ => {
						ClosePopup();
					})
					.AddTo(this);

				onPopupButtonClick.BindTo(yesButton);
				onPopupButtonClick.BindTo(noButton);
				onPopupButtonClick.BindTo(okButton);
				onPopupButtonClick.BindTo(cancelButton);
			}

			// Only the requested group is shown here; ClosePopup is what hides all three again.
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

		void ClosePopup() {
			HideButtonGroup(yesNoCanvasGroup);
			HideButtonGroup(okCanvasGroup);
			HideButtonGroup(cancelCanvasGroup);

			Hide();
		}
	}
}
