/*
 * Keeps a music object alive across scene loads while capping the number of GameMusic-tagged
 * objects: two when an object named GameMusic2 exists, otherwise one.
 */
using UnityEngine;

public class DoNotDestroy : MonoBehaviour
{
    private void Awake()
    {
        // Specific Vars
        if (GameObject.Find("GameMusic2") != null)
        {
            // The count includes this object, so a third copy removes itself.
            if (GameObject.FindGameObjectsWithTag("GameMusic").Length > 2)
            {
                Destroy(this.gameObject);
            }
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // All Game scenes
            if (GameObject.FindGameObjectsWithTag("GameMusic").Length > 1)
            {
                Destroy(this.gameObject);
            }
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
