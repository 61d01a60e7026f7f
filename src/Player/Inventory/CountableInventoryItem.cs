/*
 * Base for inventory items that have a quantity. XML stores the public _count field, while code
 * works through the reactive Count. The store-item constructor and Initialize both build Count
 * from _count, subscribe so every change is written back to _count, and derive
 * MaxItemLimitationReached. Items made by XmlSerializer through the parameterless constructor have
 * no Count until Initialize is called.
 */
namespace Player.Inventory
{
    using System;
    using System.Xml.Serialization;
    using UniRx;
    using Store;
    using GameLogicController = Assets.Scripts.GameManager.GameLogicController;

    [XmlInclude(typeof(BoosterInventoryItem))]
    [XmlInclude(typeof(PersistentInventoryItem))]
    public abstract class CountableInventoryItem : InventoryItem
    {
        
        [XmlAttribute("Count")] public int _count;


        protected CountableInventoryItem()
        {
        }

        protected CountableInventoryItem(StoreItemBase storeItem):base(storeItem)
        {
            // _count is still 0 here, so a new item starts at count 0.
            MaxItemLimitation = storeItem.countLimitation;
            Count = new IntReactiveProperty(_count);
            Count.Subscribe(_ => _count = Count.Value);
            // True only when the count is exactly equal to the limit: with a limit of 3 it is true
            // at 3 and false at 4.
            MaxItemLimitationReached = Count
                .Select(x => x == MaxItemLimitation)
                .ToReactiveProperty();
        }

        [XmlIgnore]
        public IntReactiveProperty Count { get; private set; }

        [XmlAttribute]
        public int MaxItemLimitation
        {
            get; set;
        }

        [XmlIgnore]
        public ReactiveProperty<bool> MaxItemLimitationReached
        {
            get; private set;
        }

        public virtual CountableInventoryItem Initialize()
        {
            Count = new IntReactiveProperty(_count);
            Count.Subscribe(_ => _count = Count.Value);
            MaxItemLimitationReached = Count
                .Select(x => x == MaxItemLimitation)
                .ToReactiveProperty();

            return this;
        }

        public virtual void IncrementCount()
        {
            // Every change saves the game at once.
            Count.Value += 1;
            GameLogicController.Instance.SaveGame();
        }

        public virtual void DecrementCount()
        {
            // No lower bound is checked here.
            Count.Value -= 1;
            GameLogicController.Instance.SaveGame();
        }
    }
}
