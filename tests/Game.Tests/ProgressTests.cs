/*
 * Checks what lasts between starts: settings and the audio mixer, Play Games sign-out, shop
 * purchases and selection, achievements, reported achievement progress, and recovery from an
 * unreadable save file. Most tests change state, save it by closing a menu, calling SaveGame or
 * quitting, and then boot again with StartGame, which reloads from the test's own data folder. The
 * shop tests follow gold from a fresh balance of 1000.
 */
using System;
using System.IO;
using System.Linq;
using Achievements;
using Assets.Scripts.GameManager;
using Example;
using GameManager;
using GraphicsInterface.Menu.Settings;
using Spawnables.Boosters;
using Spawnables.Hazards;
using Store;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ProgressTests : GameTest
    {
        [Fact]
        public void SettingsTogglesSetTheMixerAndTheDataAreSavedOnCloseAndRestoredAfterYes()
        {
            StartGame();
            Tap("GUI/MainMenu/Settings");
            Tap("GUI/Settings/Sounds");
            Tap("GUI/Settings/Music");
            Assert.False(Data.SoundsEnabledRP.Value);
            Assert.False(Data.MusicEnabledRP.Value);
            // A toggle that is off sets its mixer parameter to -80; restoring defaults brings it
            // back to 0.
            Assert.Equal(-80, Engine.MixerValue(Mixer, "sfxVol"));
            Assert.Equal(-80, Engine.MixerValue(Mixer, "musicVol"));
            Tap("GUI/Settings/Close");

            // Only Close was tapped, so this boot shows that the settings were saved at that
            // point.
            StartGame();
            Assert.False(Data.SoundsEnabledRP.Value);
            Assert.False(Data.MusicEnabledRP.Value);
            Assert.Equal(-80, Engine.MixerValue(Mixer, "sfxVol"));
            Tap("GUI/MainMenu/Settings");
            Tap("GUI/Settings/RestoreDefaults");
            // No leaves the settings unchanged. Yes restores the defaults, turning sounds and
            // music back on.
            Tap("GUI/Popup/YesNo/No");
            Assert.False(Data.SoundsEnabledRP.Value);
            Tap("GUI/Settings/RestoreDefaults");
            Tap("GUI/Popup/YesNo/Yes");
            Assert.True(Data.SoundsEnabledRP.Value);
            Assert.True(Data.MusicEnabledRP.Value);
            Assert.Equal(0, Engine.MixerValue(Mixer, "sfxVol"));
            Assert.Equal(0, Engine.MixerValue(Mixer, "musicVol"));
        }

        [Fact]
        public void SigningOutInSettingsNeedsYes()
        {
            StartGame();
            Tap("GUI/MainMenu/Settings");
            // Turning Play Services off asks first. No keeps the user signed in and the toggle on.
            Tap("GUI/Settings/PlayServices");
            Tap("GUI/Popup/YesNo/No");
            Assert.True(Social.localUser.authenticated);
            Assert.True(Engine.Find("GUI/Settings/PlayServices").GetComponent<Toggle>().isOn);

            Tap("GUI/Settings/PlayServices");
            Tap("GUI/Popup/YesNo/Yes");
            Assert.False(Social.localUser.authenticated);
            Assert.False(ConnectionManager.Instance.ConnectedRP.Value);

            // Restore defaults answered with No must not sign the user back in.
            Tap("GUI/Settings/RestoreDefaults");
            Tap("GUI/Popup/YesNo/No");
            Assert.False(Social.localUser.authenticated);
        }

        [Fact]
        public void BoughtAndSelectedCharacterAndBoosterShowInTheArena()
        {
            StartGame();
            Tap("GUI/MainMenu/Shop");
            // Samurai costs 500 of the starting 1000 and is selected on purchase, as hash 1002.
            Tap("GUI/Shop/Characters/Samurai/Buy");
            Assert.Equal(500, Data.GoldRP.Value);
            Assert.Equal(500, Stats.GoldSpentRP.Value);
            Assert.Equal(1002, Data.SelectedPlayerHash);
            // Buy on an owned character only selects it: Ninja (1001) and then Samurai again cost
            // nothing.
            Tap("GUI/Shop/Characters/Ninja/Buy");
            Assert.Equal(1001, Data.SelectedPlayerHash);
            Tap("GUI/Shop/Characters/Samurai/Buy");
            Assert.Equal(1002, Data.SelectedPlayerHash);
            Assert.Equal(500, Data.GoldRP.Value);
            Tap("GUI/Shop/Tabs/BoostersTab/Header");
            // Flash costs 100, taking the gold from 500 to 400.
            Tap("GUI/Shop/Boosters/Flash/Buy");
            Assert.Equal(400, Data.GoldRP.Value);

            Tap("GUI/Shop/Back");
            OpenLevel("Suriken");
            var player = HazardManager.Instance.CurrentPlayerObject.Value.GetComponent<PlayerController>();
            // The arena player must carry the Samurai's animator and move colour, and the bought
            // Flash shows a count of 1.
            Engine.Step();
            var samurai = (CharacterStoreItem)StoreManager.Instance.GetCollectionOfType<CharacterStoreItem>().storeItems.Single(i => i.hash == 1002);
            Assert.Same(samurai.Animator, player.animator.runtimeAnimatorController);
            Assert.Equal(samurai.moveColor, player.moveSpriteRenderer.color);
            Assert.Equal("1", Engine.Find("GUI/Arena/Flash/Count").GetComponent<Text>().text);
        }

        [Fact]
        public void ShopRefusesWhatIsTooDearOrOverTheLimitWithAPopup()
        {
            StartGame();
            Tap("GUI/MainMenu/Shop");
            Tap("GUI/Shop/Tabs/BoostersTab/Header");
            // Two Shields take the gold from 1000 to 700, at 150 each. The third is refused at the
            // carry limit without charge.
            Tap("GUI/Shop/Boosters/Shield/Buy");
            Tap("GUI/Shop/Boosters/Shield/Buy");
            Tap("GUI/Shop/Boosters/Shield/Buy");
            Assert.Equal("You can't carry more of these.", PopupText);
            Tap("GUI/Popup/Ok/OK");
            Assert.Equal(700, Data.GoldRP.Value);
            Assert.Equal(2, Data.Inventory.InventoryItemList.GetBoosterItem<InvincibilityBooster>().Count.Value);

            Tap("GUI/Shop/Tabs/BackgroundsTab/Header");
            // Temple is refused with the 700 left, so nothing is bought and background 2001 stays
            // selected.
            Tap("GUI/Shop/Backgrounds/Temple/Buy");
            Assert.Equal("Not enough gold.", PopupText);
            Tap("GUI/Popup/Ok/OK");
            Assert.Equal(700, Data.GoldRP.Value);
            Assert.Equal(2001, Data.SelectedBackgroundHash);
            Assert.DoesNotContain(Data.Inventory.InventoryItemList.InventoryItems, i => i.Hash == 2002);
        }

        [Fact]
        public void ReachedThresholdUnlocksItsAchievementAndRaisesTheExploredCount()
        {
            StartGame();
            var explored = Stats.ExploredAchievementsCountRP.Value;
            var businessman = AchievementManager.Instance.Achievements["ACHIEVEMENT_ID_BUSINESSMAN"];
            // The Businessman achievement needs 5000 gold; 4999 is not enough.
            Data.GoldRP.Value = 4999;
            Assert.False(businessman.IsAchieved.Value);

            Data.GoldRP.Value = 5000;

            Assert.True(businessman.IsAchieved.Value);
            Assert.Equal(explored + 1, Stats.ExploredAchievementsCountRP.Value);
            // Dropping below 5000 and reaching it again does not count a second time.
            Data.GoldRP.Value = 4000;
            Data.GoldRP.Value = 5000;
            Assert.Equal(explored + 1, Stats.ExploredAchievementsCountRP.Value);
            // A total of 30 deaths unlocks one more achievement.
            Stats.TotalDeathsRP.Value = 30;
            Assert.Equal(explored + 2, Stats.ExploredAchievementsCountRP.Value);

            // These values meet every remaining threshold, so every achievement ends up achieved
            // and each is counted once.
            Stats.TimesDodgedRP.Value = 10000;
            Stats.GoldSpentRP.Value = 10000;
            Stats.DzenHighScoreRP.Value = 1000000;
            Stats.SurikenLevelGameCountRP.Value = 50;
            Stats.CanonLevelGameCountRP.Value = 50;
            Stats.FlameLevelGameCountRP.Value = 50;
            Stats.DzenLevelGameCountRP.Value = 850;
            var all = AchievementManager.Instance.Achievements;
            Assert.All(all.Values, a => Assert.True(a.IsAchieved.Value, a.AchievementId));
            Assert.Equal(explored + all.Count, Stats.ExploredAchievementsCountRP.Value);

            // After saving and reloading, the explored count stays.
            GameLogicController.Instance.SaveGame();
            StartGame();
            Assert.Equal(explored + all.Count, Stats.ExploredAchievementsCountRP.Value);
        }

        [Theory]
        [InlineData(null, 10)]
        [InlineData("fail", 0)]
        public void GameOverReportsAchievementProgressToPlayGamesWhenSignedIn(string signIn, double brandNew)
        {
            // With null, sign-in goes ahead; with "fail", the boot shows a popup whose OK must be
            // tapped before the menu is usable.
            Environment.SetEnvironmentVariable("PLAY_GAMES_SIGN_IN", signIn);
            Scenes.Boot();
            if (signIn == "fail")
            {
                Assert.True(Engine.WaitUntil(() => Engine.Find("GUI/Popup/Ok").GetComponent<CanvasGroup>().blocksRaycasts, 3));
                Tap("GUI/Popup/Ok/OK");
            }
            Assert.True(Engine.WaitUntil(() => Engine.Find("GUI/MainMenu") != null, 3));
            PlaySurikenToGameOver();

            double progress = -1;
            // Progress starts at -1, so a callback that never runs fails the check. Signed in,
            // Brand New is expected at 10 percent after one game; with the failed sign-in, it
            // stays at 0.
            Social.LoadAchievements(all => progress = all.Single(a => a.id == "ACHIEVEMENT_ID_BRANDNEW").percentCompleted);
            // A precision of 3 compares to three decimal places.
            Assert.Equal(brandNew, progress, 3);
        }

        [Fact]
        public void NextStartHasTheSessionsChangesAndQuittingSaves()
        {
            StartGame();
            Tap("GUI/MainMenu/Shop");
            Tap("GUI/Shop/Characters/Samurai/Buy");
            Tap("GUI/Shop/Back");
            PlaySurikenToGameOver();
            var score = HazardManager.Instance.RoundsToPlay[0].Score.Value;
            var gold = Data.GoldRP.Value;
            // Exit returns to the menu. The music toggle is then turned off, and Close on the main
            // menu must both request quitting and save.
            Tap("GUI/GameOver/Exit");
            Assert.True(Engine.WaitUntil(() => Engine.Find("GUI/MainMenu") != null, 3));
            Engine.Step();
            Tap("GUI/MainMenu/Settings");
            Tap("GUI/Settings/Music");
            Tap("GUI/MainMenu/Close");
            Assert.True(Engine.QuitRequested);

            // The next boot must keep the gold, the owned Samurai, the high score and the music
            // setting.
            StartGame();
            Assert.Equal(gold, Data.GoldRP.Value);
            Assert.True(Data.Inventory.InventoryItemList.InventoryItems.Exists(i => i.Hash == 1002));
            Assert.Equal("Samurai", Data.SelectedPlayer.Value.productName);
            Assert.Equal(score, Stats.SurikenHighScoreRP.Value);
            Assert.False(Data.MusicEnabledRP.Value);
        }

        [Theory]
        [InlineData("PFVua25vd24vPg==")] // Base64 of <Unknown/>
        [InlineData("not base64!")]
        public void UnreadableSaveGivesFreshDataAndTheGameStillRuns(string saved)
        {
            // Writes a save file whose text cannot be read as player data.
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(Path.Combine(DataPath, "_playerData.dat"), saved);

            StartGame();

            // Fresh data gives 1000 gold with Ninja selected, and a full Suriken game must still
            // run.
            Assert.Equal(1000, Data.GoldRP.Value);
            Assert.Equal("Ninja", Data.SelectedPlayer.Value.productName);
            PlaySurikenToGameOver();
        }

        /// <summary>
        /// The mixer that the settings menu drives.
        /// </summary>
        private static AudioMixer Mixer => Menu<SettingsMenuPresenter>().mainMixer;

        private static string PopupText => Engine.Find("GUI/Popup/Text").GetComponent<Text>().text;

        private static void PlaySurikenToGameOver()
        {
            OpenLevel("Suriken");
            Assert.True(Engine.WaitUntil(() => Engine.Find("GUI/GameOver/Exit")?.GetComponent<Selectable>().interactable == true, 120),
                "the game did not end");
        }
    }
}
