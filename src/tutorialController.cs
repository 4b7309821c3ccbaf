using UnityEngine;

public class tutorialController : MonoBehaviour {

	public GameObject nextTutorial;	
	
	/// <summary>
	/// Each tutorial page points to the next one; the last page has none, so pressing it closes
	/// every tutorial.
	/// </summary>
	void OnPress(bool isPressed){//a button in the tutorial gets pressed
		
		if(nextTutorial != null){
			show(nextTutorial);
		}else{
			GameManager.Instance.deactiveTutorials();
		}
		
		hide(gameObject);
	}//manually handles tutorial ordering
	
	void hide(GameObject go){
		NGUITools.SetActive(go,false);
	}
	
	void show(GameObject go){
		NGUITools.SetActive(go,true);
	}
}
