/*
 * Score text that plays a scale animation and lets a coroutine wait until the animation reports
 * that it has ended.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GraphicsInterface.Menu.GameOver
{
    [RequireComponent(typeof(Animator), typeof(Text))]
    public class ScoreTextPresenter : MonoBehaviour
    {
        public string scaleAnimTriggerName;

        private bool AnimationEnd { get; set; }
        
        public Animator Animator { get; private set; }
        public Text Text { get; private set; }
        

        private void Awake()
        {
            Animator = GetComponent<Animator>();
            Text = GetComponent<Text>();
        }

        public void StartScaleAnimation()
        {
            Animator.SetTrigger(scaleAnimTriggerName);
        }

        public IEnumerator WaitForAnimation()
        {
            // Completes once OnAnimationEnd has set the flag. The flag is never reset, so any
            // later wait on the same instance finishes immediately.
            yield return new WaitUntil(() => AnimationEnd);
        }

        private void OnAnimationEnd()
        {
            AnimationEnd = true;
        }
    }
}
