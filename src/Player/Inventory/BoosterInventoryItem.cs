namespace Player.Inventory
{
    using System.Linq;
    using System.Xml.Serialization;
    using Spawnables.Boosters;
    using Store;

    /// <summary>
    /// Counts the boosters of one kind that the player owns.
    /// </summary>
    public class BoosterInventoryItem : CountableInventoryItem
    {
        /// <summary>
        /// Needed by the XML serializer.
        /// </summary>
        public BoosterInventoryItem()
        {
        }

        public BoosterInventoryItem(BoosterStoreItem item) : base(item)
        {
            Booster = item.booster;
        }

        /// <summary>
        /// The prefab instantiated when the booster is spent; found again by Hash after a load.
        /// </summary>
        [XmlIgnore]
        public Booster Booster { get; private set; }

        public override CountableInventoryItem Initialize()
        {
            var storeManager = StoreManager.Instance;
            Booster = ((BoosterStoreItem) storeManager
                .GetCollectionOfType<BoosterStoreItem>()
                .storeItems
                .Single(i => i.hash == Hash)).booster;

            return base.Initialize();
        }
    }
}
