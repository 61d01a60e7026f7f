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
    }
}
