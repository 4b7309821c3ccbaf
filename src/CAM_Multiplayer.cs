using UnityEngine;

/// <summary>
/// The multiplayer camera: keeps its height and side position, moves along the track towards the
/// player's car at the current follow speed, and looks at the car.
/// </summary>
public class CAM_Multiplayer : MonoBehaviour {
	
	private float speed = 0f;
	private float zOffset = -12f;		//how far behind the car it settles
	private Vector3 startPosition;		//behind the start, where the rig puts it
	
	void Awake(){
		startPosition = transform.localPosition;
	}
	
	void LateUpdate(){
		GameManager m = GameManager.Instance;
		if(m == null || m.player == null || m.player.go == null) return;
		
		Vector3 target = m.player.go.transform.position;
		Vector3 pos = transform.position;
		pos.z = Mathf.Lerp(pos.z, target.z + zOffset, Mathf.Clamp01(speed * Time.deltaTime));
		
		transform.position = pos;
		if((target - pos).magnitude > 0.01f) transform.rotation = Quaternion.LookRotation(target - pos);
	}
	
	public void setStationary(){
		speed = 0f;
		transform.localPosition = startPosition;
	}
	
	public void startSlowTweening(){
		speed = 0.5f;
	}
	
	public void startNormalTweening(){
		speed = 2f;
	}
	
	public void startFastTweening(){
		speed = 5f;
	}
}
