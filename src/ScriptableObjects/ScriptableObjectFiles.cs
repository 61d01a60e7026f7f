using System.Collections.Generic;
using UnityEngine;

namespace ScriptableObjects
{
    /// <summary>
    /// Per-type singleton lookup for ScriptableObjects. Each type is keyed by its class name, so
    /// two types with the same name share one slot.
    /// </summary>
    public abstract class ScriptableObjectFiles<T> : ScriptableObject where T : ScriptableObjectFiles<T>
    {
        protected ScriptableObjectFiles() { }

        //scriptable object instances
        private static readonly Dictionary<string, T> _instances = new Dictionary<string, T>();

        //get instance
        public static T Instance
        {
            // Searches loaded objects first, then Resources by the type's name. A miss is not
            // cached, so every later access repeats both searches and returns null.
            get
            {
                //get type name
                string typeName = typeof(T).Name;

                //if null find in scene
                if (!_instances.ContainsKey(typeName))
                {
                    //find in scene
                    SetInstance(typeName, FindObjectOfType<T>());
                }

                //if null try load from asset
                if (!_instances.ContainsKey(typeName))
                {
                    //load from resources
                    SetInstance(typeName, Resources.Load<T>(typeName));
                }

                T val;
                _instances.TryGetValue(typeName, out val);
                return val;
            }
        }

        //add instance
        public static void AddInstance(T tFiles)
        {
            // Add throws if that type already has an instance, whether it came from Instance or
            // from an earlier AddInstance.
            _instances.Add(typeof(T).Name, tFiles);
        }

        //set instance
        private static void SetInstance(string typeName, T tFiles)
        {
            if (tFiles != null)
            {
                _instances[typeName] = tFiles;
            }
        }
    }
}
