/*
 * Counts a score up on a Text over time. When the shown value crosses the level's one-, two- and
 * three-star thresholds, it plays that star's animation and sound and logs a stars_gained
 * analytics event. CalculateScore reads the thresholds from the session's level and starts the
 * coroutine. The outer CountTo picks a duration, runs one or two counting segments, then writes
 * the exact target and calls back. The achieved flags are only ever set to true here, so each star
 * fires at most once per component.
 */
using System.Collections;
using Firebase.Analytics;
using GraphicsInterface.Menu.Base;
using UnityEngine;
using UnityEngine.UI;

namespace GraphicsInterface.CustomControls {
	public class StarController : MonoBehaviour {
		const float calcSmallDuration = .2f;
		const float calcMediumDuration = .7f;
		const float calcLargeDuration = 2f;
		bool firstStarAchieved;
		bool secondStarAchieved;
		bool thirdStarAchieved;
		int firstStarCount;
		int secondStarCount;
		int thirdStarCount;

		public Animator starAnimator;
		public AudioSource firstStarAudio;
		public AudioSource secondStarAudio;
		public AudioSource thirdStarAudio;

		public void CalculateScore(Text scoreText, int targetCount, System.Action callback) {
			firstStarCount = GameManager.SessionSettings.level.oneStar;
			secondStarCount = GameManager.SessionSettings.level.twoStar;
			thirdStarCount = GameManager.SessionSettings.level.threeStar;
			StartCoroutine(CountTo(scoreText, targetCount, callback));
		}

		IEnumerator CountTo(Text scoreText, int targetCount, System.Action callback) {
			float duration = 0;

			// The duration depends on the target's bracket: with thresholds 10/20/30, a target of
			// 5 counts in 0.2s, 15 in 0.7s, and 25 or more in 2s.
			if(targetCount < firstStarCount) {
				duration = calcSmallDuration;
			} else if(targetCount < secondStarCount) {
				duration = calcMediumDuration;
			} else {
				duration = calcLargeDuration;
			}

			// A target past the third threshold plus the first counts in two segments. With
			// thresholds 10/20/30 and a target of 50 (above 40), it counts 0 to 30 in 2s, then 30
			// to 50 in 0.7s.
			if(targetCount > thirdStarCount + firstStarCount) {
				yield return CountTo(scoreText, 0, thirdStarCount, duration);
				yield return CountTo(scoreText, thirdStarCount, targetCount, calcMediumDuration);
			} else {
				yield return CountTo(scoreText, 0, targetCount, duration);
			}

			// The exact final value is written here before the callback.
			scoreText.text = targetCount.ToString();
			callback();
		}

		IEnumerator CountTo(Text scoreText, int startScore, int targetCount, float duration) {
			int score = 0;
			float timer = 0;
			bool lastFrame = false;

			// The last pass runs with the timer at or past the duration, so the target itself is
			// counted and a score exactly at a threshold earns that star.
			while(!lastFrame) {
				lastFrame = timer >= duration;
				float progressPercent = timer / duration;

				// Mathf.Lerp clamps progress to 0..1, so the last pass yields exactly the target;
				// the int cast truncates the values in between.
				score = (int)Mathf.Lerp(startScore, targetCount, progressPercent);
				scoreText.text = score.ToString();

				// All three thresholds are checked in the same frame. A jump past several of them
				// fires each star in turn, and the animator ends on the highest.
				if(!firstStarAchieved && score >= firstStarCount) {
					starAnimator.SetInteger("Star", 1);
					firstStarAudio.Play();
					firstStarAchieved = true;
					ReportStarCount(1);
				}

				if(!secondStarAchieved && score >= secondStarCount) {
					starAnimator.SetInteger("Star", 2);
					secondStarAudio.Play();
					secondStarAchieved = true;
					ReportStarCount(2);
				}

				if(!thirdStarAchieved && score >= thirdStarCount) {
					starAnimator.SetInteger("Star", 3);
					thirdStarAudio.Play();
					thirdStarAchieved = true;
					ReportStarCount(3);
				}

				yield return null;

				timer += Time.deltaTime;
			}
		}

		void ReportStarCount(int count) {
			FirebaseAnalytics.LogEvent("stars_gained", new Parameter(FirebaseAnalytics.ParameterLevel,
				GameManager.SessionSettings.level.levelNameText.text), new Parameter("count", count));
		}
	}
}
