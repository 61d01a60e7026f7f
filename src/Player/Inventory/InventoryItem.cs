/*
 * Abstract base for inventory entries, identified by a Hash copied from the store item; the
 * parameterless constructor lets XmlSerializer create subclasses.
 */
namespace Player.Inventory
{
    using System.Xml.Serialization;
    using Store;

    [XmlInclude(typeof(CountableInventoryItem))]
    public abstract class InventoryItem
    {
        protected InventoryItem()
        {
        }

        protected InventoryItem(StoreItemBase item)
        {
            Hash = item.hash;
        }

        /// <summary>
        /// Номер предмета
        /// </summary>
        [XmlAttribute("Hash")] public int Hash { get; set; }
    }
}
