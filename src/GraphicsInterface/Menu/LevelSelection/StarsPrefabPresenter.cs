/*
 * Fills one, two or three star images with the full-star sprite according to a count.
 */
namespace GraphicsInterface.Menu.LevelSelection
{
    using UnityEngine;
    using UnityEngine.UI;

    public class StarsPrefabPresenter : MonoBehaviour
    {
        public Image firstStarImage;
        public Image secondStarImage;
        public Image thirdStarImage;

        public Sprite fullStarSprite;

        /// <summary>
        /// Only sets sprites and never clears them, so a lower count after a higher one leaves the
        /// extra stars full. For 2, the first and second images become full and the third keeps its
        /// sprite; counts other than 1 to 3 change nothing.
        /// </summary>
        public void SetStarCount(int count)
        {
            switch (count)
            {
                case 3:
                    this.thirdStarImage.sprite = this.fullStarSprite;
                    this.secondStarImage.sprite = this.fullStarSprite;
                    this.firstStarImage.sprite = this.fullStarSprite;

                    break;

                case 2:
                    this.secondStarImage.sprite = this.fullStarSprite;
                    this.firstStarImage.sprite = this.fullStarSprite;

                    break;

                case 1:
                    this.firstStarImage.sprite = this.fullStarSprite;

                    break;
            }
        }
    }
}
