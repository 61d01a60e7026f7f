/*
 * Holds the game-over high score text and plays the share-buttons animation when a new high score
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GraphicsInterface.Menu.GameOver
{
    [RequireComponent(typeof(Animator), typeof(Text))]
    public class HighScorePresenter : MonoBehaviour
    {
        private const string ShareTriggerName = "ShareButtons";

        [SerializeField] private Text highScoreText;

        public Text HighScoreText => highScoreText;
        public Animator Animator { get; private set; }

        private void Awake()
        {
            // Animator is set only here, so HighScoreBeaten must not be called before Awake.
            Animator = GetComponent<Animator>();
        }
        
        /// <summary>
        /// The trigger fires only when the high score was beaten.
        /// </summary>
        public void HighScoreBeaten(bool isBeaten)
        {
            if (isBeaten)
                Animator.SetTrigger(ShareTriggerName);
        }
    }
}
