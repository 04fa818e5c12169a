// Stand-in for the game engine's stored data: PlayerPrefs kept in a file, Resources read from the
// game's Resources folder of blank placeholders, layers read from the game's layer list, and the
// audio classes (clips, sources and a mixer read from a plain text file), which keep values only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;
        private static string s_path = "game.prefs";

        /// <summary>Host: the file that keeps the values between runs.</summary>
        public static string FilePath
        {
            get => s_path;
            set { s_path = value; s_values = null; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, string>();
                if (File.Exists(s_path))
                    foreach (var line in File.ReadAllLines(s_path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return s_values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save() => File.WriteAllLines(s_path, Values.Select(kv => kv.Key + "\t" + kv.Value));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0)
            => Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f)
            => Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;

        public static string GetString(string key, string defaultValue = "")
            => Values.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public struct LayerMask
    {
        private static Dictionary<string, int> s_layers;

        private static Dictionary<string, int> Layers
        {
            get
            {
                if (s_layers != null) return s_layers;
                s_layers = new Dictionary<string, int>();
                var file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "layers.txt");
                foreach (var line in File.ReadAllLines(file))
                {
                    var parts = line.Trim().Split(new[] { ' ' }, 2);
                    if (parts.Length == 2 && int.TryParse(parts[0], out var index)) s_layers[parts[1].Trim()] = index;
                }
                return s_layers;
            }
        }

        public static int NameToLayer(string layerName) => Layers.TryGetValue(layerName, out var i) ? i : -1;

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();
        private static GameObject s_assetRoot;

        internal static void Clear()
        {
            s_loaded.Clear();
            s_assetRoot = null;
        }

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
            return file == null ? null : LoadFile(file, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, typeof(T)) as T).Where(o => o != null).ToArray();
        }

        private static Object LoadFile(string file, Type type)
        {
            if (s_loaded.TryGetValue((file, type), out var loaded) && loaded) return loaded;
            var name = Path.GetFileNameWithoutExtension(file);
            Object result;
            if (type == typeof(AudioClip)) result = new AudioClip { name = name };
            else if (type == typeof(AudioMixer)) result = AudioMixer.Parse(name, File.ReadAllLines(file));
            else if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                if (!s_assetRoot)
                {
                    s_assetRoot = new GameObject("(Resources)");
                    s_assetRoot.SetActive(false);
                }
                var go = new GameObject(name);
                go.transform.SetParent(s_assetRoot.transform, false);
                result = type == typeof(GameObject) ? go : go.AddComponent(type);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) result = ScriptableObject.CreateInstance(type);
            else return null;
            result.name = name;
            return s_loaded[(file, type)] = result;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] private bool m_playing;
        [NonSerialized] private AudioClip m_lastPlayed;

        public bool isPlaying => m_playing;
        /// <summary>The clip that the last Play or PlayOneShot started.</summary>
        public AudioClip lastPlayed => m_lastPlayed;

        public void Play() { m_playing = clip != null; m_lastPlayed = clip; }
        public void PlayOneShot(AudioClip oneShot) { m_playing = oneShot != null; m_lastPlayed = oneShot; }
        public void Stop() => m_playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    /// <summary>A mixer read from a text file: "group NAME" and "parameter NAME" lines.</summary>
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
        private readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();

        internal static AudioMixer Parse(string name, IEnumerable<string> lines)
        {
            var mixer = new AudioMixer { name = name };
            foreach (var line in lines)
            {
                var parts = line.Trim().Split(new[] { ' ' }, 2);
                if (parts.Length < 2) continue;
                if (parts[0] == "group") mixer.m_groups.Add(new AudioMixerGroup { name = parts[1].Trim(), audioMixer = mixer });
                else if (parts[0] == "parameter") mixer.m_parameters[parts[1].Trim()] = 0f;
            }
            return mixer;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
            => m_groups.Where(g => g.name.StartsWith(subPath, StringComparison.Ordinal)).ToArray();

        public bool SetFloat(string name, float value)
        {
            if (!m_parameters.ContainsKey(name)) return false;
            m_parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_parameters.TryGetValue(name, out value);
    }
}
