using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the job tests: a fresh stand-in engine for each test, and the scene-building helpers.</summary>
public abstract class GameTest
{
    protected GameTest() { Host.Reset(); }

    /// <summary>A scene object, under a parent if one is given.</summary>
    protected static GameObject Make(string name, GameObject parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    protected static GameObject Make(string name, Vector3 position, GameObject parent = null)
    {
        var go = Make(name, parent);
        go.transform.position = position;
        return go;
    }

    /// <summary>Delivers a trigger contact, as the physics engine would: OnTriggerEnter2D on target with other's collider.</summary>
    protected static void Touch(GameObject target, GameObject other, string message = "OnTriggerEnter2D")
        => target.SendMessage(message, other.GetComponent<Collider2D>() ?? other.AddComponent<BoxCollider2D>());
}
