/*
 * Track button with a locked look (lock, price, credit icon) or an unlocked one (tap to race); the
 * price turns red when unaffordable. The level label reads OR LEVEL n while locked, red until the
 * previous track's level reaches n, and LEVEL n once unlocked.
 */
using UnityEngine;

public class UITrackButton : MonoBehaviour {
	/// <summary>
	/// FormerlySerializedAs keeps values saved under the old field name lock.
	/// </summary>
	[UnityEngine.Serialization.FormerlySerializedAs("lock")] public UISprite lockSprite;
	public UILabel tapToRace;
	public UISprite creditIcon;
	public UILabel credits;
	public UILabel toUnlock;
	private button state;
	
	public void setLocked () {
		state = button.buyable;
		lockSprite.alpha = 1f;
		tapToRace.alpha = 0f;
		credits.alpha = 1f;
		creditIcon.alpha = 1f;
	}
	
	public void setUnlocked () {
		state = button.purchased;
		lockSprite.alpha = 0f;
		tapToRace.alpha = 1f;
		credits.alpha = 0f;
		creditIcon.alpha = 0f;
	}
	
	public void setPrice (int price, bool canAfford) {
		credits.text = price.ToString();
		if(canAfford)
		{
			credits.color = Color.white;
		}
		else
		{
			credits.color = Color.red;
		}
	}
	
	public void setLockedLevel (int prevTrackLevel, int levelRequired) {
		
		toUnlock.text = "OR LEVEL "+levelRequired;
		if(prevTrackLevel<levelRequired)
		{
			toUnlock.color = Color.red;
		}
		else
		{
			toUnlock.color = Color.white;
		}
	}
	
	public void setUnlockedLevel (int level) {

		toUnlock.text = "LEVEL "+level;
	}

	
}
