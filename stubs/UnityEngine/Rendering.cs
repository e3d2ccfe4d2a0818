// Stand-in for Unity's rendering, plain: renderers, sprites, materials, lights, cameras and particles keep what is
// set on them; nothing is drawn. Renderer.isVisible is set by the host (there is no camera culling).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { name = source?.name; if (source != null) { foreach (var kv in source.floats) floats[kv.Key] = kv.Value; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; } }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var v) ? v : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial;
        /// <summary>Set by the host: whether a camera sees it.</summary>
        public bool isVisible;
        internal Material ownMaterial;
        /// <summary>This renderer's own copy of its material, made on first use, as in Unity.</summary>
        public Material material { get => ownMaterial ??= sharedMaterial = new Material(sharedMaterial); set => ownMaterial = sharedMaterial = value; }
        /// <summary>
        /// Size and centre come from SpriteRenderer.size (one unit for other renderers) at the
        /// transform's position, scaled by lossyScale; Unity measures the drawn sprite.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(this is SpriteRenderer s ? (Vector3)s.size : Vector3.one, transform.lossyScale));
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public Vector2 size = Vector2.one;
    }

    public class Camera : Behaviour { }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Both arguments are ignored; it only clears isPlaying.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { isPlaying = false; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Clear() { }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        /// <summary>The last state played by name.</summary>
        public string playedState;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Play(string stateName) { playedState = stateName; }
        /// <summary>
        /// The layer and normalizedTime are ignored here.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime = 0f) { playedState = stateName; }
    }
}
