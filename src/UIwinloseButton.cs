/*
 * Sets the result sprite by name for level up, winner, loser or disqualified; loser makes the
 * sprite fully transparent while the others show it.
 */
using UnityEngine;



public class UIwinloseButton : MonoBehaviour {
	
	public UISprite sprite;

	public void setLevelUp () {
		sprite.spriteName = "LEVEL UP";
		sprite.alpha = 1f;
	}
	
	public void setWinner () {
		sprite.spriteName = "WINNER";
		sprite.alpha = 1f;
	}
	
	public void setLoser () {
		sprite.spriteName = "LOSER";
		sprite.alpha = 0f;
	}
	
	public void setDisqualified () {
		sprite.spriteName = "DISQUALIFIED";
		sprite.alpha = 1f;
	}
	
	private void hide (GameObject go) {
		NGUITools.SetActive(go, false);
	}
	
	private void show (GameObject go) {
		NGUITools.SetActive(go, true);
	}
}
