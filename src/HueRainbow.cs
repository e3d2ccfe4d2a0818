/*
 * Cycles an object's colour in one of two modes. In the first, a tween drives a shader material's
 * hue property. In the second, a SpriteRenderer's or Tilemap's colour eases toward each myColors
 * entry in turn. Start picks the mode from isShaderMaterial and isGameObject and caches the
 * matching component. Update runs the easing only when no shader material is used.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;

public class HueRainbow : MonoBehaviour {

    [SerializeField] Color[] myColors;
    [SerializeField] [Range(0, 50)] float lerpTime = 1f;
    string huePropertyName = "_Hue";
    public bool isShaderMaterial;
    int colorIndex = 0;
    int len;
    float t = 0f;
    public bool isGameObject;

    public Material hueMaterial;
    private Tilemap TileMapSR;
    private SpriteRenderer GameObjectSR;
    void Start() {
        if(isShaderMaterial) {
            AnimateHueShift();
        }
        else {
            if(isGameObject) {
                GameObjectSR = GetComponent<SpriteRenderer>();
            } 
            else {
                TileMapSR = GetComponent<Tilemap>();
            }
            len = myColors.Length;
        }
    }

    void AnimateHueShift() {
        int dist = 359;
        // Tweens the hue property toward 359 over lerpTime seconds and restarts forever; SetLink
        // ties the tween's lifetime to this GameObject.
        hueMaterial.DOFloat(dist, huePropertyName, lerpTime).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear).SetLink(gameObject);
    }

    void Update() {
        if (!isShaderMaterial) {
            if(isGameObject) {
                GameObjectSR.GetComponent<SpriteRenderer>().color = Color.Lerp (GameObjectSR.GetComponent<SpriteRenderer>().color, myColors[colorIndex], lerpTime * Time.deltaTime);
            }
            else {
                TileMapSR.color = Color.Lerp (TileMapSR.color, myColors[colorIndex], lerpTime * Time.deltaTime);
            }
            // t eases toward 1 at the colour's rate; with lerpTime 1 it passes 0.9 after about 2.3
            // seconds (ln 10), which is how long each target is held before the index advances and
            // wraps to 0.
            t = Mathf.Lerp(t, 1f, lerpTime * Time.deltaTime);
            if (t > .9f) {
                t = 0f;
                colorIndex++;
                colorIndex = (colorIndex >= len) ? 0 : colorIndex;
            }
        }
    }
}
