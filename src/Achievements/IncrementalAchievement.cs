namespace Achievements
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    /// <summary>
    /// Class for some achievements
    /// </summary>
    public class IncrementalAchievement : Achievement
    {
        public IncrementalAchievement(AchievementManager achievementManager, string achievementId, string name, string description,
                                      IntReactiveProperty currentSteps, int totalSteps)
            : base(achievementManager, achievementId, name, description, new BoolReactiveProperty(currentSteps.Value >= totalSteps))
        {
            CurrentSteps = currentSteps;
            Description = description;
            TotalSteps = totalSteps;
            // First completes after the first value at or above totalSteps, so the flag is set
            // only once. A counter that already meets the threshold starts the flag true, so an
            // unlock already held is not counted or logged again.
            currentSteps.First(steps => steps >= totalSteps).Subscribe(_ => { IsAchieved.Value = true; });
        }

        public IntReactiveProperty CurrentSteps { get; private set; }
        public int TotalSteps { get; private set; }

        /// <summary>
        /// Method for reports player progress on achievement
        /// </summary>
        /// <param name="achievement"></param>
        public override void ReportProgress(IAchievement achievement)
        {
            if (!UnityEngine.Social.localUser.authenticated)
                return;

            // A service value within 0.002 of 100 counts as complete, so an unlock already
            // recorded online is applied locally.
            if (100 - achievement.percentCompleted < 0.002f)
                IsAchieved.Value = true;

            // For example, 3000 of 5000 steps gives 60.0. Past the threshold the value exceeds
            // 100.
            var newPercentCompleted = (double) (100 * CurrentSteps.Value) / TotalSteps;
            // Only increases are sent, so progress on the service never moves backwards.
            if (newPercentCompleted > achievement.percentCompleted)
                UnityEngine.Social.ReportProgress(AchievementId, newPercentCompleted, success => { });
        }
    }
}
