/*
 * Countable item with no behaviour of its own; PlayerData uses it for the default character and
 * background.
 */
namespace Player.Inventory
{
    using Store;

    public class PersistentInventoryItem : CountableInventoryItem
    {
        
        public PersistentInventoryItem()
        {
        }

        public PersistentInventoryItem(PersistentStoreItem item) : base(item)
        {
        }
    }
}
