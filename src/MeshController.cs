/*
 * Drives a tilted, endlessly spinning background mesh that zooms in, swaps which child layer is
 * shown, and shrinks away, repeating every 28 s. The static currentLayer keeps the shown layer
 * across scene loads, and Awake shows that layer.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MeshController : MonoBehaviour
{
    public GameObject[] Layers;
    public static int currentLayer;

    void Awake()
    {
        for (int a = 0; a < Layers.Length; a++)
        {
            Layers[a].SetActive(a == currentLayer);
        }
    }
    void Start()
    {
        GetComponent<RectTransform>().DOLocalRotate(new Vector3(45, 0, 360), 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        StartCoroutine(BackgroundSwapper());
    }
    IEnumerator BackgroundSwapper()
    {
        while (true)
        {
            yield return new WaitForSeconds(18f);
            GetComponent<RectTransform>().DOScale(new Vector3(1, 1, 1), 1).SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(2f);
            GetComponent<RectTransform>().DOScale(new Vector3(64, 64, 64), 5).SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(5f);
            currentLayer++;
            // Wrapping goes to 1, not 0, so layer 0 is never returned to; with 4 layers the order
            // is 0, 1, 2, 3, 1.
            if (currentLayer >= Layers.Length)
            {
                currentLayer = 1;
            }
            for (int a = 0; a < Layers.Length; a++)
            {
                Layers[a].SetActive(a == currentLayer);
            }
            GetComponent<RectTransform>().DOScale(new Vector3(1, 1, 1), 1).SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(2f);
            // Each round ends at scale zero, so the next 18 s wait runs with the mesh shrunk away.
            GetComponent<RectTransform>().DOScale(new Vector3(0, 0, 0), 1).SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(1f);
        }
    }
}
