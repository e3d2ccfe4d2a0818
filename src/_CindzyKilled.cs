/*
 * Plays the victory sequence after the boss dies: it freezes the player, clears the arena and
 * fades out to the world map. KilledAnimation runs as one coroutine started in Start. It first
 * resets player state and removes hazards, then plays music and the level-complete animation, and
 * finally fades the screen and loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using XInputDotNetPure;

public class _CindzyKilled : MonoBehaviour {

  public AudioSource chialage;
  public AudioSource kirbymusic;
  public AudioSource herewego;
  public GameObject TeleportPrefab;

  // Use this for initialization
  void Start() {
    StartCoroutine(KilledAnimation());
  }

  private IEnumerator DestroyAfterDelay(GameObject go){
    yield return new WaitForSeconds(0.3f);
    Destroy(go);
  }

  private IEnumerator KilledAnimation(){


    // Player health is set to 3 and death pits are removed, so nothing can kill the player during
    // the sequence.
    Config.Character.transform.Find("EfouerringCheck").gameObject.SetActive(false);
    Config.Health = 3;
    Config.levelCompleted = true;
    Destroy(GameObject.Find("/DeathPit"));
    Destroy(GameObject.Find("/DeathPit2"));
    // With CameraFollow removed and the camera unparented, the view stays fixed while the
    // character animates.
    Destroy(GameObject.Find("/Character/Main Camera").GetComponent<CameraFollow>());
    GameObject.Find("/Character/Main Camera").transform.parent = null;
    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
    Movement.haveControl = false;
    Movement.canMove = false;
    Movement.canJump = false;
    Movement.canRoll = false;
    Movement.isRolling = false;
    Movement.isJumping = false;
    Config.canPause = false;
    Config.Character.GetComponent<Animator>().SetBool("isJumping", false);
    Config.Character.GetComponent<Animator>().SetBool("isRolling", false);
    Config.Character.GetComponent<Animator>().SetBool("isRunning", false);
    Config.Character.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0f, 0f);

    // Root objects whose names start with any listed prefix get a teleport effect and are
    // destroyed 0.3 seconds later. The scan waits one physics step per root object, matched or
    // not.
    foreach (GameObject g in SceneManager.GetActiveScene().GetRootGameObjects())
    {
      if(g != null){
        if (
            g.name.StartsWith("Boss3") 
            || g.name.StartsWith("Fan") 
            || g.name.StartsWith("Icicle") 
            || g.name.StartsWith("Meteor") 
            || g.name.StartsWith("MeteorExplosion") 
            || g.name.StartsWith("Saiyen") 
            || g.name.StartsWith("SubCore") 
            || g.name.StartsWith("Torches") 
            || g.name.StartsWith("Wall") 
            || g.name.StartsWith("WatsonCindzy") 
            || g.name.StartsWith("Explosion") 
            || g.name.StartsWith("Fire") 
            || g.name.StartsWith("PushToRight") 
            || g.name.StartsWith("PushToLeft") 
            || g.name.StartsWith("Torch") 
            || g.name.StartsWith("t1") 
            || g.name.StartsWith("t2") 
            || g.name.StartsWith("ToTheLeft") 
            || g.name.StartsWith("ToTheRight")
        ){
          // Stops that object's tweens before it is destroyed.
          g.transform.DOKill();
          Instantiate(TeleportPrefab, (Vector2)g.transform.position - new Vector2(0f, 0.5f), Quaternion.identity);
          StartCoroutine(DestroyAfterDelay(g));
        }
      }
      yield return new WaitForFixedUpdate();
    }
    // Explosions spawned during the scan are removed now and again half a second later, with
    // vibration cleared each time.
    Destroy(GameObject.Find("/MeteorExplosion(Clone)"));
    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
    yield return new WaitForSeconds(0.5f);
    Destroy(GameObject.Find("/MeteorExplosion(Clone)"));
    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
    Destroy(GameObject.Find("/GameMusic"));
    yield return new WaitForSeconds(1.2f);
    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
    Config.Character.GetComponent<SpriteRenderer>().sortingOrder = 99;
    Config.Character.GetComponent<Animator>().SetBool("isRunning", false);
    Config.Character.GetComponent<Animator>().SetBool("isLevelCompleted", true);
    Config.Character.GetComponent<Rigidbody2D>().isKinematic = true;
    Config.Character.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
    Config.Character.GetComponent<BoxCollider2D>().enabled = false;
    kirbymusic.Play();
    yield return new WaitForSeconds(2.8f);
    herewego.Play();
    yield return new WaitForSeconds(.6f);
    // Alpha rises by 0.01 per physics step, so the black overlay becomes opaque after about 100
    // steps.
    float alpha = 0f;
    while (alpha < 1f)
    {
      GameObject.Find("/Globals/TransitionTo").GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, alpha);
      alpha += 0.01f;
      yield return new WaitForFixedUpdate();
    }
    yield return new WaitForSeconds(1f);
    // The world map loads one second after the fade ends.
    SceneManager.LoadScene("Scenes/Adventure/World Map");
  }
}
