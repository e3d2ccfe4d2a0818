using UnityEngine;

/// <summary>
/// Has no behaviour; marks Tashiro's projectiles so that Tashiro_core can find and destroy them
/// when he is defeated.
/// </summary>
public class _Projectile : MonoBehaviour
{
}
