/*
 * When the player enters, stops /GameMusic and sets its clip to the new loop. It gives the intro
 * clip to the MusicLoop component and sets the static needRetrigger flag for MusicLoop to act on.
 */
using UnityEngine;

public class MusicSwapper : MonoBehaviour
{
    /// <summary>
    /// Shows the trigger area in blue, at the transform position with the collider's size.
    /// </summary>
    void OnDrawGizmos(){
        Gizmos.color = new Color(0.3f, 0.4f, 1f, 1f);
        BoxCollider2D a = GetComponent<BoxCollider2D>();
        Gizmos.DrawCube(transform.position, new Vector2(a.size.x, a.size.y));
    }

    public AudioClip newIntroToPlay;
    public AudioClip newLoopToPlay;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            // The clip is set and the source stopped, but nothing here calls Play. Restarting is
            // left to MusicLoop through needRetrigger.
            GameObject.Find("/GameMusic").GetComponent<AudioSource>().clip = newLoopToPlay;
            GameObject.Find("/GameMusic").GetComponent<AudioSource>().Stop();
            GameObject.Find("/GameMusic").GetComponent<MusicLoop>().musicStart = newIntroToPlay;
            MusicLoop.needRetrigger = true;
        }
    }
}
