/*
 * Holds small device helpers. QualityManager applies a graphics quality level at startup, using
 * the one saved in PlayerPrefs or else the default, and saves any level it sets. Device classifies
 * the screen by aspect ratio and caches the result after the first read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Prime31;

#region Enums
public enum ScreenType {
	none = 0,
	ipad,
	iphone,
	iphoneWide,
}
#endregion

public static class QualityManager {
	
	private const string SAVE_KEY = "qualityLevel";
	
	private const int DEFAULT_LEVEL = 3;
	
	public static void Init() {
		int level = PlayerPrefs.HasKey(SAVE_KEY) ? PlayerPrefs.GetInt(SAVE_KEY) : GetDeviceGraphicsLevel();
		SetQualityLevel(level);
	}
	
	public static void SetQualityLevel(int level) {
		PlayerPrefs.SetInt(SAVE_KEY, level);
		QualitySettings.SetQualityLevel(level, true);
	}
	
	public static int GetDeviceGraphicsLevel() {
		return DEFAULT_LEVEL;
	}
}

public static class Device {
	private static ScreenType cachedScreenType = ScreenType.none;
	
	//convenience (platform-independent) version of property
	private static ScreenType estimatedScreenType {
		get {
			float width = Screen.width;
			float height = Screen.height;
			float ratio = width / height;
			// Ratio is width over height; e.g. 1024x768 gives about 1.33 (ipad), 960x640 gives 1.5
			// (iphone), 1136x640 about 1.78 (iphoneWide).
			if (ratio<1.4f) return ScreenType.ipad;
			else if (ratio>1.6f) return ScreenType.iphoneWide;
			else return ScreenType.iphone;
		}
	}
		
	//get the actual type of device/form factor
	public static ScreenType screenType {
		get {
			// The value none marks "not yet computed", so later screen size changes are not picked
			// up.
			if( cachedScreenType == ScreenType.none ) {
				cachedScreenType = estimatedScreenType;
			}
			return cachedScreenType;
		}
	}

	public static string name {
		get {
			string name = "Android Device";
			return name;
		}
	}
}
