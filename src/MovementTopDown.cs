using UnityEngine;

/// <summary>
/// The world map player's movement state. Cutscenes, dialogs and portals clear haveControl while
/// they run and set it back when they end.
/// </summary>
public class MovementTopDown : MonoBehaviour
{
    public static bool haveControl = true;
    /// <summary>
    /// 1 when facing right, -1 when facing left.
    /// </summary>
    public static int facingDirection = 1;
}
