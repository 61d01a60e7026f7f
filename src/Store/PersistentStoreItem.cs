namespace Store
{
    /// <summary>
    /// An item that stays owned once bought.
    /// </summary>
    public class PersistentStoreItem : StoreItemBase
    {
    }
}
