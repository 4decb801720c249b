// Stand-in for CodeStage AntiCheat's ObscuredPrefs (in ObscuredTypes, where src finds it) and Storage namespace: values kept in PlayerPrefs as they are.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}

namespace CodeStage.AntiCheat.Storage
{
    // src imports this namespace and uses none of its types.
    internal static class Placeholder
    {
    }
}
