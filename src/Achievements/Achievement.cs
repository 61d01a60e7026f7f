namespace Achievements {
    using System;
    using Assets.Scripts.GameManager;
    using Firebase.Analytics;
    using UniRx;
    using UnityEngine.SocialPlatforms;

    public class Achievement {
        /// <summary>
        /// Leaves IsAchieved false with no OnAchieved subscription; derived classes decide when to
        /// set it.
        /// </summary>
        protected Achievement(AchievementManager achievementManager, string achievementId, string name, string description) {
            AchievementId = achievementId;
            Name = name;
            Description = description;
            IsAchieved = new BoolReactiveProperty();
            this.AchievementManager = achievementManager;
        }

        public Achievement(AchievementManager achievementManager, string achievementId, string name, string description,
                           ReactiveProperty<bool> isAchieved) {
            AchievementId = achievementId;
            Name = name;
            Description = description;
            IsAchieved = isAchieved;
            this.AchievementManager = achievementManager;
            // Subscribing only while not yet achieved means a flag that starts true never fires
            // OnAchieved, so an unlock already held is not counted or logged again. First ends the
            // subscription at the unlock, so a flag that turns true again is not counted twice.
            if (!IsAchieved.Value)
                IsAchieved.First(achieved => achieved).Subscribe(_ => { OnAchieved(); });
        }

        protected AchievementManager AchievementManager { get; set; }

        public string AchievementId { get; protected set; }
        public string Name { get; private set; }
        public string Description { get; protected set; }

        public ReactiveProperty<bool> IsAchieved { get; protected set; }

        /// <summary>
        /// Runs once per unlock. It raises the explored count that drives the "explore all"
        /// achievement, then logs the unlock with the selected character and background product
        /// names.
        /// </summary>
        public virtual void OnAchieved() {
            var gameController = GameLogicController.Instance;
            var playerData = gameController.PlayerData;
            var playerStats = playerData.PlayerStats;
            playerStats.ExploredAchievementsCountRP.Value++;
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement,
                new Parameter(FirebaseAnalytics.ParameterAchievementId, Name),
                new Parameter(FirebaseAnalytics.ParameterCharacter, playerData.SelectedPlayer.Value.productName),
                new Parameter("background", playerData.SelectedBackground.Value.productName));
        }

        /// <summary>
        /// Method for reports player progress on achievement
        /// </summary>
        /// <param name="achievement"></param>
        public virtual void ReportProgress(IAchievement achievement) {
            // Plain achievements are all or nothing, so only a finished one is reported, always as
            // 100 percent.
            if (IsAchieved.Value)
                UnityEngine.Social.ReportProgress(AchievementId, 100, delegate { });
        }
    }
}
