using UnityEngine;

/// <summary>
/// Tashiro's victory sequence: the generic _Killed one, under its own name so Tashiro_core finds
/// it on the KilledBoss object.
/// </summary>
public class _TashiroKilled : _Killed
{
}
