/*
 * Makes a UI image flicker. A coroutine started in Start picks one of seven random states every
 * 0.08 seconds. Each state sets the image's rotation (flipped around z, y or both) and a faint
 * white tint. Rotation and colour are both replaced on every pick, so nothing carries over from
 * the previous state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class Glitch : MonoBehaviour {
    private RectTransform rectTransform;
    private Image image;
    public int random = 0;
	void Start () {
        rectTransform = GetComponent<RectTransform>();
        image = GetComponent<Image>();
	    StartCoroutine(UpdateRotation());
	}
    IEnumerator UpdateRotation() {
        while(true) {
            // The integer overload of Random.Range excludes the upper bound, so random runs from 0
            // to 6 and every value hits a case; widening the range would add picks that leave the
            // previous state in place.
            random = Random.Range(0, 7);
            switch(random) {
                case 0:
                    rectTransform.rotation = Quaternion.Euler(0, 0, 0);
                    image.color = new Color(1, 1, 1, 0.05f);
                break;
                case 1:
                    rectTransform.rotation = Quaternion.Euler(0, 0, 180);
                    image.color = new Color(1, 1, 1, 0.02f);
                break;
                case 2:
                    rectTransform.rotation = Quaternion.Euler(0, 180, 0);
                    image.color = new Color(1, 1, 1, 0.1f);
                break;
                case 3:
                    rectTransform.rotation = Quaternion.Euler(0, 180, 180);
                    image.color = new Color(1, 1, 1, 0.02f);
                break;
                case 4:
                    rectTransform.rotation = Quaternion.Euler(0, 0, 0);
                    image.color = new Color(1, 1, 1, 0.01f);
                break;
                case 5:
                    rectTransform.rotation = Quaternion.Euler(0, 0, 180);
                    image.color = new Color(1, 1, 1, 0.02f);
                break;
                case 6:
                    rectTransform.rotation = Quaternion.Euler(0, 0, 180);
                    // Alpha 0 hides the image completely for this tick.
                    image.color = new Color(1, 1, 1, 0.0f);
                break;
            }
            yield return new WaitForSeconds(0.08f);
        }
    }
}
