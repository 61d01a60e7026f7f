/*
 * Serialized within PlayerData; owns one InventoryItemList, which starts empty.
 */
namespace Player.Inventory
{
    public class PlayerInventory
    {
        public PlayerInventory()
        {
            InventoryItemList = new InventoryItemList();
        }

        public InventoryItemList InventoryItemList { get; set; }
    }

}
