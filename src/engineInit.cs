using UnityEngine;

/// <summary>
/// On each engine part: its exhaust flames, handed to the car that carries it.
/// </summary>
public class engineInit : MonoBehaviour {
	
	public GameObject flames;
	
	public void InitAsPlayer(){
		vehicleControllerScript controller = GameManager.Instance.player.controller;
		controller.flames = flames;
		controller.FlamesScale = flames.transform.localScale;
		controller.initFlameSprites();
		// Hidden until the throttle shows them at FlamesScale.
		flames.transform.localScale = Vector3.zero;
	}
}
