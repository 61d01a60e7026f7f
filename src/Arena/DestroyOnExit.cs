/*
 * Destroys any object whose 2D collider leaves this trigger, unless it carries the player tag.
 */
using Assets.Scripts.GameManager;
using UnityEngine;

namespace Arena
{
	public class DestroyOnExit : MonoBehaviour 
	{
		void OnTriggerExit2D(Collider2D other)
		{
            if(!other.CompareTag(PlayerController.Tag))
                Destroy(other.gameObject);
		}

		
	}
}
