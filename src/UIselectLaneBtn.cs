/*
 * Lane button that dims its sprite and label to half alpha when unselected.
 */
using UnityEngine;

public class UIselectLaneBtn : MonoBehaviour {
	public UISprite sprite;
	public UILabel label;
	
	public void setSelected () {
		sprite.alpha = 1f;
		label.alpha = 1f;
	}
	
	public void setUnselected () {
		sprite.alpha = 0.5f;
		label.alpha = 0.5f;
	}
}
