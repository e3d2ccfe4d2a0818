/*
 * Asset that holds the lookup tables LevelData indices point into. An entry's array position is
 * its saved index, so reordering entries changes what existing saved levels load.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Central database for palette preview sprites, tiles, and prefabs.
/// </summary>
[CreateAssetMenu(fileName = "LevelDatabase", menuName = "Level Editor/Level Database")]
public class LevelDatabase : ScriptableObject
{
    [System.Serializable]
    public class TileEntry
    {
        public Sprite previewSprite;
        public TileBase tile;
    }

    [System.Serializable]
    public class PrefabEntry
    {
        public Sprite previewSprite;
        public GameObject prefab;
    }

    public TileEntry[] tiles;
    public PrefabEntry[] prefabs;
    /// <summary>
    /// Indexed by LevelData.musicIndex.
    /// </summary>
    public AudioClip[] music;
}
