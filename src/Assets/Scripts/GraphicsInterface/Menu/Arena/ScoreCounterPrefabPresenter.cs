/*
 * Holds a score counter's animator and text, and on Start turns the counter to the rotation held
 * by ScreenOrientationHandler.
 */
using GraphicsInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GraphicsInterface.Menu.Arena {
	[RequireComponent(typeof(Animator), typeof(Text))]
	public class ScoreCounterPrefabPresenter : MonoBehaviour {
		public Animator animator;
		public Text counterText;

		void Start() {
			transform.rotation = Quaternion.Euler(ScreenOrientationHandler.rotation);
		}
	}
}
