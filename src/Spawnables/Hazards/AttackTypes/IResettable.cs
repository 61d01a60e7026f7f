/*
 * Declares one parameterless Reset method for attack types to implement.
 */
namespace Spawnables.Hazards.AttackTypes
{
    public interface IResettable
    {
        void Reset();
    }
}
