/*
 * Groups the shop's items into one asset per kind. Each subclass reports through ItemType the item
 * type it holds. StoreManager.GetCollectionOfType matches that with Single, so exactly one listed
 * collection may report each type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
    /// <summary>
    /// The shop's items of one type.
    /// </summary>
    public abstract class StoreItemCollection : ScriptableObject
    {
        public List<StoreItemBase> storeItems = new List<StoreItemBase>();

        public abstract Type ItemType { get; }
    }

    public class CharacterStoreItemCollection : StoreItemCollection
    {
        public CharacterStoreItem defaultCharacter;

        public override Type ItemType => typeof(CharacterStoreItem);
    }

    public class BackgroundStoreItemCollection : StoreItemCollection
    {
        public BackgroundStoreItem defaultBackgroundStoreItem;

        public override Type ItemType => typeof(BackgroundStoreItem);
    }

    public class BoosterStoreItemCollection : StoreItemCollection
    {
        public override Type ItemType => typeof(BoosterStoreItem);
    }
}
