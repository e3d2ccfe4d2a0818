/*
 * Shows a block that is solid only while Config.SwitchState is false. Each fixed step it compares
 * the displayed sprite with the one for the current state. On a mismatch it spins the block, swaps
 * the sprite and sets the collider.
 */
using DG.Tweening;
using UnityEngine;

public class SwitchBlockPurple : MonoBehaviour
{
    public Sprite switchBlock_state_on, switchBlock_state_off;

    void Start() {
        GetComponent<BoxCollider2D>().enabled = false;
    }
    
    void FixedUpdate() {
        // The displayed sprite serves as the remembered state, so the spin and collider change
        // happen once per toggle, not every step.
        if(Config.SwitchState == true) {
            if(GetComponent<SpriteRenderer>().sprite != switchBlock_state_off) {
                AnimateSwitch();
                GetComponent<SpriteRenderer>().sprite = switchBlock_state_off;
                GetComponent<BoxCollider2D>().enabled = false;
            }
        }
        else {
            if(GetComponent<SpriteRenderer>().sprite != switchBlock_state_on) {
                AnimateSwitch();
                GetComponent<SpriteRenderer>().sprite = switchBlock_state_on;
                GetComponent<BoxCollider2D>().enabled = true;
            }
        }
    }
    void AnimateSwitch() {
        transform.DORotate(new Vector3(0, 0, 360), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
    }
     
    /// <summary>
    /// Runs during gizmo drawing: it keeps the collider sized to the sprite bounds and previews the
    /// sprite for the current switch state in the scene view.
    /// </summary>
    void OnDrawGizmos() {
        GetComponent<BoxCollider2D>().size = new Vector2(GetComponent<SpriteRenderer>().bounds.size.x, GetComponent<SpriteRenderer>().bounds.size.y);
        if(Config.SwitchState == true) GetComponent<SpriteRenderer>().sprite = switchBlock_state_off;
        else GetComponent<SpriteRenderer>().sprite = switchBlock_state_on;
    }
 
}
