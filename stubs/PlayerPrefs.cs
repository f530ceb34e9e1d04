// Replacement for PreviewLabs.PlayerPrefs, a settings store kept in one file. Values live in memory;
// Flush writes them all to PlayerPrefs.txt under Application.persistentDataPath, one key a line, and
// the file is read back on first use, so a later launch sees the earlier one's saves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PreviewLabs {

public static class PlayerPrefs {

	private static Dictionary<string, string> values;
	private static string loadedFrom;

	private static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt"); } }

	// Each line is the key, a tab, and the value.
	private static Dictionary<string, string> Values () {
		if (values == null || loadedFrom != FilePath) {
			loadedFrom = FilePath;
			values = File.Exists(loadedFrom)
				? File.ReadAllLines(loadedFrom).Select(l => l.Split('\t')).ToDictionary(kv => kv[0], kv => kv[1])
				: new Dictionary<string, string>();
		}
		return values;
	}

	public static bool HasKey (string key) { return Values().ContainsKey(key); }

	private static void Set (string key, object value) { Values()[key] = Convert.ToString(value, CultureInfo.InvariantCulture); }

	// A missing key reads as the type's default.
	private static T Get<T> (string key) {
		string v;
		return Values().TryGetValue(key, out v) ? (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture) : default(T);
	}

	public static void SetInt (string key, int value) { Set(key, value); }
	public static int GetInt (string key) { return Get<int>(key); }
	public static void SetFloat (string key, float value) { Set(key, value); }
	public static float GetFloat (string key) { return Get<float>(key); }
	public static void SetBool (string key, bool value) { Set(key, value); }
	public static bool GetBool (string key) { return Get<bool>(key); }
	public static void SetLong (string key, long value) { Set(key, value); }
	public static long GetLong (string key) { return Get<long>(key); }

	public static void Flush () {
		Dictionary<string, string> all = Values();
		Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
		File.WriteAllLines(loadedFrom, all.Select(kv => kv.Key + "\t" + kv.Value));
	}
}

}
