/*
 * Builds the shop screen on Init. It instantiates one item presenter for each store item in the
 * character, background and booster collections, keeps each one keyed by its store item, and binds
 * the gold label to the player's gold. A buy button calls Buy, which does one of three things: it
 * selects an owned character or background, it refuses with a popup, or it spends gold and adds
 * the item to the inventory, selecting it unless it is a booster. After a select or a purchase,
 * Buy saves the game and RefreshPrices relabels every item.
 */
using System.Collections.Generic;
using Assets.Scripts.GameManager;
using GraphicsInterface.CustomControls;
using GraphicsInterface.Menu.Base;
using Player;
using Player.Inventory;
using Store;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace GraphicsInterface.Menu.Store
{
    /// <summary>
    /// Lists the shop's characters, backgrounds and boosters, one item presenter each in its
    /// collection's container; the scene's tabs switch the containers.
    /// </summary>
    public class StoreMenuPresenter : GUIMenuPresenterBase
    {
        public DravevoButton backButton;
        public Text goldText;
        public StoreItemPrefabPresenter itemPrefab;
        public Transform charactersContainer;
        public Transform backgroundsContainer;
        public Transform boostersContainer;

        /// <summary>
        /// AddItems fills this and RefreshPrices walks it. A store item listed twice across the
        /// collections makes Dictionary.Add throw.
        /// </summary>
        private readonly Dictionary<StoreItemBase, StoreItemPrefabPresenter> itemPresenters =
            new Dictionary<StoreItemBase, StoreItemPrefabPresenter>();

        public override void Init()
        {
            this.backButton.Initialize();
            // AddTo(this) ends each subscription when this presenter's GameObject is destroyed.
            this.backButton.OnClickAsObservable().Subscribe(_ => this.Hide()).AddTo(this);

            PlayerData playerData = GameLogicController.Instance.PlayerData;
            // SubscribeToText writes the current gold into the label at once and rewrites it on
            // every change.
            playerData.GoldRP.SubscribeToText(this.goldText).AddTo(this);

            StoreManager storeManager = StoreManager.Instance;
            this.AddItems(storeManager.GetCollectionOfType<CharacterStoreItem>(), this.charactersContainer);
            this.AddItems(storeManager.GetCollectionOfType<BackgroundStoreItem>(), this.backgroundsContainer);
            this.AddItems(storeManager.GetCollectionOfType<BoosterStoreItem>(), this.boostersContainer);

            // This must run after the AddItems calls, because it only labels presenters already in
            // itemPresenters.
            this.RefreshPrices();
        }

        void AddItems(StoreItemCollection collection, Transform container)
        {
            InventoryItemList inventoryItems = GameLogicController.Instance.PlayerData.Inventory.InventoryItemList;

            // A foreach variable is fresh on each pass, so each button's closure below buys its
            // own item, not the last one.
            foreach (StoreItemBase currentItem in collection.storeItems)
            {
                // Passing false keeps the prefab's local layout under the container instead of its
                // world position.
                StoreItemPrefabPresenter presenter = Instantiate(this.itemPrefab, container, false);
                presenter.name = currentItem.productName;
                presenter.nameText.text = currentItem.productName;

                if (currentItem is BoosterStoreItem)
                {
                    // The counter gets the item's limit and the number currently in the inventory.
                    // Only boosters have a counter set up.
                    presenter.imageCounter.Initialize(currentItem.countLimitation, inventoryItems.GetItem(currentItem).Count);
                }

                presenter.buyButton.Initialize();
                presenter.buyButton.OnClickAsObservable().Subscribe(_ => this.Buy(currentItem)).AddTo(this);

                this.itemPresenters.Add(currentItem, presenter);
            }
        }

        void RefreshPrices()
        {
            PlayerData playerData = GameLogicController.Instance.PlayerData;

            foreach (KeyValuePair<StoreItemBase, StoreItemPrefabPresenter> pair in this.itemPresenters)
            {
                StoreItemBase item = pair.Key;

                // "Selected" wins over "Owned". For example, the owned character in use shows
                // "Selected", and the other owned characters show "Owned".
                if (item.hash == playerData.SelectedPlayerHash || item.hash == playerData.SelectedBackgroundHash)
                {
                    pair.Value.priceText.text = "Selected";
                }
                else if (item is PersistentStoreItem && playerData.Inventory.InventoryItemList.ItemExists(item))
                {
                    pair.Value.priceText.text = "Owned";
                }
                else
                {
                    pair.Value.priceText.text = item.price.ToString();
                }
            }
        }

        /// <summary>
        /// An owned character or background is selected, not bought again; a booster at its limit or
        /// an item dearer than the gold shows a popup and changes nothing.
        /// </summary>
        void Buy(StoreItemBase item)
        {
            GameLogicController gameLogicController = GameLogicController.Instance;
            PlayerData playerData = gameLogicController.PlayerData;
            InventoryItemList inventoryItems = playerData.Inventory.InventoryItemList;
            PopupMenuPresenter popupMenu = GUIManager.Instance.GetMenu<PopupMenuPresenter>();

            // The checks run in this order. An owned character or background is only re-selected,
            // at no cost. A booster at its limit is refused. For example, a price of 50 against 30
            // gold gives the popup.
            if (item is PersistentStoreItem && inventoryItems.ItemExists(item))
            {
                this.Select(playerData, item);
            }
            else if (item is BoosterStoreItem && inventoryItems.GetItem(item).MaxItemLimitationReached.Value)
            {
                popupMenu.ShowPopup("You can't carry more of these.", null, 0, PopupMenuPresenter.Buttons.OK);
                // Returning skips SaveGame and RefreshPrices, since nothing changed.
                return;
            }
            else if (item.price > playerData.GoldRP.Value)
            {
                popupMenu.ShowPopup("Not enough gold.", null, 0, PopupMenuPresenter.Buttons.OK);
                return;
            }
            else
            {
                // Gold falls and the spent-gold stat rises by the same amount. For example, 120
                // gold and a price of 50 leaves 70 gold and adds 50 to the stat.
                playerData.GoldRP.Value -= item.price;
                playerData.PlayerStats.GoldSpentRP.Value += item.price;

                if (item is BoosterStoreItem boosterItem)
                {
                    inventoryItems.Add(new BoosterInventoryItem(boosterItem));
                }
                else
                {
                    // Every non-booster item is taken as a PersistentStoreItem here; any other
                    // kind would fail this cast.
                    inventoryItems.Add(new PersistentInventoryItem((PersistentStoreItem) item));
                    this.Select(playerData, item);
                }
            }

            // Both a purchase and a plain selection reach this point, so the save and the relabel
            // follow either one.
            gameLogicController.SaveGame();
            this.RefreshPrices();
        }

        void Select(PlayerData playerData, StoreItemBase item)
        {
            // Select is only reached for persistent items, so anything that is not a character is
            // stored as the background.
            if (item is CharacterStoreItem)
            {
                playerData.SelectedPlayerHash = item.hash;
            }
            else
            {
                playerData.SelectedBackgroundHash = item.hash;
            }
        }
    }
}
