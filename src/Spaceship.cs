using UnityEngine;

/// <summary>
/// Spaceship ride state. The world map clears onSpaceship when it loads.
/// </summary>
public class Spaceship : MonoBehaviour
{
    public static bool onSpaceship = false;
}
