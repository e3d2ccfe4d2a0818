/*
 * Picks which of two scene music sources is heard when the player enters this trigger. Retro sets
 * /GameMusic to 0.64, mutes /GameMusic2 and sets the W1 background to white. Metal does the
 * reverse and tints W1 red. Only volumes change, so neither source is started or stopped here.
 */
using UnityEngine;

public class DuoMusicSwapper : MonoBehaviour
{
    public MusicToFocus musicToFocus;
    public enum MusicToFocus
    {
        Retro,
        Metal
    }

    private void OnTriggerEnter2D(Collider2D other){
        if (other.gameObject.tag == "Player"){
            if (musicToFocus == MusicToFocus.Retro){
                // A path starting with '/' only matches from the scene root, so these objects must
                // sit at exactly these hierarchy paths.
                GameObject.Find("/GameMusic").GetComponent<AudioSource>().volume = 0.64f;
                GameObject.Find("/GameMusic2").GetComponent<AudioSource>().volume = 0;
                GameObject.Find("/Globals/StageBackground/W1").GetComponent<SpriteRenderer>().color = new Color(
                    1,
                    1,
                    1,
                    1
                );
            }
            if (musicToFocus == MusicToFocus.Metal){
                GameObject.Find("/GameMusic").GetComponent<AudioSource>().volume = 0;
                GameObject.Find("/GameMusic2").GetComponent<AudioSource>().volume = 0.64f;
                GameObject.Find("/Globals/StageBackground/W1").GetComponent<SpriteRenderer>().color = new Color(
                    1,
                    0,
                    0,
                    1
                );
            }
        }
    }

    /// <summary>
    /// Shows the trigger area in translucent orange. It uses the collider's size but the
    /// transform's position, so any collider offset is not shown.
    /// </summary>
    private void OnDrawGizmos(){
        Gizmos.color = new Color(1, 0.7f, 0, 0.6f);
        BoxCollider2D a = GetComponent<BoxCollider2D>();
        Gizmos.DrawCube(transform.position, new Vector2(a.size.x, a.size.y));
    }
}
