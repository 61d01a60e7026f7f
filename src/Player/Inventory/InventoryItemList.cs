/*
 * Holds the player's countable items keyed by Hash. Add merges a duplicate hash into the existing
 * entry instead of storing a second one.
 */
namespace Player.Inventory
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Spawnables.Boosters;
    using Store;
    
    public class InventoryItemList
    {
        public InventoryItemList()
        {
            InventoryItems = new List<CountableInventoryItem>();
        }

        public List<CountableInventoryItem> InventoryItems { get; set; }

        /// <summary>
        /// For an existing hash, the incoming item's own count is ignored and the stored count goes
        /// up by one. Add throws once the stored count is at its limit.
        /// </summary>
        public virtual void Add(CountableInventoryItem inventoryItem)
        {
            var item = GetItem(inventoryItem.Hash);

            if (item != null)
            {
                if (item.MaxItemLimitationReached.Value)
                {
                    throw new Exception("Can't add item");
                }

                item.IncrementCount();
            }
            else
            {
                InventoryItems.Add(inventoryItem);
            }
        }

        protected virtual CountableInventoryItem GetItem(int hash)
        {
            // SingleOrDefault throws if two entries share a hash; Add's merging keeps hashes
            // unique.
            return InventoryItems
                .SingleOrDefault(item => item.Hash == hash);
        }

        public virtual CountableInventoryItem GetItem(StoreItemBase item)
        {
            return GetItem(item.hash);
        }

        public virtual bool ItemExists(StoreItemBase item)
        {
            return InventoryItems.Exists(x => x.Hash == item.hash);
        }

        public virtual BoosterInventoryItem GetBoosterItem<TBooster>()
            where TBooster : Booster, new()
        {
            // Compares exact runtime types, so a booster whose type derives from TBooster does not
            // match.
            return InventoryItems
                .OfType<BoosterInventoryItem>()
                .SingleOrDefault(boosterInventoryItem => boosterInventoryItem.Booster.GetType() == typeof(TBooster));
        }
    }
}
