/*
 * Shows a reward popup with a picture and a description; the OK button hides it.
 */
namespace GraphicsInterface.Menu.Reward
{
    using GraphicsInterface.CustomControls;
    using GraphicsInterface.Menu.Base;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class RewardMenuPresenter : GUIMenuPresenterBase
    {
        public Image rewardImage;
        public Text descriptionText;

        public DravevoButton okButton;

        public override void Init()
        {
            this.okButton.Initialize();
            this.okButton.OnClickAsObservable().Subscribe(_ => { this.Hide(); }).AddTo(this);
        }

        /// <summary>
        /// Fills the image and text before showing, so the popup does not appear with the previous
        /// reward's content.
        /// </summary>
        public void ShowReward(Sprite rewardSprite, string description)
        {
            this.rewardImage.sprite = rewardSprite;
            this.descriptionText.text = description;

            this.Show();
        }
    }
}
