using UnityEngine;

/// <summary>
/// Has no behaviour; marks the houses of Watson's attack so that Watson_core can find and
/// destroy them when he is defeated.
/// </summary>
public class ExplodingHouse : MonoBehaviour
{
}
