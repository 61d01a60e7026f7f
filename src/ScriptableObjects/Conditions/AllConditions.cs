/*
 * Asset holding the game's list of conditions, reached through the shared Instance lookup.
 */
using UnityEngine;



namespace ScriptableObjects.Conditions
{
    public class AllConditions : ScriptableObjectFiles<AllConditions>
    {

        public Condition[] conditions;
    }
}
