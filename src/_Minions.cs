using UnityEngine;

/// <summary>
/// Has no behaviour; marks the minions of Tashiro's attack so that Tashiro_core can find and
/// destroy them when he is defeated.
/// </summary>
public class _Minions : MonoBehaviour
{
}
