using UnityEngine;

namespace Store
{
    /// <summary>
    /// One product of the shop; the hash is the number the inventory and the save file keep.
    /// </summary>
    public class StoreItemBase : ScriptableObject, ICountLimited
    {
        public int hash;
        public string productName;
        public int price;
        public int countLimitation;

        public int CountLimitation => countLimitation;
    }
}
