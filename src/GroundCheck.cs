/*
 * Keeps the shared grounded and jump flags in Movement and AirDash in step with overlap against
 * the Ground or GroundSpecial layers.
 */
using UnityEngine;

public class GroundCheck : MonoBehaviour {
	public static bool isGrounded;
    
	void OnTriggerStay2D(Collider2D obj){
		if(obj.gameObject.layer == LayerMask.NameToLayer("Ground") || obj.gameObject.layer == LayerMask.NameToLayer("GroundSpecial")) {
			isGrounded = true;
			Movement.alreadyJumpedOnce = false;
			Movement.canJump = true;
			AirDash.available = false;
		}	
	}
	void OnTriggerExit2D(Collider2D obj){
		// While rolling, leaving the ground keeps isGrounded and canJump unchanged.
		if (Movement.isRolling == false) {
			if (obj.gameObject.layer == LayerMask.NameToLayer("Ground") || obj.gameObject.layer == LayerMask.NameToLayer("GroundSpecial")) {
				isGrounded = false;
				Movement.canJump = false;
			}       
		}         
	}
}
