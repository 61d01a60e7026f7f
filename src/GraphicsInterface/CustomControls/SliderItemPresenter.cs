/*
 * Exposes a banner animator for one slider item and has no behaviour of its own.
 */
using UnityEngine;

namespace GraphicsInterface.CustomControls {
	[RequireComponent(typeof(Animator), typeof(CanvasGroup))]
	public class SliderItemPresenter : MonoBehaviour {
		public Animator	bannerAnimator;
	}
}
