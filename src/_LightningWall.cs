/*
 * Has no behaviour: Start is empty and nothing here starts Run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

public class _LightningWall : MonoBehaviour
{
    void Start()
    {

    }

    IEnumerator Run()
    {
        yield return null;
    }
}
