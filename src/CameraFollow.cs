using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On /Character/Main Camera: keeps the camera on Config.Character at offset, and shakes it once
/// for each ShakeCamera request. The victory sequences destroy this component to stop the follow.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Camera position relative to the player. The world map puts both back to (0, 0, -2).
    /// </summary>
    public static Vector3 offset = new Vector3(0, 0, -2);
    public static Vector3 newOffset = new Vector3(0, 0, -2);

    /// <summary>
    /// Shake request: read and cleared on the next LateUpdate. A new request restarts the shake.
    /// </summary>
    public static bool ShakeCamera = false;
    /// <summary>
    /// Strength of the next shake: the camera moves up to ShakeForce * 0.1 units each way.
    /// </summary>
    public static float ShakeForce = 1;

    private float shakeDuration = 0.5f;
    private float shakeTimeLeft = 0f;
    private float shakeStrength = 0f;

    void LateUpdate()
    {
        if (ShakeCamera)
        {
            ShakeCamera = false;
            shakeStrength = ShakeForce * 0.1f;
            shakeTimeLeft = shakeDuration;
        }

        if (Config.Character == null) return;

        Vector3 shake = Vector3.zero;
        if (shakeTimeLeft > 0)
        {
            // The shake fades out as its time runs down, and ends back on the player.
            float strength = shakeStrength * (shakeTimeLeft / shakeDuration);
            shake = new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
            shakeTimeLeft -= Time.deltaTime;
        }

        transform.position = Config.Character.transform.position + offset + shake;
    }
}
