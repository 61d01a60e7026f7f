/*
 * Sets the first count star images to the full sprite, falling through from 3 down to 1. Other
 * counts change nothing, and no star is reset to empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarPreviewController : MonoBehaviour {
	public Image firstStar;
	public Image secondStar;
	public Image thirdStar;

	public Sprite starFullSprite;

	public void SetStarCount(int count) {
		switch(count) {
			case 3:
				thirdStar.sprite = starFullSprite;
				goto case 2;
			case 2:
				secondStar.sprite = starFullSprite;
				goto case 1;
			case 1:
				firstStar.sprite = starFullSprite;
				break;
			default:
				break;
		}
	}
}
