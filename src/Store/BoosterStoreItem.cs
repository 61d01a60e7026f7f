using Spawnables.Boosters;

namespace Store
{
    public class BoosterStoreItem : StoreItemBase
    {
        /// <summary>
        /// The prefab that the arena instantiates when the booster is spent.
        /// </summary>
        public Booster booster;
    }
}
