/*
 * One tab of a group. Start shows or hides it according to the active flag. Activate and
 * Deactivate switch the content's visibility and input blocking, along with the header sprite and
 * text colour.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace GraphicsInterface.CustomControls {
	public class TabItem : MonoBehaviour {

		/// <summary>
		/// Read only in Start; Activate and Deactivate do not update it.
		/// </summary>
		public bool 		active;
		public DravevoButton	headerButton;
		public Image		headerImage;
		public Sprite		activeSprite;
		public Sprite		inactiveSprite;
		public Color		activeTextColor;
		public Color		inactiveTextColor;
		public CanvasGroup	tabCanvas;
		public Text			headerText;


		// Use this for initialization
		void Start () {
			if(active) {
				Activate();
			}else {
				Deactivate();
			}
		}

		public void Activate() {
			tabCanvas.alpha = 1;
			tabCanvas.blocksRaycasts = true;
			headerImage.sprite = activeSprite;
			headerText.color = activeTextColor;
		}

		public void Deactivate() {
			tabCanvas.alpha = 0;
			tabCanvas.blocksRaycasts = false;
			headerImage.sprite = inactiveSprite;
			headerText.color = inactiveTextColor;
		}
	}
}
