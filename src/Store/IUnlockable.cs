/*
 * Exposes the array of condition collections tied to unlocking a store entry.
 */
using ScriptableObjects.Conditions;

namespace Store
{
    public interface IUnlockable
    {
        ConditionCollection[] UnlockConditions { get; }
    }
}
