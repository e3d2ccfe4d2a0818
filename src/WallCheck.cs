/*
 * Sets the Animator's "idle" flag while this trigger overlaps a collider on the Ground layer, and
 * clears it when such a collider leaves.
 */
using UnityEngine;

public class WallCheck : MonoBehaviour
{
    public Rigidbody2D rb;
    public Animator animator;

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            animator.SetBool("idle", true);
        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            animator.SetBool("idle", false);
        }
    }
}
