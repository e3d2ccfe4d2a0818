/*
 * Shows a block that is solid and shows its on sprite only while Config.SwitchState is true. Each
 * change of that state triggers one spin, a sprite swap and a collider toggle, detected by
 * comparing the displayed sprite.
 */
using DG.Tweening;
using UnityEngine;

public class SwitchBlockRed : MonoBehaviour
{
    public Sprite switchBlock_state_on, switchBlock_state_off;

    void Start() {
        // Starts solid; if the scene's sprite does not match the current state, the first fixed
        // step corrects both sprite and collider.
        GetComponent<BoxCollider2D>().enabled = true;
    }
    
    void FixedUpdate() {
        if(Config.SwitchState == true) {
            if(GetComponent<SpriteRenderer>().sprite != switchBlock_state_on) {
                AnimateSwitch();
                GetComponent<SpriteRenderer>().sprite = switchBlock_state_on;
                GetComponent<BoxCollider2D>().enabled = true;
            }
        }
        else {
            if(GetComponent<SpriteRenderer>().sprite != switchBlock_state_off) {
                AnimateSwitch();
                GetComponent<SpriteRenderer>().sprite = switchBlock_state_off;
                GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }
    void AnimateSwitch() {
        // Spins a full turn in 0.3 s; FastBeyond360 makes the 360 degree target rotate a whole
        // circle rather than count as no rotation.
        transform.DORotate(new Vector3(0, 0, 360), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
    }
     
    void OnDrawGizmos() {
        GetComponent<BoxCollider2D>().size = new Vector2(GetComponent<SpriteRenderer>().bounds.size.x, GetComponent<SpriteRenderer>().bounds.size.y);
        if(Config.SwitchState == true) GetComponent<SpriteRenderer>().sprite = switchBlock_state_on;
        else GetComponent<SpriteRenderer>().sprite = switchBlock_state_off;
    }
 
}
