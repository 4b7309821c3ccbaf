using UnityEngine;

/// <summary>
/// On each tire part: the four tire graphics, handed to the wheels of the car that carries them.
/// </summary>
public class tyreInit : MonoBehaviour {
	
	public Transform[] tires;
	
	public void InitAsPlayer(){
		giveTires(GameManager.Instance.player.controller.wheels);
	}
	
	public void InitAsOpponent(){
		giveTires(GameManager.Instance.NPCvehicle.wheels);
	}
	
	private void giveTires(Wheel[] wheels){
		int count = Mathf.Min(wheels.Length, tires.Length);
		for(int i = 0; i < count; i++) wheels[i].tireGraphic = tires[i];
	}
}
