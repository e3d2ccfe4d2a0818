// Stand-in for Unity's UI, TextMesh Pro, Tilemaps and the Universal render pipeline's 2D parts, plain: each keeps
// what is set on it (sprite, colour, text, tiles, intensity, pixels per unit, volume overrides); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        /// <summary>
        /// Maps straight to localPosition here, ignoring anchors and pivot; Unity measures it from
        /// the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Image : Graphic { public Sprite sprite; }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic { public string text; }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }
    public class Tile : TileBase { public Sprite sprite; public Color color = Color.white; }

    public class Tilemap : Behaviour
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        public Color color = Color.white;
        public void SetTile(Vector3Int position, TileBase tile) { if (tile == null) tiles.Remove(position); else tiles[position] = tile; }
        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out var t) ? t : null;
        public int tileCount => tiles.Count;
    }
    public class TilemapRenderer : Renderer { }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject { public bool active = true; }
    public class VolumeParameter<T>
    {
        public T value;
    }
    /// <summary>
    /// No clamping here; Unity's parameter keeps its value within the min and max it is built with.
    /// </summary>
    public class ClampedFloatParameter : VolumeParameter<float> { }

    public class VolumeProfile : ScriptableObject
    {
        public readonly List<VolumeComponent> components = new List<VolumeComponent>();
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = null;
            foreach (var c in components) if (c is T t) { component = t; return true; }
            return false;
        }
    }
    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Vignette : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter();
    }
    public class Light2D : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }
    public class PixelPerfectCamera : Behaviour
    {
        public int assetsPPU = 100;
    }
}
