// Stand-in for Unity's UI, TextMesh Pro, Tilemaps and the Universal render pipeline's 2D parts, plain: each keeps
// what is set on it (sprite, colour, text, tiles, intensity, pixels per unit, volume overrides); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta, anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
    }
    public class Canvas : Behaviour { public int sortingOrder; }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
    public class Text : Graphic { public string text; }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text;
        public int maxVisibleCharacters = 99999;
        public float fontSize = 36f;
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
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
        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);
        public void ClearAllTiles() => tiles.Clear();
        public int tileCount => tiles.Count;
    }
    public class TilemapRenderer : Renderer { }
    public class TilemapCollider2D : Collider2D { }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject { public bool active = true; }
    public class VolumeParameter<T>
    {
        public T value;
        public bool overrideState;
        public void Override(T v) { value = v; overrideState = true; }
    }
    public class ClampedFloatParameter : VolumeParameter<float> { }
    public class ColorParameter : VolumeParameter<Color> { }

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
        public VolumeProfile profile, sharedProfile;
        public float weight = 1f;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Vignette : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter();
        public ClampedFloatParameter smoothness = new ClampedFloatParameter();
        public ColorParameter color = new ColorParameter();
    }
    public class Light2D : Behaviour
    {
        public float intensity = 1f, pointLightOuterRadius = 1f, pointLightInnerRadius, falloffIntensity = 0.5f;
        public Color color = Color.white;
    }
    public class PixelPerfectCamera : Behaviour
    {
        public int assetsPPU = 100, refResolutionX = 320, refResolutionY = 180;
    }
}
