/*
 * When the player enters this trigger while rolling, removes all Rigidbody2D constraints from each
 * child of source that has one, so those pieces can fall and move freely.
 */
using UnityEngine;

public class Jenga : MonoBehaviour
{
    public GameObject source;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            if (Movement.isRolling == true)
            {
                // Only direct children are visited. Deeper descendants keep their constraints.
                for (int i = 0; i < source.transform.childCount; ++i)
                {
                    GameObject selected = source.transform.GetChild(i).gameObject;
                    
                    if (selected.GetComponent<Rigidbody2D>())
                    {
                        selected.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    }
                }
            }
        }
    }
}
