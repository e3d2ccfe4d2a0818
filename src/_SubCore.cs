using UnityEngine;

/// <summary>
/// Partner character summoned by a boss attack. An attack clears damageable on its copies when
/// they are only decoys.
/// </summary>
public class _SubCore : MonoBehaviour
{
    public bool damageable = true;
}
