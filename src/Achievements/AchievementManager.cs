/*
 * Builds and holds the player's achievement table, keyed by id, and pushes progress to the
 * platform's social service. When Unity calls Start, it turns stats from the shared PlayerData
 * into unlock flags: some by mapping a value to a bool against a threshold, others by handing a
 * counter and a target to IncrementalAchievement. Each achievement watches its own flag or
 * counter, so unlocks happen as those stats change, not here. ReportProgress loads the platform's
 * list and forwards each entry whose id is known to the matching object. Start must have run
 * first, because the dictionary is only created there.
 */
namespace Achievements
{
    using System.Collections.Generic;
    using System.Linq;
    using Assets.Scripts.GameManager;
    using GameManager;
    using UniRx;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    /// <summary>
    /// Manages all achievements of player
    /// </summary>
    public class AchievementManager : Singleton<AchievementManager>
    {
        /// <summary>
        /// Stays null until Start runs. After that it holds sixteen entries keyed by AchievementId,
        /// and ReportProgress looks entries up by that id.
        /// </summary>
        public Dictionary<string, Achievement> Achievements { get; private set; }

        /// <summary>
        /// Reads GameLogicController.Instance.PlayerData, so that controller and its player data
        /// must already exist when Unity calls Start.
        /// </summary>
        private void Start()
        {
            Achievements = new Dictionary<string, Achievement>();
            var playerData = GameLogicController.Instance.PlayerData;
            var playerStats = playerData.PlayerStats;
            #region Coins

            // Select maps each gold value to a bool, and ToReactiveProperty keeps the latest one,
            // so 4999 gives false and 5000 gives true. If gold drops back below 5000 the flag
            // turns false again, but the achievement has already taken the first true.
            var enoughMoney = playerData.GoldRP.Select(gold => gold >= 5000).ToReactiveProperty();
            #endregion

            #region Dzen score

            // All three flags come from the same high score and differ only in threshold. A score
            // of 600000 makes the first two true and leaves the third false.
            var bestOnTheBlock = playerStats.DzenHighScoreRP.Select(score => score >= 100000).ToReactiveProperty();
            var bestInTheClass = playerStats.DzenHighScoreRP.Select(score => score >= 500000).ToReactiveProperty();
            var bestInTheSchool = playerStats.DzenHighScoreRP.Select(score => score >= 1000000).ToReactiveProperty();

            #endregion
            // Each IncrementalAchievement compares its counter with its target and starts already
            // unlocked if the counter meets it. Several achievements share one counter (dodges,
            // gold spent, games played), so a single value such as 10000 dodges unlocks both dodge
            // achievements.
            var achievement1 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_NEWBIE", "achievement_newbie",
                                                          "Die 30 times in total.", playerStats.TotalDeathsRP, 30);
            var achievement2 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_HALF_MARATHON", "achievement_half_marathon",
                                                          "Dodge 5000 times in total.", playerStats.TimesDodgedRP, 5000);
            var achievement3 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_MARATHON", "achievement_marathon",
                                                          "Dodge 10 000 times in total.", playerStats.TimesDodgedRP, 10000);
            // A plain Achievement takes a ready-made bool flag rather than a counter and a target.
            var achievement4 = new Achievement(this, "ACHIEVEMENT_ID_BUSINESSMAN", "achievement_businessman",
                                               "Have 5000 coins in your wallet.", enoughMoney);
            var achievement5 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_CARRIER", "achievement_carrier",
                                                          "Spend 5000 coins.", playerStats.GoldSpentRP, 5000);
            var achievement6 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_MILLIONAIRE", "achievement_millionaire",
                                                          "Spend 10 000 coins.", playerStats.GoldSpentRP, 10000);
            var achievement7 = new Achievement(this, "ACHIEVEMENT_ID_STUDENT", "achievement_student",
                                               "Hit 100 000 score in Dzen level.", bestOnTheBlock);
            var achievement8 = new Achievement(this, "ACHIEVEMENT_ID_ADEPT", "achievement_adept",
                                               "Hit 500 000 score in Dzen level.", bestInTheClass);
            var achievement9 = new Achievement(this, "ACHIEVEMENT_ID_MASTER", "achievement_master",
                                               "Hit 1 000 000 score in Dzen level.", bestInTheSchool);
            var achievement10 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_BUTCHERS_DREAM", "achievement_butchers_dream",
                                                           "Finish 50 games in Suriken level.", playerStats.SurikenLevelGameCountRP, 50);
            var achievement11 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_ARTILLERYIST", "achievement_artilleryist",
                                                           "Finish 50 games in Canons level.", playerStats.CanonLevelGameCountRP, 50);
            var achievement12 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_INFERNO", "achievement_inferno",
                                                           "Finish 50 games in Flame of Udun level.", playerStats.FlameLevelGameCountRP, 50);
            var achievement13 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_BRANDNEW", "achievement_brandnew",
                                                           "Play 10 times in total.", playerStats.TotalGamesCountRP, 10);
            var achievement14 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_ADDICTED", "achievement_addicted",
                                                           "Play 500 times in total.", playerStats.TotalGamesCountRP, 500);
            var achievement15 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_TRUE_FAN", "achievement_true_fan",
                                                           "Play 1000 times in total.", playerStats.TotalGamesCountRP, 1000);
            // The 15 is compared with ExploredAchievementsCountRP, which only grows through
            // OnAchieved, so it counts unlocks: those of the 15 other achievements.
            var achievement16 = new IncrementalAchievement(this, "ACHIEVEMENT_ID_IS_THAT_ALL", "achievement_is_that_all",
                                                           "Explore all achievements.", playerStats.ExploredAchievementsCountRP, 15);
            // Dictionary.Add throws ArgumentException on a duplicate key, so every AchievementId
            // in this list must be distinct.
            Achievements.Add(achievement1.AchievementId, achievement1);
            Achievements.Add(achievement2.AchievementId, achievement2);
            Achievements.Add(achievement3.AchievementId, achievement3);
            Achievements.Add(achievement4.AchievementId, achievement4);
            Achievements.Add(achievement5.AchievementId, achievement5);
            Achievements.Add(achievement6.AchievementId, achievement6);
            Achievements.Add(achievement7.AchievementId, achievement7);
            Achievements.Add(achievement8.AchievementId, achievement8);
            Achievements.Add(achievement9.AchievementId, achievement9);
            Achievements.Add(achievement10.AchievementId, achievement10);
            Achievements.Add(achievement11.AchievementId, achievement11);
            Achievements.Add(achievement12.AchievementId, achievement12);
            Achievements.Add(achievement13.AchievementId, achievement13);
            Achievements.Add(achievement14.AchievementId, achievement14);
            Achievements.Add(achievement15.AchievementId, achievement15);
            Achievements.Add(achievement16.AchievementId, achievement16);
        }

        /// <summary>
        /// Method for reports progress on each achievement
        /// </summary>
        public void ReportProgress()
        {
            // Without a signed-in local user nothing is loaded or reported, and the call is not
            // retried later.
            if (UnityEngine.Social.localUser.authenticated)
            {
                // The platform invokes this callback with its own achievement list, and each entry
                // carries an id and a percentCompleted value.
                UnityEngine.Social.LoadAchievements(achievements =>
                {
                    foreach (var achievement in achievements)
                    {
                        // Ids the platform returns that are not in the dictionary are skipped.
                        // Each match calls its own ReportProgress, which differs between plain and
                        // incremental achievements.
                        if (Achievements.TryGetValue(achievement.id, out var a))
                            a.ReportProgress(achievement);
                    }
                });
            }
        }
    }
}
