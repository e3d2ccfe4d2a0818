/*
 * Serializable description of one saved level: grid tile placements, freely positioned prefab
 * placements and a music choice. Each is stored as an index into the LevelDatabase arrays.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Represents a complete level saved from the editor.
/// </summary>
[System.Serializable]
public class LevelData
{
    public List<TilePlacement> tiles = new List<TilePlacement>();
    public List<PrefabPlacement> prefabs = new List<PrefabPlacement>();
    /// <summary>
    /// LevelLoader plays music only when this index falls inside the database's music array.
    /// </summary>
    public int musicIndex = 0; // default

    [Serializable]
    public class TilePlacement
    {
        public int x;
        public int y;
        public int tileIndex;
    }

    [Serializable]
    public class PrefabPlacement
    {
        public int prefabIndex;
        public float posX;
        public float posY;
        public float rotation;
    }
}
