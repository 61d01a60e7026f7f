/*
 * Shows one level card in the selection menu, driven by a high-score property and a games-played
 * property that Init receives. Init must run before Unlock. Init writes the unlock condition into
 * the description text, which Unlock later replaces with the level description. Init also sets up
 * one-shot subscriptions that reveal the score panel and swap the play button for the replay
 * button. The high score is compared against three star thresholds to pick how many stars the
 * preview shows.
 */
namespace GraphicsInterface.Menu.LevelSelection
{
    using System.Linq;

    using Assets.Scripts.GameManager;

    using GraphicsInterface.CustomControls;
    using UniRx;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class LevelPrefabPresenter : MonoBehaviour
    {
        public Image previewImage;
        public Text levelNameText;
        public Text descriptionText;
        public Image lockImage;
        public CanvasGroup scoreGroup;
        public Text scoreText;

        public ContentSlider previewSlider;
        public ContentSlider detailsSlider;
        public StarPreviewController starPrevewController;
        public int[] roundsToPlay;

        public DravevoButton playButton;
        public DravevoButton replayButton;

        public string description;

        public string unlockCondition;

        public int oneStar;
        public int twoStar;
        public int threeStar;

        [HideInInspector]
        public BoolReactiveProperty IsLocked = new BoolReactiveProperty(true);

        [HideInInspector]
        public IntReactiveProperty HighScoreRP { get; private set; }

        [HideInInspector]
        public IntReactiveProperty GamesCountRP { get; private set; }

        [HideInInspector]
        public string LeaderBoardId { get; set; }

        public void Init(IntReactiveProperty scoreRP, IntReactiveProperty gamesCountRP)
        {
            this.descriptionText.text = this.unlockCondition;
            this.HighScoreRP = scoreRP;
            // First completes after its first match, and a ReactiveProperty replays its current
            // value on subscribe, so a saved score above zero reveals the panel at once. Later,
            // higher scores do not refresh scoreText through this subscription.
            this.HighScoreRP.First(score => score > 0)
                .Subscribe(_ =>
                {
                    this.descriptionText.enabled = false;
                    this.scoreText.text = this.HighScoreRP.Value.ToString();
                    this.scoreGroup.alpha = 1;
                    this.scoreGroup.interactable = true;
                })
                .AddTo(this);

            // The test is strictly greater than oneStar. With oneStar 100, a score of 100 keeps
            // the play button and 101 switches to replay.
            this.HighScoreRP.First(score => score > this.oneStar)
                .Subscribe(_ =>
                {
                    this.playButton.gameObject.SetActive(false);
                    this.replayButton.gameObject.SetActive(true);
                })
                .AddTo(this);

            this.GamesCountRP = gamesCountRP;

            // The games count is read only once here, so the sliders and stars show the state at
            // Init and do not react to games played afterwards.
            if (this.GamesCountRP.Value > 0)
            {
                this.previewSlider.BeginSlide();
                this.detailsSlider.BeginSlide();
                this.SetupStarController(this.starPrevewController);
            }
        }

        /// <summary>
        /// Checks the highest threshold first and picks the first one the score reaches; with
        /// thresholds 100/200/300, a score of 250 gives 2. A score below oneStar leaves the preview
        /// untouched.
        /// </summary>
        void SetupStarController(StarPreviewController preview)
        {
            int starCount = 0;

            if (this.HighScoreRP.Value >= this.threeStar)
            {
                starCount = 3;
            }
            else if (this.HighScoreRP.Value >= this.twoStar)
            {
                starCount = 2;
            }
            else if (this.HighScoreRP.Value >= this.oneStar)
            {
                starCount = 1;
            }

            if (starCount > 0)
            {
                preview.SetStarCount(starCount);
            }
        }

        /// <summary>
        /// Can run several times, because the selection menu calls it on every qualifying score
        /// emission; each call repeats the same assignments, and the play button stays hidden once
        /// the replay button has replaced it.
        /// </summary>
        public void Unlock()
        {
            this.lockImage.enabled = false;
            this.playButton.gameObject.SetActive(!this.replayButton.gameObject.activeSelf);

            this.descriptionText.text = this.description;
        }
    }
}
