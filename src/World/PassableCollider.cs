/*
 * Lets a player drop through a platform: holding the vertical axis below zero while a
 * Player-tagged object touches it turns the collider into a trigger until a Player-tagged object
 * leaves it.
 */
using UnityEngine;

namespace Assets.Scripts.World
{
	public class PassableCollider : MonoBehaviour {
	
		public void OnCollisionStay2D( Collision2D coll ) {
			if ( Input.GetAxis( "Vertical" ) < 0 && coll.gameObject.CompareTag( "Player" ) ) {
				collider2D.isTrigger = true;
			}
		}
		public void OnTriggerExit2D( Collider2D coll ) {
			if ( coll.gameObject.CompareTag( "Player" ) ) {
				collider2D.isTrigger = false;
			}
		}

	}
}
