/*
 * Drives a button that can only be pressed once a cooldown has run out, with a text that shows the
 * time left. Start builds a command whose enabled state follows the remaining time, binds it to
 * the button, and raises OnButtonClick on each press. BeginCountdown then sets the remaining time
 * and counts it down once per second. Start must run before BeginCountdown, since Start creates
 * the reactive property.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace GraphicsInterface.CustomControls
{
    public class CountdownButtonController : MonoBehaviour
    {
        private TimeSpan cooldownTime;
        public DravevoButton button;
        public Text timerText;
        private ReactiveProperty<TimeSpan> remainingTimeSpanRP;
        public int seconds;
        public event Action OnButtonClick;
        private string defaultDescription;

        private void Start()
        {
            button.Initialize();
            defaultDescription = timerText.text;
            
            remainingTimeSpanRP = new ReactiveProperty<TimeSpan>();
            
            var rc = remainingTimeSpanRP
                .Select(cd => cd <= TimeSpan.FromSeconds(0))
                .ToReactiveCommand();

            // Each change in the enabled state restores the original label after 100 ms. While
            // counting down, the next tick overwrites it again.
            rc
                .CanExecute
                .Delay(TimeSpan.FromMilliseconds(100))
                .Subscribe(_ =>
                {
                    timerText.text = defaultDescription;
                })
                .AddTo(this);

            rc
                .Subscribe(_ =>
                {
                    if (OnButtonClick != null)
                        OnButtonClick();
                })
                .AddTo(this);
            
            rc.BindTo(button);
        }

        public void BeginCountdown(DateTime fromTime)
        {
            cooldownTime = TimeSpan.FromSeconds(seconds);
            // With seconds at 3600 and fromTime ten minutes ago, 50 minutes remain. A fromTime
            // older than the cooldown gives a negative value, and the button can be pressed at
            // once.
            remainingTimeSpanRP.Value = fromTime - DateTime.Now + cooldownTime;

            if (remainingTimeSpanRP.Value > TimeSpan.FromSeconds(0))
            {
                Observable.Timer(TimeSpan.FromSeconds(1))
                  .TakeUntil(remainingTimeSpanRP.First(cd => cd <= TimeSpan.FromSeconds(0)))
                  .RepeatSafe()
                  .Subscribe(_ =>
                  {
                      var ts = remainingTimeSpanRP.Value;

                      remainingTimeSpanRP.Value = ts.Subtract(TimeSpan.FromSeconds(1));

                      // Shows the value from before this tick's subtraction as hours, minutes and
                      // seconds; days are left out of the text.
                      timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
                  })
                  .AddTo(this);
            }
        }
    }
}
