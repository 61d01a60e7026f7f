using System.Linq;
using GameManager;

namespace Store
{
    /// <summary>
    /// Holds the shop's collections of characters, backgrounds and boosters.
    /// </summary>
    public class StoreManager : Singleton<StoreManager>
    {
        public StoreItemCollection[] collections = new StoreItemCollection[0];

        public StoreItemCollection GetCollectionOfType<T>() where T : StoreItemBase
        {
            return collections.Single(collection => collection.ItemType == typeof(T));
        }
    }
}
