using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The CPU dragster. In a single-player race it launches its reaction time after the green, then
/// drives with the player's thrust and drag formulas (no input, no random kick) and reports its
/// finish to the GameManager once.
/// </summary>
public class NPC_VehicleController : MonoBehaviour {
	
	public Transform sp;
	public Wheel[] wheels;
	public GameObject flames;
	[HideInInspector] public Vector3 FlamesScale;
	public GameObject helmetPart;
	
	public float baseEnginePower = 5.3f;
	public float enginePower;
	public float reactionTime;
	public float maxSpeed = 0;
	
	private GameManager m;
	private Rigidbody r;
	private Transform t;
	private bool initialized = false;
	
	private float finishLine = float.MaxValue;
	private bool launched = false;
	private bool finished = false;
	
	private float wheelRadius = 0.9f;
	
	private List<Renderer> flameSprites = new List<Renderer>();
	
	//======================== M O N O     C A L L S ==============================
	
	public void init(){
		m = GameManager.Instance;
		r = GetComponent<Rigidbody>();
		t = transform;
		initialized = true;
	}
	
	void Update(){
		if(!initialized) return;
		
		// Launch at the reaction time after the green.
		if(m.gameMode == gamemode.singleplayer && !launched && m.gameState >= gamestate.green && Time.time >= m.raceBeginTime + reactionTime){
			launched = true;
			float reaction = Time.time - m.raceBeginTime;		//from the green to this launch frame
			m.Opponent.reaction = reaction;
			m.ETbeginTimeOpponent = Time.time;
			UIManager.Instance.updateOpponentScoreboard(reaction);
			gameObject.BroadcastMessage("launchAnim", SendMessageOptions.DontRequireReceiver);
		}
		
		bool driving = launched && !finished;
		if(flames) flames.transform.localScale = driving ? FlamesScale : Vector3.zero;
		
		if(launched){
			float forwardSpeed = t.InverseTransformDirection(r.velocity).z;
			Vector3 spin = Vector3.right * (forwardSpeed / wheelRadius) * Time.deltaTime * Mathf.Rad2Deg;
			foreach(Wheel w in wheels)
				if(w.tireGraphic) w.tireGraphic.Rotate(spin);
		}
	}
	
	void FixedUpdate(){
		if(!initialized) return;
		
		// Held still until launched; the burnout tween may still move the transform.
		if(!launched){
			r.velocity = Vector3.zero;
			r.angularVelocity = Vector3.zero;
			return;
		}
		
		if(!finished && t.position.z > finishLine){
			finished = true;
			m.opponentCrossFinishline();
		}
		
		Vector3 relativeVelocity = t.InverseTransformDirection(r.velocity);
		
		// thrust (stops at the finish line)
		if(!finished) r.AddForce(t.forward * Time.deltaTime * enginePower * r.mass, ForceMode.Acceleration);
		
		// quadratic drag along the car
		r.AddForce(t.forward * (-relativeVelocity.z * Mathf.Abs(relativeVelocity.z)) * r.mass * Time.deltaTime);
		
		float currentSpeed = relativeVelocity.z * 2.09f;
		if(currentSpeed > maxSpeed) maxSpeed = currentSpeed;
	}
	
	//============================= O T H E R     F U N C S ===================================
	
	public void setFinishLine(){
		finishLine = GameObject.Find("finish line").transform.position.z;
	}
	
	// The CPU keeps its base power: it is called before the next opponent is picked, and
	// GameManager.refreshOpponentEnginePower adds that opponent's own bonus and the track level.
	public void setDifficulty(){
	}
	
	// The CPU drives without gears: nothing to set up.
	public void SetupGears(){
	}
	
	public IEnumerator resetVehicle(){
		launched = false;
		finished = false;
		maxSpeed = 0;
		
		if(sp){
			t.position = sp.position;
			t.rotation = sp.rotation;
		}
		r.velocity = Vector3.zero;
		r.angularVelocity = Vector3.zero;
		
		if(flames) flames.transform.localScale = Vector3.zero;
		gameObject.BroadcastMessage("resetAnim", SendMessageOptions.DontRequireReceiver);
		yield break;
	}
	
	public IEnumerator setHelmet(string textureName){
		Texture tex = Resources.Load<Texture>(textureName);
		if(tex == null){
			Debug.LogWarning("WARNING opponent helmet 3D-texture " + textureName + " was not found.");
		}
		helmetPart.GetComponent<Renderer>().materials[0].SetTexture("_Decal", tex);
		yield break;
	}
	
	public void initFlameSprites(){
		flameSprites.Clear();
		if(flames == null) return;
		
		Renderer[] particleSystems = flames.GetComponentsInChildren<Renderer>();
		foreach(Renderer pRenderer in particleSystems)
			flameSprites.Add(pRenderer);
	}
}
