/*
 * Shows a countdown as an image fill and destroys itself when the time runs out or the current
 * player dies.
 */
using Spawnables.Hazards;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using GraphicsInterface.Menu.Base;

namespace GraphicsInterface.Menu.Arena {
	public class TimerPrefabPresenter : MonoBehaviour {
		public Image	timerImage;
		public Image	iconImage;

		/// <summary>
		/// Each frame, while elapsed time is under durationTime, the fill drains from 1 toward 0;
		/// for example, 2 of 5 seconds leaves 0.6. After that the object is destroyed. A player
		/// object must already exist when this is called.
		/// </summary>
		public virtual void Launch(float durationTime) {
			float startTime = Time.time;

			this.UpdateAsObservable()
				.Where(_ => Time.time - startTime < durationTime)
				.Subscribe(_ => {
					timerImage.fillAmount = (durationTime - (Time.time - startTime)) / durationTime;
				})
				.AddTo(this);

			this.UpdateAsObservable()
				.Where(_ => Time.time - startTime > durationTime)
				.Subscribe(_ => {
					Destroy(gameObject);
				})
				.AddTo(this);

			HazardManager hazardManager = HazardManager.Instance;

			hazardManager.CurrentPlayerObject.Value.GetComponent<Assets.Scripts.GameManager.PlayerController>()
				.Alive
				.Where(isAlive => !isAlive)
				.Subscribe(_ => {
					Destroy(gameObject);
				})
				.AddTo(this);
		}
	}
}
