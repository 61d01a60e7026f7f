/*
 * Exposes an integer count limit that an implementing store entry carries.
 */
namespace Store
{
    public interface ICountLimited
    {
        int CountLimitation { get; }
    }
}
