// Stand-in for the CodeStage anti-cheat plug-in (ObscuredInt, ObscuredPrefs): a plain int, and
// prefs kept in the prefs file apart from PlayerPrefs' own keys.
// Not the real library.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int value;
		ObscuredInt(int value) { this.value = value; }
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.value; }
		public override string ToString() { return ((int)this).ToString(); }
	}

	public static class ObscuredPrefs
	{
		const string Section = "ObscuredPrefs";
		public static int GetInt(string key, int defaultValue = 0)
		{
			var v = PlayerPrefs.Get(Section, key);
			return v != null && v.Type == Newtonsoft.Json.Linq.JTokenType.Integer ? (int)v : defaultValue;
		}
		public static void SetInt(string key, int value) { PlayerPrefs.Set(Section, key, value); }
		public static bool GetBool(string key, bool defaultValue = false)
		{
			var v = PlayerPrefs.Get(Section, key);
			return v != null && v.Type == Newtonsoft.Json.Linq.JTokenType.Boolean ? (bool)v : defaultValue;
		}
		public static void SetBool(string key, bool value) { PlayerPrefs.Set(Section, key, value); }
	}
}
