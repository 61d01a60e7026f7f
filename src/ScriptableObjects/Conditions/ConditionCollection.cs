/*
 * Asset grouping the conditions that unlock something; the list starts as an empty array rather
 * than null.
 */
using UnityEngine;

namespace ScriptableObjects.Conditions
{
    public class ConditionCollection : ScriptableObject
    {
        public string description;
        public Condition[] unlockConditions = new Condition[0];
    }
}
