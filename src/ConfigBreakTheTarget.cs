using UnityEngine;

/// <summary>
/// Break the Target mode state. fnc_RetryCoroutine is true while a retry runs; the world map
/// clears it when it loads.
/// </summary>
public class ConfigBreakTheTarget : MonoBehaviour
{
    public static bool fnc_RetryCoroutine = false;
}
