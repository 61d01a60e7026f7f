/*
 * Covers start-up: a normal boot signs in and reaches the main menu with a new player's defaults,
 * and a failed sign-in shows a popup that must be dismissed before the main menu opens.
 */
using System;
using GraphicsInterface.CustomControls;
using GraphicsInterface.Menu.Main;
using Spawnables.Boosters;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartUpTests : GameTest
    {
        [Fact]
        public void NewPlayerSignsInAndReachesTheMainMenu()
        {
            StartGame();

            Assert.True(Menu<MainMenuPresenter>().IsShown());
            Assert.True(Social.localUser.authenticated);
            Assert.Equal(1000, Data.GoldRP.Value);
            Assert.Equal("Ninja", Data.SelectedPlayer.Value.productName);
            Assert.Equal("Dojo", Data.SelectedBackground.Value.productName);
            Assert.Equal(0, Data.Inventory.InventoryItemList.GetBoosterItem<SpeedBooster>().Count.Value);
            Assert.Equal(0, Data.Inventory.InventoryItemList.GetBoosterItem<InvincibilityBooster>().Count.Value);
        }

        [Fact]
        public void FailedSignInShowsAPopupAndTheMenuOpensAfterOk()
        {
            // Setting PLAY_GAMES_SIGN_IN to "fail" makes sign-in fail here; it is cleared in
            // finally so later tests sign in normally.
            Environment.SetEnvironmentVariable("PLAY_GAMES_SIGN_IN", "fail");
            try
            {
                Example.Scenes.Boot();
                var popup = Menu<PopupMenuPresenter>();
                Assert.True(Engine.WaitUntil(() => popup.IsShown(), 3), "no popup");
                Assert.StartsWith("Unable to connect", popup.popupText.text);
                // Waiting with the popup still up shows the main menu stays closed until OK is
                // tapped, rather than just opening late.
                Engine.Wait(3);
                Assert.Null(Engine.Find("GUI/MainMenu"));

                Tap("GUI/Popup/Ok/OK");

                Assert.True(Engine.WaitUntil(() => Engine.Find("GUI/MainMenu") != null, 3), "the main menu did not open");
                Assert.False(Social.localUser.authenticated);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PLAY_GAMES_SIGN_IN", null);
            }
        }
    }
}
