// Stand-in for Unity's audio, plain: sources keep clip, volume, pitch and loop, and their play calls set isPlaying;
// nothing is heard. AudioSettings.dspTime follows game time; an AudioMixer keeps named floats and finds groups by name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip() { }
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop;
        /// <summary>Every clip started on this source, in order (the last PlayOneShot clip included).</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public double scheduledAt;
        bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = true; played.Add(clip); }
        public void Play(ulong delay) => Play();
        public void PlayOneShot(AudioClip c) { playing = true; played.Add(c); }
        public void PlayOneShot(AudioClip c, float volumeScale) => PlayOneShot(c);
        public void PlayScheduled(double time) { scheduledAt = time; Play(); }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public static class AudioSettings
    {
        public static double dspTime => Host.time;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.name.Contains(subPath)).ToArray();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public GameObject[] GetRootGameObjects() => Host.Roots();
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        /// <summary>Raised after a requested load has destroyed the old scene, so the host can build the new one.</summary>
        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>The full names asked for, in order.</summary>
        public static readonly List<string> requested = new List<string>();

        internal static void Reset(string name) { active = new Scene { name = name }; requested.Clear(); sceneLoaded = null; }
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName)
        {
            requested.Add(sceneName);
            Host.sceneToLoad = sceneName;
        }
        public static void LoadScene(int buildIndex) => LoadScene("#" + buildIndex);
        internal static void Loaded(string fullName)
        {
            active = new Scene { name = fullName.Substring(fullName.LastIndexOf('/') + 1) };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
