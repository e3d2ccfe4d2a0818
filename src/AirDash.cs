using UnityEngine;

/// <summary>
/// Air dash state. GroundCheck clears available every physics step the player stands on ground.
/// </summary>
public class AirDash : MonoBehaviour
{
    public static bool available = false;
}
