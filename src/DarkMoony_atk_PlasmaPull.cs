/*
 * Runs a boss attack in which the boss leaps up, conjures a plasma ball above the arena and lowers
 * it. For eight seconds the ball grows while pulling the player sideways toward it, with the
 * camera shaking and the first gamepad vibrating. Run sequences the stages with DOTween tweens and
 * fixed waits. PlasmaPullEffect applies the pull each physics step and reads the ball's growing
 * scale to widen its reach, and Walk animates the closing walk to one side. The attack ends by
 * clearing the shared DarkMoony_core.isAttacking flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using XInputDotNetPure;

public class DarkMoony_atk_PlasmaPull : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject plasma;
    public AudioSource sfx;
    public AudioSource jump_sfx;
    public Sprite[] WalkAnim;

    public AudioClip sfx_bzz;
    public AudioClip sfx_brreshshshhhhh;

    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        GetComponent<SpriteRenderer>().sprite = anim[0];
        yield return new WaitForSeconds(.2f);
        jump_sfx.Play();
        GetComponent<SpriteRenderer>().sprite = anim[1];
        this.transform.DOMove(new Vector3(0f, 13.5f, 0f), 0.30f).SetEase(Ease.OutExpo);
        GetComponent<SpriteRenderer>().sprite = anim[2];
        sfx.clip = sfx_bzz;
        sfx.Play();
        // The Ball child grows to full size over 0.5 s; this and later steps find it by the name
        // Ball, so the prefab must keep a child with that name.
        GameObject plasmaBall = Instantiate(plasma, new Vector3(0f, 15f, 0f), Quaternion.identity);
        plasmaBall.transform.Find("Ball").transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(1.2f);
        plasmaBall.transform.DOMoveY(7f, 0.5f).SetEase(Ease.InSine);
        yield return new WaitForSeconds(.5f);
        sfx.clip = sfx_brreshshshhhhh;
        sfx.Play();


        // The shake lasts the same 8 s as the pull, with fadeOut off so it keeps full strength; on
        // completion the camera child's local position is reset to zero to remove any leftover
        // offset.
        if (GameObject.Find("/Character/Main Camera/Component") != null)
        {
            GameObject.Find("/Character/Main Camera/Component").transform
            .DOShakePosition(8f, strength: new Vector3(0.2f, 0.2f, 0f), vibrato: 20, randomness: 90f, snapping: false, fadeOut: false, randomnessMode: ShakeRandomnessMode.Full)
            .OnComplete(() =>
            {
                GameObject.Find("/Character/Main Camera/Component").transform.localPosition = new Vector2(0f, 0f);
            });
        }
        // Arguments: 8 s duration, base radius 8, pull force between 42 and 120.
        StartCoroutine(PlasmaPullEffect(plasmaBall.transform, 8f, 8f, 42f, 120f));
        GamePad.SetVibration(PlayerIndex.One, .5f, .5f);
        plasmaBall.transform.Find("Ball").transform.DOScale(new Vector3(9f, 9f, 1f), 8f).SetEase(Ease.Linear);
        

        yield return new WaitForSeconds(8f);
        // The ball shrinks to nothing over 1 s, and vibration is set to zero here and again a
        // second later; PlasmaPullEffect sets it on every physics step until its own timer ends,
        // which can fall after the first reset.
        plasmaBall.transform.Find("Ball").transform.DOScale(new Vector3(0f, 0f, 0f), 1f).SetEase(Ease.Linear);
        GamePad.SetVibration(PlayerIndex.One, 0, 0);
        yield return new WaitForSeconds(1f);
        GamePad.SetVibration(PlayerIndex.One, 0, 0);
        Destroy(plasmaBall);


        this.transform.DOMove(new Vector3(0f, 7.75f, 0f), 0.40f).SetEase(Ease.InQuad);
        GetComponent<SpriteRenderer>().sprite = anim[1];
        yield return new WaitForSeconds(.5f);
        StartCoroutine("Walk");
        // Picks x = 9 or -9 with equal chance and flips the sprite only when heading left.
        float randomSign = Random.Range(0, 2) == 0 ? 9f : -9f;
        if (randomSign > 0f)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        this.transform.DOMove(new Vector3(randomSign, 7.75f, 0f), 0.70f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1f);

        DarkMoony_core.isAttacking = false;
        yield return null;
    }

    IEnumerator Walk()
    {
        while(DarkMoony_core.isAttacking)
        {
            GetComponent<SpriteRenderer>().sprite = WalkAnim[0];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[1];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[2];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[3];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[4];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[5];
            yield return new WaitForSeconds(.1f);
        }
    }

    /// <summary>
    /// On each physics step until duration has passed, pushes the player's Rigidbody2D horizontally
    /// toward the ball's x when the player is within reach. Reach is basePullRadius times the
    /// Ball's x scale, so it grows from 8 toward 72 as the ball scales from 1 to 9. Force rises
    /// linearly from minPull at the edge to maxPull at the center: at scale 1 and 2 units away,
    /// influence is 1 - 2/8 = 0.75 and force is 42 + 0.75 × 78 = 100.5.
    /// </summary>
    IEnumerator PlasmaPullEffect(Transform plasmaCenter, float duration, float basePullRadius, float minPull, float maxPull)
    {
        float timer = 0f;
        GameObject player = Config.Character;
        // If the player, its Rigidbody2D or the Ball is missing, the pull is skipped but the timer
        // still advances, so the effect still ends after duration.
        var rb = player != null ? player.GetComponent<Rigidbody2D>() : null;
        Transform ball = plasmaCenter.Find("Ball");

        while (timer < duration)
        {
            if (player != null && rb != null && ball != null)
            {
            GamePad.SetVibration(PlayerIndex.One, .5f, .5f);
            float currentRadius = basePullRadius * ball.localScale.x;
            float distance = Mathf.Abs(plasmaCenter.position.x - player.transform.position.x);
            if (distance < currentRadius)
            {
                float influence = 1f - (distance / currentRadius); // Closer = stronger
                float forceStrength = Mathf.Lerp(minPull, maxPull, influence);
                
                // pull direction
                float direction = Mathf.Sign(plasmaCenter.position.x - player.transform.position.x);
                rb.AddForce(new Vector2(direction * forceStrength, 0f));

            }
            }

            // Adding fixedDeltaTime after each WaitForFixedUpdate counts physics steps, so
            // duration is measured in simulated physics time.
            timer += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
    
}
