// Stand-in for the PlayerPrefsX helper package: vectors and booleans stored in PlayerPrefs, each
// value under its own key alone, so PlayerPrefs.HasKey and DeleteKey of that key see it.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetVector3(string key, Vector3 v) =>
        PlayerPrefs.SetString(key, string.Join(";", new[] { v.x, v.y, v.z }.Select(f => f.ToString("R", CultureInfo.InvariantCulture))));

    public static Vector3 GetVector3(string key)
    {
        string[] parts = PlayerPrefs.GetString(key).Split(';');
        if (parts.Length != 3) return Vector3.zero;
        float Part(int i) => float.Parse(parts[i], CultureInfo.InvariantCulture);
        return new Vector3(Part(0), Part(1), Part(2));
    }

    public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
    public static bool GetBool(string key) => PlayerPrefs.GetInt(key) == 1;
}
