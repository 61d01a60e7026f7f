/*
 * Converts values of any type to strings and back through generic methods.
 */
namespace Serialization
{
    public interface ISerializer
    {
        string Serialize<T>(T objectToSerialize);
        T Deserialize<T>(string stringToDeserialize);
    }
}
