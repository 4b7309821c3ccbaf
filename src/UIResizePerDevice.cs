using UnityEngine;

public class UIResizePerDevice : MonoBehaviour {
	
	
	//UI resolution based on screen device, determined by UIRoot
	
	private ScreenType screenType = ScreenType.ipad;
	public float iPhoneWideScale = 1f;
	public float iPhoneScale = .9f;
	public float iPadScale = .8f;
	
	// Use this for initialization
	void Awake () {
		screenType = Device.screenType;
	}
	
	/// <summary>
	/// Applied in Start so that screenType from Awake is already set; any other type uses the iPad
	/// scale.
	/// </summary>
	void Start () {
		Vector3 localScale;
		if (screenType == ScreenType.iphoneWide) {
			localScale = Vector3.one * iPhoneWideScale;
		}
		else if (screenType == ScreenType.iphone) {
			localScale = Vector3.one * iPhoneScale;
		}
		else {
			localScale = Vector3.one*iPadScale;
		}
		transform.localScale = localScale;
	}
}
