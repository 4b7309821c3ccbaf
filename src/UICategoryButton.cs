/*
 * Toggles a category button between two looks. The normal look shows the normal sprite with a
 * fully opaque icon; the disabled look hides that sprite and dims the icon to 0.9 alpha.
 */
using UnityEngine;

public class UICategoryButton : MonoBehaviour{
	
	public GameObject normalSprite;
	public GameObject disabledSprite;
	
	public UISprite iconSprite;
	public button state;
	public void setNormal(){
		state = button.normal;
		show(normalSprite);
		
		iconSprite.alpha = 1f;
	}
	
	public void setDisabled(){
		state = button.disabled;
		hide(normalSprite);
		
		iconSprite.alpha = 0.9f;
	}
	
	void updateStageSprite(int stage, bool purchased){
		if(state == button.normal){
			return;
		}
		
		stage--;
	}
	
	private void hide(GameObject go){
		NGUITools.SetActive(go, false);
	}
	private void show(GameObject go){
		NGUITools.SetActive(go, true);
	}
}
