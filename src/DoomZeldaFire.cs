/*
 * A projectile that turns to face the player's character when it spawns and is then pushed along
 * that heading by a force on every physics step. For its first 30 steps it also rumbles the first
 * XInput gamepad lightly. It ends when it touches a collider on the "Ground" layer or when two
 * seconds have passed, and both paths zero the rumble before destroying the object. The two
 * coroutines started in Start share only the prout flag, which ends the push loop.
 */
using System.Collections;
using UnityEngine;

public class DoomZeldaFire : MonoBehaviour
{

    /// <summary>
    /// Static, so every projectile shares one value, and a change also affects shots already in
    /// flight.
    /// </summary>
    public static float laserSpeed = 20;
    public AudioSource audioDoom;

    public bool prout = false;

    void Start()
    {
        StartCoroutine(Shoot());
        StartCoroutine(WaitBeforeDestroy());
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            prout = true;

            // XInput keeps the last vibration level that was set, so the rumble has to be zeroed
            // before the object and its loop are gone.
            XInputDotNetPure.GamePad.SetVibration(
                        XInputDotNetPure.PlayerIndex.One, 0f, 0f);

            Destroy(gameObject);
        }
    }

    IEnumerator WaitBeforeDestroy()
    {
        yield return new WaitForSeconds(2f);

        XInputDotNetPure.GamePad.SetVibration(
                    XInputDotNetPure.PlayerIndex.One, 0f, 0f);

        if (gameObject != null)
        {
            prout = true;

            XInputDotNetPure.GamePad.SetVibration(
                        XInputDotNetPure.PlayerIndex.One, 0f, 0f);

            Destroy(gameObject);
        }
    }

    IEnumerator Shoot()
    {
        transform.localPosition = transform.localPosition;

        Vector3 characterPos = Config.Character.transform.position;
        Vector3 currentPos = transform.position;
        // The aim is taken only here; the loop below keeps pushing along whatever transform.right
        // holds.
        transform.right = characterPos - currentPos;

        int timeParcoured = 0;
        yield return new WaitForSeconds(0.01f);

        while (!prout)
        {
            if (prout)
            {
                XInputDotNetPure.GamePad.SetVibration(
                            XInputDotNetPure.PlayerIndex.One, 0f, 0f);
                break;
            }

            if (timeParcoured < 30)
            {
                XInputDotNetPure.GamePad.SetVibration(
                            XInputDotNetPure.PlayerIndex.One, .1f, .1f);
            }
            else
            {
                XInputDotNetPure.GamePad.SetVibration(
                            XInputDotNetPure.PlayerIndex.One, 0f, 0f);
            }

            // ForceMode2D.Force added on every step keeps accelerating the body, so its speed
            // keeps growing through the flight instead of holding at laserSpeed.
            GetComponent<Rigidbody2D>().AddForce(
                (Vector3.Normalize(transform.right) * laserSpeed),
                ForceMode2D.Force
            );

            timeParcoured++;

            if (timeParcoured >= 30)
            {
                XInputDotNetPure.GamePad.SetVibration(
                            XInputDotNetPure.PlayerIndex.One, 0f, 0f);
            }

            yield return new WaitForFixedUpdate();
        }
    }
}
