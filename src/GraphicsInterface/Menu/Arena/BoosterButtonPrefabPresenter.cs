/*
 * Holds one booster button's image, count text and button; ArenaMenuPresenter binds countText and
 * boosterButton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GraphicsInterface.Menu.Arena {
	[RequireComponent(typeof(Button))]
	public class BoosterButtonPrefabPresenter : MonoBehaviour {
		public Image backgroundImage;
		public Text countText;
		public Button boosterButton;
	}
}
