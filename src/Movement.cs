using UnityEngine;

/// <summary>
/// The side-view player's movement state, shared through static flags. The scripts that lock the
/// player (doors, boss intros, victory sequences) clear them and GroundCheck resets the jump ones.
/// </summary>
public class Movement : MonoBehaviour
{
    public static bool haveControl = true;
    public static bool canMove = true;
    public static bool canJump = false;
    public static bool canRoll = true;
    public static bool isRolling = false;
    public static bool isJumping = false;
    public static bool alreadyJumpedOnce = false;
    /// <summary>
    /// 1 when facing right, -1 when facing left.
    /// </summary>
    public static int facingDirection = 1;
}
