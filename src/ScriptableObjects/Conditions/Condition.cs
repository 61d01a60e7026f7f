/*
 * Asset describing one condition by a text description and a numeric index.
 */
using UnityEngine;

namespace ScriptableObjects.Conditions
{
    public class Condition : ScriptableObject
    {
        public string description;
        public int index;
    }
}
