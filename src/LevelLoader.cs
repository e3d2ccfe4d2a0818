/*
 * Rebuilds a level from LevelSession.current at scene start. Each saved index is resolved through
 * the LevelDatabase: tiles are painted into the tilemap, the music is switched, the player spawn
 * is recorded and prefabs are instantiated. Spawned prefabs are tracked so ResetPrefabs can
 * destroy and recreate them without touching the tiles. With no session or no database, Start
 * returns early and the scene stays as authored. Update returns to the editor scene on Escape or
 * joystick button 7, but only while Config.LevelId equals -1234.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.SceneManagement;

/// <summary>
/// Spawns level data based on selected LevelData for gameplay (tested in build mode).
/// </summary>
public class LevelLoader : MonoBehaviour
{
    public string editorSceneName = "BuildModeTest"; // name of your editor scene
    public Tilemap tilemap;
    public LevelDatabase database;
    public AudioSource musicSource;

    private Config configComponent;
    /// <summary>
    /// Holds only the instances created by SpawnPrefabs; ResetPrefabs relies on it to know what to
    /// destroy.
    /// </summary>
    private List<GameObject> spawnedPrefabs = new List<GameObject>();

    void Start()
    {
        // Set before the early return, so pausing is disabled even when no session level is
        // loaded.
        Config.canPause = false;
        configComponent = FindFirstObjectByType<Config>();

        // Try to load from session first
        if (LevelSession.current == null || database == null)
        {
            // No session or ScriptableObject - maybe it's a regular playable level
            // Exit without overriding anything
            return;
        }

        // Apply tiles
        foreach (var t in LevelSession.current.tiles)
        {
            // An entry with an out-of-range index or a null tile is skipped silently rather than
            // throwing.
            if (t.tileIndex >= 0 && t.tileIndex < database.tiles.Length && database.tiles[t.tileIndex].tile != null)
                tilemap.SetTile(new Vector3Int(t.x, t.y, 0), database.tiles[t.tileIndex].tile);
        }

        // Apply Music if it exists
        if (database.music != null && database.music.Length > 0)
        {
            int musicIndex = LevelSession.current.musicIndex;
            if (musicIndex >= 0 && musicIndex < database.music.Length)
            {
                GameObject gameMusicObj = GameObject.FindWithTag("GameMusic");
                // An object tagged GameMusic takes precedence over the assigned musicSource field.
                AudioSource targetSource = (gameMusicObj != null) ? gameMusicObj.GetComponent<AudioSource>() : musicSource;

                if (targetSource != null)
                {
                    // Check if clip is already correct
                    if (targetSource.clip != database.music[musicIndex] || !targetSource.isPlaying)
                    {
                        MusicLoop.needRetrigger = false;
                        targetSource.clip = database.music[musicIndex];
                        targetSource.loop = true;
                        targetSource.Play();
                    }
                }
            }
        }

        // Save player spawn position for ResetPrefabs
        if (configComponent != null && Config.Character != null)
        {
            // Captured in Start, before any prefab spawns, from the character's position in the
            // scene.
            configComponent.playTestSpawnPos = Config.Character.transform.position;
        }

        // Spawn prefabs
        SpawnPrefabs();
    }

    void Update()
    {
        if (configComponent != null && configComponent.LevelId == -1234)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton7))
            {
                Time.timeScale = 0;
                SceneManager.LoadScene(editorSceneName);
            }
        }
    }

    public void ResetPrefabs()
    {
        // Destroy spawned prefabs
        foreach (var go in spawnedPrefabs)
        {
            // The null check also covers spawned objects that were already destroyed during play.
            if (go != null) Destroy(go);
        }
        spawnedPrefabs.Clear();

        // Respawn all prefabs
        SpawnPrefabs();
    }

    void SpawnPrefabs()
    {
        if (LevelSession.current == null || database == null) return;

        foreach (var p in LevelSession.current.prefabs)
        {
            // Uses the same bounds and null check as the tiles, so an invalid entry produces no
            // instance.
            if (p.prefabIndex >= 0 && p.prefabIndex < database.prefabs.Length && database.prefabs[p.prefabIndex].prefab != null)
            {
                // Rotation is applied only around Z, and the Z position is fixed at 0.
                GameObject spawned = Instantiate(
                    database.prefabs[p.prefabIndex].prefab,
                    new Vector3(p.posX, p.posY, 0f),
                    Quaternion.Euler(0, 0, p.rotation)
                );
                spawnedPrefabs.Add(spawned);
            }
        }
    }
}
