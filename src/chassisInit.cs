using UnityEngine;

/// <summary>
/// On each chassis part: the engine and tire mounts, the parts that take the livery and helmet
/// textures, and the launch animation. The Init calls hand the parts to the car that uses them.
/// </summary>
public class chassisInit : MonoBehaviour {
	
	public Transform engineSP;
	public Transform tireSP;
	public GameObject liveryPart;
	public GameObject helmetPart;
	public Animation launchAnimation;
	
	public void InitAsPlayerCar(){
		vehicle player = GameManager.Instance.player;
		player.liveryPart = liveryPart;
		player.helmetPart = helmetPart;
		player.controller.liveryPart = liveryPart;
		player.controller.helmetPart = helmetPart;
	}
	
	public void InitAsOpponentCar(){
		NPC_VehicleController npc = GameManager.Instance.NPCvehicle;
		npc.helmetPart = helmetPart;
	}
	
	public void InitAsRemote(vehicleControllerScript v){
		v.liveryPart = liveryPart;
		v.helmetPart = helmetPart;
	}
	
	// message from the car at launch
	public void launchAnim(){
		playLaunch(1f);
	}
	
	// message from the car at reset: rewound and held on the first frame
	public void resetAnim(){
		playLaunch(0f);
	}
	
	private void playLaunch(float speed){
		if(launchAnimation == null) return;
		AnimationState state = launchAnimation["launch"];
		state.time = 0;
		state.speed = speed;
		launchAnimation.Play("launch");
	}
}
