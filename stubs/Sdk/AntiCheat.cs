// Stand-in for the anti-cheat SDK's obscured types (CodeStage.AntiCheat.ObscuredTypes): each acts
// as its plain value, and ObscuredPrefs keeps its values in PlayerPrefs. No encryption.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        [SerializeField] private int value;
        private ObscuredInt(int v) { value = v; }
        public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
        public static implicit operator int(ObscuredInt v) => v.value;
        public static ObscuredInt operator ++(ObscuredInt v) => new ObscuredInt(v.value + 1);
        public static ObscuredInt operator --(ObscuredInt v) => new ObscuredInt(v.value - 1);
        public bool Equals(ObscuredInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredFloat
    {
        [SerializeField] private float value;
        private ObscuredFloat(float v) { value = v; }
        public static implicit operator ObscuredFloat(float v) => new ObscuredFloat(v);
        public static implicit operator float(ObscuredFloat v) => v.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredBool
    {
        [SerializeField] private bool value;
        private ObscuredBool(bool v) { value = v; }
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool(v);
        public static implicit operator bool(ObscuredBool v) => v.value;
        public override string ToString() => value.ToString();
    }

    /// <summary>
    /// Keys and values go to PlayerPrefs as they are, so PlayerPrefs.GetInt reads what SetInt wrote
    /// under the same key; the real ObscuredPrefs stores encrypted data, and such a read would not
    /// see the value.
    /// </summary>
    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
    }
}
