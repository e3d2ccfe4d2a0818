using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the job tests: a fresh stand-in engine and the game's statics as they start, for each test,
/// and the scene-building helpers.</summary>
public abstract class GameTest
{
    static readonly List<(FieldInfo field, object value)> statics = typeof(Config).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToList();

    protected GameTest(string scene = "")
    {
        foreach (var (field, value) in statics) field.SetValue(null, value);
        Host.Reset(scene);
        UnityEngine.Random.InitState(1);
    }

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

    /// <summary>The player as the stages hold it: /Character/Sprite with its body, animator, renderer, collider
    /// and the EfouerringCheck child.</summary>
    protected static GameObject Player(Vector3 position = default)
    {
        var sprite = Make("Sprite", Make("Character"), "Player");
        sprite.transform.position = position;
        sprite.AddComponent<Rigidbody2D>().gravityScale = 3f;
        sprite.AddComponent<Animator>();
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<BoxCollider2D>();
        Make("EfouerringCheck", sprite);
        return sprite;
    }

    /// <summary>/Globals with the stage's Config.</summary>
    protected static Config Globals() => Make("Globals").AddComponent<Config>();

    /// <summary>Delivers a trigger contact, as the physics engine would: the message on target with other's collider.</summary>
    protected static void Touch(GameObject target, GameObject other, string message = "OnTriggerEnter2D")
        => target.SendMessage(message, other.GetComponent<Collider2D>() ?? other.AddComponent<BoxCollider2D>());

    /// <summary>Delivers a collision contact to target, with other as the body it hit.</summary>
    protected static void Hit(GameObject target, GameObject other, string message = "OnCollisionEnter2D")
        => target.SendMessage(message, new Collision2D(other.GetComponent<Collider2D>() ?? other.AddComponent<BoxCollider2D>()));
}
