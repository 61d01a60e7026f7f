/*
 * Base for scene singletons. Instance searches the scene for an object of type T on first use,
 * caches it, and logs an error when none exists.
 */
using UnityEngine;

namespace GameManager
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	
	    protected static T instance;
	    public static T Instance {
		    get {
			    if (!instance) {
				    instance = FindObjectOfType (typeof(T)) as T;
				    if (instance == null) {
					    Debug.LogError ("Could not find instance of " + typeof(T));
				    }
			    }
			    return instance;
		    }
	    }
    }
}
