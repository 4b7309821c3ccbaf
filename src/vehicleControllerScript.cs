/*
 * Drives one drag-racing car built on a Unity Rigidbody with wheel colliders, and mirrors its
 * setup and cosmetic state to other players over Photon RPCs in multiplayer. Start sets started,
 * which setupAsSingleplayer and setupAsMultiplayerLocal wait on before calling init;
 * setupAsNetworkVehicle and setupAsDummyCar set up other copies without it. Every setup path sets
 * init_status, which gates Update and FixedUpdate. Update reads input and animates wheels, flames
 * and tire deformation, and it drifts and reseeds a random "craziness" vector. FixedUpdate checks
 * the finish line, then applies friction, drag, engine force, random kicks and steering, reading
 * race state, clutch and crash flags from GameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inherits Photon.MonoBehaviour so that photonView is available for the ownership checks and RPCs
/// below.
/// </summary>
public class vehicleControllerScript : Photon.MonoBehaviour {

	//Setup all the variables, (tweak these to your liking)
	public bool isMultiplayer = false;
	public Material brakeLights;
	/// <summary>
	/// NonSerialized, so the inspector never overrides 0.9; it turns ground speed into tire spin in
	/// UpdateWheelGraphics.
	/// </summary>
	[System.NonSerialized] public float wheelRadius = 0.9f;
	public float suspensionRange = 0.1f;
	public float suspensionDamper = 50.0f;
	public float suspensionSpringFront = 18500.0f;
	public float suspensionSpringRear = 9000.0f;
	/// <summary>
	/// Per-axis scale that UpdateDrag applies to the local squared velocity; x is the sideways
	/// component.
	/// </summary>
	public Vector3 dragMultiplier = new Vector3(2.0f, 5.0f, 1.0f);
	/// <summary>
	/// Entered in miles per hour and converted to metres per second in init, so init must run only
	/// once per car or the value is scaled again.
	/// </summary>
	public float topSpeed = 160.0f;
	public int numberOfGears = 5;
	/// <summary>
	/// maximumTurn and minimumTurn bound EvaluateSpeedToTurn, and maximumTurn also sets the visual
	/// steer angle of the front wheels.
	/// </summary>
	public int maximumTurn = 15;
	public int minimumTurn = 10;
	/// <summary>
	/// Seconds the car may stay rolled past 80 degrees before Check_If_Car_Is_Flipped resets the
	/// race.
	/// </summary>
	public float resetTime = 5.0f;
	public float throttle = 0f;
	/// <summary>
	/// When false, Update zeroes throttle and steer right after GetInput, and ApplyThrottle adds no
	/// engine force.
	/// </summary>
	public bool input=false;
	private float steer = 0f;
	private bool handbrake=false;
	public Transform centerOfMass;
	public Transform[] frontWheels; //Get front wheels (plural, allows for more than one drive wheel)
	public Transform[] rearWheels; //Get rear wheels
	Rigidbody r;
	Transform t;
	public Wheel[] wheels; //use our custom wheel class
	public int wheelCount;
	private float resetTimer = 0.0f;
	private float[] engineForceValues;
	private float[] gearSpeeds;
	/// <summary>
	/// Update overwrites this with 4 every frame.
	/// </summary>
	public int currentGear = 0;
	public float enginePower;
	private float handbrakeTime;
	private float handbrakeXDragFactor = 0.5f;
	private float initialDragMultiplierX =10.0f;
	private float handbrakeTimer = 1.0f;

	private Skidmarks skidmarks;
	/// <summary>
	/// Fraction of the remaining seed removed each frame by the Lerp in Update.
	/// </summary>
	public float unpredictabilityDecay = 0.03f;
	ParticleSystem smokeParticleSystem;
	/// <summary>
	/// Per-wheel time since the last skid mark, indexed in wheels order and sized to 4 in
	/// SetUpSkidmarks.
	/// </summary>
	public float[] skidmarkTime;

	soundController sound;

	private bool canSteer = false;
	private bool canDrive = false;

	Vector3 originPos;
	Quaternion originRot;
	/// <summary>
	/// Set by every setup path; Update, FixedUpdate and the livery and helmet coroutines wait for
	/// it.
	/// </summary>
	private bool init_status = false;

	public GameObject localParts;
	public GameObject liveryPart;
	public GameObject helmetPart;
	public bool hasRemoteSpawned = false;
	/// <summary>
	/// Set in Start; the setup coroutines spin on it, so init never runs before Start has seeded
	/// the wheel emit positions.
	/// </summary>
	private bool started;
	public GameObject[] colliders;

	/// <summary>
	/// Touch-control state. For remote cars, GUI_throttle is set through setNetworkPedalState and
	/// drives their flames.
	/// </summary>
	private float GUI_steer;
	private bool GUI_throttle;
	private bool GUI_reverse;
	private bool GUI_brake;
	
	

	public CrashController crashCntrlr;
	private GameManager m;

	public float maxSpeed = 0;
	public float currentSpeed;
	/// <summary>
	/// Each component is a whole number from -100 to 99 when reseeded. In ApplyThrottle, x becomes
	/// a sideways kick, z a forward kick and the roll range, and y scales yaw torque.
	/// </summary>
	public Vector3 randomSeed;

	public int RandomLiftPower = 800;
	public int RandomSteerPower = 400;
	public int RandomRollPower = 1000;

	/// <summary>
	/// Scales how much steering input is subtracted from forward engine force.
	/// </summary>
	public int SteeringSpeedDecay = 1000;

	public int smokeCount = 0;

	public Animation parachute;
	public Material parachuteMaterial;
	private bool parachuteDeployed = false;

	public GameObject finishLine_marker;
	public float finishLine;
	private bool lineCrossed = false;

	/// <summary>
	/// Update reseeds with a chance of one in this value each frame; 0 or 1 reseeds every frame.
	/// </summary>
	public int crazynessResurgence;

	public GameObject flameLight;
	public Color flameLightRed;
	public Color flameLightBlue;

	public Material flameMaterial;

	public Texture flamesRed;
	public Texture flamesBlue;
	/// <summary>
	/// UpdateFlames picks an index from 0 to 13, so this needs at least 14 entries.
	/// </summary>
	public Vector2[] flameFrames;

	public float flameTimeout = 0;
	/// <summary>
	/// extremiumMax turns steer into a turn angle in ApplySteering; asymptoteMax is subtracted from
	/// sideways ground speed for the skid value.
	/// </summary>
	private const float extremiumMax = 30;
	private const float asymptoteMax = 15;
	public GameObject flames;
	/// <summary>
	/// Visible scale stored at setup; flames are shrunk to zero while there is no throttle and
	/// restored from this value.
	/// </summary>
	[HideInInspector] public Vector3 FlamesScale;

	/// <summary>
	/// Makes sound.rev fire once per throttle press rather than every frame.
	/// </summary>
	public bool revSound = false;
	private int resMod = 0;

	private float accelerationTimer = 0f;

	private bool burnoutSound = false;

	public float kickPowerFromUpgrades = 0.341f;
	public float baseEnginePower = 5.3f;

	private float skidmarkAlpha;

	public List<Renderer> flameSprites = new List<Renderer>();

	private float currentTireHieght;

	public int rollDampening = 10;

	private float startDistance;
	private float distanceTraveled;
	private float maxDistSkids;

	private WheelFrictionCurve wfcForward;
	private WheelFrictionCurve wfcSideway;

	private bool isRemoteVehicle;

	/// <summary>
	/// Set to 0.5 in Start and applied to accelerometer steering in GetInput.
	/// </summary>
	private float tiltMulitplier = 1f;

	//======================== M O N O     C A L L S ==============================

	void init(){
		// t and r are cached here first, because crashCntrlr, the origin pose and
		// SetupCenterOfMass all read them.
		sound = transform.GetComponent<soundController>();
		t = transform;
		r = GetComponent<Rigidbody>();
		
		resetParachute();
		
		crashCntrlr = t.GetComponent<CrashController>();
		originPos = t.position;
		originRot = t.rotation;
		resetRandomSeed();
		
		// The rear deform handles start at unit scale, and Update grows them with speed from
		// there.
		wheels[2].deformHandle.localScale = Vector3.one;
		wheels[3].deformHandle.localScale = Vector3.one;
		
		accelerationTimer = Time.time;
		
		SetupCenterOfMass();
		// For example, the default 160 mph becomes about 71.5 m/s.
		topSpeed = Convert_Miles_Per_Hour_To_Meters_Per_Second(topSpeed);
		
		SetUpSkidmarks();
		// Stored only after dragMultiplier is final, so it holds the inspector value.
		initialDragMultiplierX = dragMultiplier.x;
		skidmarkAlpha = 1f;

		UIManager.Instance.refreshBluepritingUI();

		flameLight.GetComponent<Light>().intensity = 0;

		init_status = true;
	}
	
	// Use this for initialization
	void Start () {
		// m must be set before any setup coroutine runs, since init, FixedUpdate and Update all
		// read it.
		m = GameManager.Instance;
		started = true;
		//Intialize wheel reference frame before beginning
		foreach(Wheel w in wheels) {
			// Seeds each wheel's last emit point at its current position, so the first smoke trail
			// is measured from there and not from the origin.
			w.lastEmitPosition = w.collider.transform.position;
		}

		tiltMulitplier = 0.5f;
	}
	
	public IEnumerator setupAsMultiplayerLocal(){
		while(!started) yield return 0;

		this.gameObject.name = "*SPAWN* local dragster";
		init();
		// Buffered, so players who join later still get this call. The stage, livery and helmet
		// numbers are used as inventory item indexes on the receiving side.
		photonView.RPC("setupAsNetworkVehicle", PhotonTargets.OthersBuffered, m.player.chassis_stage, m.player.engine_stage, m.player.tire_stage, m.getLiveryID(), m.player.helmetID);

	}

	/// <summary>
	/// Builds a remote copy: it drops the local-only parts, then puts in the chassis, helmet,
	/// livery, engine with flames, and tires, taken from the inventory lists 1, 5, 4, 0 and 2 by
	/// the indexes that were sent. Chassis mount points engineSP and tireSP are used as the parents
	/// for the engine and the tires.
	/// </summary>
	[PunRPC] private void setupAsNetworkVehicle(int chassisStage, int engineStage, int tyreStage, int liveryID, int helmetID){

		foreach(GameObject col in colliders) col.layer = 19;
		isRemoteVehicle = true;
		this.gameObject.name = "*SPAWN* network-dragster";
		m = GameManager.Instance;
		Destroy(localParts);
		sound = transform.GetComponent<soundController>();
		sound.isRemoteVehicle = true;
		
		GameObject ch = Instantiate(m.inventory[1].items[chassisStage].prefab) as GameObject;
		chassisInit c = ch.GetComponent<chassisInit>();
		c.InitAsRemote(this);
		ch.transform.parent = transform;
		ch.transform.localPosition = Vector3.zero;

		m.networkPlayer.helmetID = helmetID;
		UIManager.Instance.refreshHelmets();
		int ID_inventory = m.inventory[5].items[helmetID].helmetID;
		// The id is padded to two digits, so 7 gives "HELMET_07".
		setHelmet("HELMET_" + ID_inventory.ToString("00"));

		// setHelmet and setLivery wait for init_status, which is set only at the end of this
		// method, so the textures are applied on a later frame.
		setLivery(liveryID);
		
		GameObject e = Instantiate(m.inventory[0].items[engineStage].prefab) as GameObject;
		e.transform.parent = c.engineSP;
		e.transform.localPosition = Vector3.zero;
		flames = e.GetComponent<engineInit>().flames;
		initFlameSprites();
		FlamesScale = flames.transform.localScale;
		// Flames stay hidden until UpdateFlames sees throttle from GUI_throttle.
		flames.transform.localScale = Vector3.zero;

		UIManager.Instance.refreshBluepritingUI();

		GameObject ti = Instantiate(m.inventory[2].items[tyreStage].prefab) as GameObject;
		ti.transform.parent = c.tireSP;
		ti.transform.localPosition = Vector3.zero;
		ti.transform.localEulerAngles = Vector3.zero;

		init_status = true;
	}

	//no multiplayer
	public IEnumerator setupAsSingleplayer(){
		while(!started) yield return 0;

		this.gameObject.name = "*SPAWN* single-player dragster";
		init();
		init_status = true;
	}

	/// <summary>
	/// Sets only the references that resetVehicle and resetParachute use. It does not run init, so
	/// topSpeed stays in miles per hour and skidmarks are not set up.
	/// </summary>
	public void setupAsDummyCar(){
		m = GameManager.Instance;
		sound = transform.GetComponent<soundController>();
		t = transform;
		r = GetComponent<Rigidbody>();
		resetParachute();
		crashCntrlr = t.GetComponent<CrashController>();
		originPos = t.position;
		originRot = t.rotation;
		
		init_status = true;
	}

	public void playBurnoutSound(){
		// Plays locally, then asks the other clients to play the same sound on their copy of this
		// car.
		StartCoroutine(sound.burnout());
		if(m.gameMode == gamemode.multiplayer){
			photonView.RPC("playNetworkplayerBurnoutSound", PhotonTargets.Others);
		}
	}
	
	[PunRPC] private void playNetworkplayerBurnoutSound(){
		StartCoroutine(sound.burnout());
	}

	public void playLaunchSound(){
		sound.takeOff();
		if(m.gameMode == gamemode.multiplayer){
			photonView.RPC("playNetworkplayerLaunchSound", PhotonTargets.Others);
		}
	}

	[PunRPC] private void playNetworkplayerLaunchSound(){
		sound.takeOff();
	}

	public void setLivery(int liveryID){
		StartCoroutine(setLiveryEnum(liveryID));
	}

	public IEnumerator setLiveryEnum(int liveryID){
		while(!init_status) yield return 0;
		while(liveryPart == null) yield return 0;

		// The livery item's name is used as the Resources path of its decal texture.
		string liveryName = m.inventory[4].items[liveryID].name;
		float reflectionLevel = m.inventory[4].items[liveryID].liveryReflection;

		Texture tex = Resources.Load<Texture>(liveryName);
		// A missing texture is only logged; the material still gets null as its decal.
		if(tex == null){
			Debug.Log("WARNING player livery " + liveryName + " was not found.");
		}

		Renderer renderer = liveryPart.GetComponent<Renderer>();
		// Renderer.materials returns per-renderer instances, so only this car's material changes.
		Material mat = renderer.materials[0];
		mat.SetTexture("_Decal", tex);
		mat.SetFloat("_Reflectivity", reflectionLevel);
		UIManager.Instance.refreshLiveryUI();
	}

	public void setHelmet(string textureName){
		StartCoroutine(setHelmetEnum(textureName));
	}
	
	public IEnumerator setHelmetEnum(string textureName){
		while(!init_status) yield return 0;
		while(helmetPart == null) yield return 0;
		
		Texture tex = Resources.Load<Texture>(textureName);
		if(tex == null){
			Debug.LogWarning("WARNING player helmet 3D-texture " + textureName + " was not found.");
		}
		helmetPart.GetComponent<Renderer>().materials[0].SetTexture("_Decal", tex);
	}

	void FixedUpdate () {
		if(init_status == false) return;
		if(isMultiplayer){
			// Remote copies get no physics here; only the owner simulates its car.
			if(!photonView.isMine) return;
		}

		// Fires once per run; resetVehicle clears lineCrossed.
		if(t.position.z > finishLine && !lineCrossed){
			StartCoroutine(deployParachute());
			lineCrossed = true;
			if(m.gameMode == gamemode.singleplayer) StartCoroutine(m.playerCrosslineSingleplayer());
			else StartCoroutine(m.playerCrosslineMultiplayer());
		}

		// The velocity is converted once into car-local axes and passed to each physics step.
		Vector3 relativeVelocity = t.InverseTransformDirection(r.velocity);
		// Must run before ApplyThrottle and ApplySteering, because it sets canDrive and canSteer
		// from grounded wheels.
		CalculateState();
		UpdateFriction(relativeVelocity);
		UpdateDrag(relativeVelocity);
		ApplyThrottle(canDrive , relativeVelocity);
		ApplySteering(canSteer , relativeVelocity);
	}
	
	void Update () {
		if(init_status == false) return;

		if(isMultiplayer){
			if(!photonView.isMine){
				// Remote cars only show flames, using the pedal state received over RPC.
				UpdateFlames(GUI_throttle?1:0);
				return;
			}
		}

		GetInput ();	
		if(input == false) { throttle = 0.0f; steer = 0f; }
		UpdateFlames(throttle);
		
		Vector3 relativeVelocity = t.InverseTransformDirection(r.velocity);
		Check_If_Car_Is_Flipped();
		UpdateWheelGraphics(relativeVelocity);
		// Pinned to 4 every frame, whatever was set elsewhere.
		currentGear = 4;


		if(m.gameState == gamestate.racing){
			distanceTraveled = t.position.z - startDistance;
			
			// Once x falls inside (-1, 1), the whole seed snaps to zero; otherwise it shrinks by 3
			// percent per frame, so x = 100 becomes 97.
			if(randomSeed.x < 1f && randomSeed.x > -1f){
				randomSeed = Vector3.zero;
				smokeCount = 0;
			}
			else{
				randomSeed = Vector3.Lerp(randomSeed, Vector3.zero, unpredictabilityDecay);
				smokeCount = 42;
			}
			
			// Int Random.Range excludes the upper bound, so the chance of a reseed is one in
			// crazynessResurgence.
			int crazynessFactor = UnityEngine.Random.Range(0, crazynessResurgence);
			if(crazynessFactor == 0){
				resetRandomSeed();
			}
			
			
			// Forward local speed scaled by 2.09; maxSpeed keeps the largest value seen.
			currentSpeed = relativeVelocity.z * 2.09f;
			if(currentSpeed > maxSpeed){
				maxSpeed = currentSpeed;
			}
			
			// Rolling backward is pushed forward in proportion to speed: currentSpeed -5 gives
			// 500000 times deltaTime of forward force. This is skipped under clutch.
			if(currentSpeed < 0 && currentSpeed > -100 && ! m.clutch){
				r.AddRelativeForce(  Vector3.forward * Time.deltaTime * currentSpeed * -100000);
			}
			
			float deformFloor = 1.0f;
			float deformLimit = 1.3f;
			float coeciency = 0.004f;
			// Rear tire growth: speed 300 gives 1.2; anything below 250 stays at 1.0, and anything
			// above 325 is capped at 1.3.
			float deformZ = currentSpeed * coeciency;
			deformZ = Mathf.Clamp( deformZ, deformFloor, deformLimit);
			
			Util.SetLocalScaleY(wheels[2].deformHandle, deformZ); //[2] & [3] = rear wheels
			Util.SetLocalScaleZ(wheels[2].deformHandle, deformZ);
			Util.SetLocalScaleY(wheels[3].deformHandle, deformZ);
			Util.SetLocalScaleZ(wheels[3].deformHandle, deformZ);
			
			float deformXFloor = 0.9f;
			float deformXLimit = 1.0f;
			float deformXCoeciency = 0.002f;
			// Tires narrow as speed rises: speed 30 gives 0.94, and from 50 upward the value is
			// held at 0.9.
			float deformX = deformXLimit - currentSpeed * deformXCoeciency;
			deformX = Mathf.Clamp(deformX, deformXFloor, deformXLimit);
			
			Util.SetLocalScaleX(wheels[2].deformHandle, deformX); //[2] & [3] = rear wheels
			Util.SetLocalScaleX(wheels[3].deformHandle, deformX);
			
			float widthFloor = 1.0f;
			float widthLimit = 1.3f;
			float widthCoeciency = 0.004f;
			// Uses the same curve as deformZ, applied uniformly to the rear wheel colliders.
			float width = currentSpeed * widthCoeciency;
			width = Mathf.Clamp(width, widthFloor, widthLimit);
			wheels[2].collider.transform.localScale = Vector3.one * width;
			wheels[3].collider.transform.localScale = Vector3.one * width;
			
			
		}
	}
	
	//============================= O T H E R     F U N C S ===================================

	public IEnumerator resetVehicle(int delay = 0){
		// Kinematic while teleporting, so that physics does not act on the moved body; it becomes
		// dynamic again after 0.01 s, and its velocity is then cleared.
		int lane = m.player.lane;
		r.isKinematic = true;
		t.position = m.spawnPoint[lane].position;
		t.rotation = Quaternion.identity;
		
		startDistance = m.spawnPoint[lane].position.z;
		// Skid marks stop after 180 to 319 metres of travel.
		maxDistSkids = 180 + UnityEngine.Random.Range(0,140);

		resetRandomSeed();
		resetParachute();
		lineCrossed = false;

		m.player.chassis.SendMessage("resetAnim");

		yield return new WaitForSeconds(0.01f);
		r.isKinematic = false;		

		r.velocity = Vector3.zero;
		maxSpeed = 0;
		foreach(Wheel w in wheels) {
			w.lastEmitPosition = w.collider.transform.position;
		}
		wheels[2].deformHandle.localScale = Vector3.one;
		wheels[3].deformHandle.localScale = Vector3.one;
		
		// Stays true for 0.8 s after a reset.
		burnoutSound = true;
		skidmarkAlpha = 1.0f;
		yield return new WaitForSeconds(0.8f);
		burnoutSound = false;
		
	}

	void UpdateWheelGraphics(Vector3 relativeVelocity) {
		// Starts at -1 so the first increment indexes skidmarkTime at 0, in step with wheels.
		wheelCount = -1;
		foreach(Wheel w in wheels) {
			wheelCount ++;
			WheelCollider col = w.collider;
			WheelHit  hit=new WheelHit();
			if(col.GetGroundHit(out hit)) { //dont rotate the wheel if its not touching the ground

				// Velocity of the body at the contact point, turned into the wheel graphic's axes
				// for spin and skid calculations.
				w.wheelVelo = r.GetPointVelocity(hit.point); //calculate wheel velocity
				w.groundSpeed = w.wheelGraphic.InverseTransformDirection(w.wheelVelo);
				
				
				//Draw skidmarks
				//x (roll) measures the rotation of the wheel, so we base the skdimarks on forwards slip, not x

				if(skidmarks) {

						//Make sure skidmarks are linear, not too close to each other

						if(skidmarkTime[wheelCount] < 0.02f && w.lastSkidmark != -1) {
							// Marks are rate-limited: while less than 0.02 s has passed and a
							// strip is in progress, time only accumulates. The accumulated time is
							// then used to place the next mark.
							skidmarkTime[wheelCount] += Time.deltaTime;
						}
						else {
							float time = (skidmarkTime[wheelCount] == 0 ? Time.deltaTime : skidmarkTime[wheelCount]);
							skidmarkTime[wheelCount] = 0;

							float handbrakeSlip = (handbrake && (w.driveWheel)) ? w.wheelVelo.magnitude * 0.3f : 0;
							// Any positive throttle overrides this with a fixed 10.
							float skidValue = Mathf.Abs(w.groundSpeed.x) - asymptoteMax;
							if(throttle > 0){ 
								skidValue = 10;  //torque
								Vector3 skidPoint = hit.point;

								// Smoke is emitted only while the shared system is below its
								// particle cap.
								if(smokeParticleSystem.particleCount < smokeParticleSystem.maxParticles){ //max particles
									float emitLifetime = 3f;
									float emitMinDistance = 0.25f;
									float emitSize = (float)smokeParticleSystem.startSize;
									float yMin = 1f;
									float velocityModifier = 0.1f;
									Color emitColor = Color.white;

									// Three presets: after the finish the defaults are kept, under
									// clutch the smoke is denser and longer-lived, and otherwise
									// it is lighter and more carried along by the car's velocity.
									if(m.player_finishedRace){
									} else if(m.clutch){
										emitLifetime = 2f;
										emitMinDistance = 0.3f;
										emitColor.a = 0.6f;
									}else{
										emitLifetime = 0.8f;
										emitMinDistance = 0.5f;
										yMin = 0.45f;

										emitColor.a = 0.25f;
										velocityModifier = 0.8f;
									}

									Vector3 emitPos = skidPoint;
									Vector3 lastEmitPos = w.lastEmitPosition;
									// Clamped to at least emitMinDistance + 0.1, so the loop
									// always emits at least one puff. With 0.5 spacing, a move of
									// 2 gives puffs at offsets 2, 1.5 and 1.0.
									float distanceOffset = Mathf.Clamp((emitPos - lastEmitPos).magnitude, emitMinDistance + 0.1f, 10f);
									Vector3 distanceTraveledNormalized = (lastEmitPos - emitPos).normalized;
									
									// Puffs start at the current contact point and step
									// emitMinDistance apart in the direction of travel.
									Vector3 startPos = emitPos - distanceTraveledNormalized * distanceOffset;
									if(w.driveWheel && throttle > 0f){
										while(distanceOffset > emitMinDistance){
											
											Vector3 randomDelta = new Vector3(UnityEngine.Random.Range(-0.25f, 0.25f), UnityEngine.Random.Range(0.3f, yMin), UnityEngine.Random.Range(-0.75f, -1.5f));
											Vector3 randomVelo = r.velocity*velocityModifier + new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(0.3f, 1f), UnityEngine.Random.Range(-3f, 1f));
											Vector3 rndPos = startPos + distanceTraveledNormalized * distanceOffset + randomDelta;
											smokeParticleSystem.Emit(rndPos, randomVelo, emitSize, emitLifetime, emitColor);
											
											distanceOffset -= emitMinDistance;
										}
									}
								}

								w.lastEmitPosition = skidPoint;
								w.lastEmitTime = Time.time;

								if(w.driveWheel && distanceTraveled < maxDistSkids){
									// With no handbrake and a contact force half the suspension
									// spring, the intensity is (10 × 0.1) × 0.5 = 0.5.
									float intensity = (skidValue * 0.1f + handbrakeSlip)*Mathf.Clamp01(hit.force / col.suspensionSpring.spring);
									// The mark is placed ahead by twice the distance travelled
									// over the accumulated time, and it continues the strip given
									// by lastSkidmark.
									w.lastSkidmark = skidmarks.AddSkidMark(hit.point+ r.velocity*time*2, hit.normal, intensity, 0.6f/*doesnt matter*/,w.lastSkidmark);
								}
							}
						}	
				}


				//Apply the graphics
				if(w.steerWheel) {
					//We rotate the parent object, because some cars have meshes with a different pivot point
					//(So rotating the mesh wouldnt allow them to steer around the right point)
					Vector3 angle = w.wheelGraphic.parent.localEulerAngles;
					// The parent is turned by half the maximum turn, so steer 1 with maximumTurn
					// 15 gives 7.5 degrees.
					angle.z = steer*maximumTurn*0.5f;
					w.wheelGraphic.parent.localEulerAngles = angle;
					// 57.29578 converts radians per second into the degrees that Rotate expects.
					w.tireGraphic.Rotate(Vector3.left * (w.groundSpeed.y/(wheelRadius * 0.77f)) * Time.deltaTime * 57.29578f);
				}
				else {
					if(!handbrake && w.driveWheel) {
						w.tireGraphic.Rotate(Vector3.right * (w.groundSpeed.z/wheelRadius) * Time.deltaTime * 57.29578f);
						if( throttle > 0f && m.prestage ){
							// During prestage, throttle adds a fixed extra spin, shown as a
							// burnout.
							w.tireGraphic.Rotate(Vector3.right * (  80 / wheelRadius) * Time.deltaTime * 57.29578f);
						}
					}
				}
				
			}
			else{
				// Airborne wheels lose 10 percent of their velocity per frame; drive wheels at
				// full throttle drop to zero.
				if(w.steerWheel){ w.wheelVelo *= 0.9f; }
				else{ w.wheelVelo *= 0.9f*(1-throttle);}
				
				if(skidmarks) {

					// -1 ends the current strip, so the next mark after landing starts a new one.
					w.lastSkidmark = -1;
				}
			}
		}
		
	}

	//======================== B A C K     F I R E   &   F L A M E S =====================
	private void UpdateFlames(float _throttle){
		// Any positive throttle shows the flames and the light at full strength, with a random
		// sprite frame each frame.
		if(_throttle>0){
			flameLight.GetComponent<Light>().intensity = 5;
			flames.transform.localScale = FlamesScale;
			
			int rnd = UnityEngine.Random.Range(0, 14);
			foreach(Renderer flameSprite in flameSprites)
				flameSprite.material.mainTextureOffset = flameFrames[rnd];

			if(!revSound) sound.rev();
			revSound = true;
		}else{
			flameLight.GetComponent<Light>().intensity = 0;
			flames.transform.localScale = Vector3.zero;
			revSound = false;
		}
	}

	/* APPLY ENGINE FORCE TO MOTION */
	void ApplyThrottle (bool canDrive , Vector3 relativeVelocity) {
		if(canDrive && throttle > 0 && input && m.crashed == false) {

			float upwards = 0;
			float aerodynamicDrag = 0;
			

			{
				// Steering bleeds forward force: steer 0.2 with the default decay removes 200.
				// Nothing is removed below 50 m/s.
				aerodynamicDrag = steer;
				aerodynamicDrag *= -SteeringSpeedDecay;

				aerodynamicDrag = Mathf.Abs(aerodynamicDrag);
				if(relativeVelocity.magnitude < 50f){
					aerodynamicDrag = 0;
				}
				if(throttle == 0){
					aerodynamicDrag = 0;
				}

			}
			

			// The force is engine power times mass, always positive; for example, 5.3 with a mass
			// of 1000 gives 5300.
			upwards = Mathf.Sign(throttle) * enginePower * r.mass;
			upwards = Mathf.Abs(upwards);


			Vector3 randomKickForce = randomSeed;

			randomKickForce.y = 0;
			randomKickForce.z = Mathf.Abs(randomKickForce.z);
			// Upgrades add to the kick. Power 8 gives 2.7 × 0.341 ≈ 0.92, and anything below 1
			// before scaling becomes 0.341.
			float xKicker = enginePower - baseEnginePower;
			if(xKicker < 1f) xKicker = 1f;
			xKicker *= kickPowerFromUpgrades;

			float kickCheck = randomKickForce.x * xKicker;
			// Large kicks get 20 percent more: seed x 100 with 0.92 gives 92, so the factor
			// becomes about 1.1 and x becomes about 110. The result is then capped to ±130.
			if(kickCheck > 90 || kickCheck < -90){
				xKicker *= 1.2f;
			}

			randomKickForce.x *= xKicker;
			randomKickForce.x = Mathf.Clamp(randomKickForce.x, -130, 130);

			if(m.clutch==false){
				// ForceMode.Acceleration ignores mass. The random kick is added whole each step,
				// while the forward term is scaled by deltaTime.
				r.AddForce(randomKickForce * 0.2f + t.forward * Time.deltaTime * (upwards - aerodynamicDrag),  ForceMode.Acceleration);
				MotorFixUnity5(true);
			}


			int sideways = 0;
			int steering = Mathf.RoundToInt( RandomSteerPower * randomSeed.y);
			// Random.Range takes its bounds in either order, so roll falls anywhere within ±|z| ×
			// RandomRollPower.
			int roll = (int)Mathf.RoundToInt(UnityEngine.Random.Range(randomSeed.z * RandomRollPower, randomSeed.z * -RandomRollPower));

			if(m.crashed) return;

			Vector3 localRotation = t.InverseTransformDirection (r.angularVelocity);
			// Torque against the current local roll rate, so the random roll does not build up.
			float dampRoll = localRotation.z * -1000 * rollDampening;

			if(m.clutch==false){
				r.AddRelativeTorque(sideways, steering, roll + dampRoll);
			}



		}


		// Runs every physics step whether or not throttle was applied.
		ZeroVeloBeforeRace();
	}

	void ZeroVeloBeforeRace(){
		//zero-out velocity before race
		if(m.gameState <= gamestate.raceReady && ! m.player_finishedRace){
			r.velocity = Vector3.zero;
			r.angularVelocity = Vector3.zero;
		}
	}

	//unity5 MoTOR TORQUE UPDATe: https://issuetracker.unity3d.com/issues/torque-stops-getting-applied-to-wheel-collider-when-velocity-is-over-threshold
	public void MotorFixUnity5(bool throttle){
		
		// Gives each wheel collider a tiny motor torque only while throttle is on and the car is
		// almost stopped (below 0.5 m/s), and zero otherwise.
		float motorTorque = 0.0f;

		if (throttle) {
			if(GetComponent<Rigidbody>().velocity.magnitude < 0.5f){
				motorTorque = 0.01f;
			}
		}
		
		foreach (Wheel w in wheels) {
			w.collider.motorTorque = motorTorque;
		}
	}

	/* APPLY STEERING FORCE TO MOTION */
	void ApplySteering (bool canSteer , Vector3 relativeVelocity) {
		
		if(canSteer && m.clutch == false) {
		
			float xSteer = (float)steer;
			// radius = 3 / cos(steer × 30°): steer 0 gives 3, and full steer gives about 3.46.
			float radius = 3.0f / (Mathf.Sin(Mathf.Deg2Rad * (90.0f - (xSteer * extremiumMax))));
			
			//adjust radius to turn quicker at lower speeds
			float turn = EvaluateSpeedToTurn(r.velocity.magnitude); //returns value from degrees to go from min to max
			// Yaw rate is forward speed over radius, capped at ±turn/10. At 50 m/s with full
			// steer, 14.4 is cut to 1.5 when turn is 15.
			float minimumRadius = Mathf.Clamp(relativeVelocity.z / radius, -turn/10, turn/10);
			
			// The transform is rotated directly, in degrees, rather than through torque.
			t.Rotate(Vector3.up * xSteer * Time.deltaTime * minimumRadius * 57.29578f);

		}
	}

	//switches the engine flames particle textures on the fly, when we get a part upgrade (RPC for multiplayer)
	public void setFlameColor(bool red){
		// Applies locally, then mirrors the change to the remote copies in multiplayer.
		if(red){
			setFlamesToRed();
			if(isMultiplayer)
				photonView.RPC("setFlamesToRed", PhotonTargets.Others);
		}else{
			setFlamesToBlue();
			if(isMultiplayer)
				photonView.RPC("setFlamesToBlue", PhotonTargets.Others);
		}
	}

	[PunRPC] private void setFlamesToBlue(){
		flameLight.GetComponent<Light>().color = flameLightBlue;
		
		foreach(Renderer flameSprite in flameSprites)
			flameSprite.material.mainTexture = flamesBlue;
	}

	[PunRPC] private void setFlamesToRed(){
		flameLight.GetComponent<Light>().color = flameLightRed;
		
		foreach(Renderer flameSprite in flameSprites)
			flameSprite.material.mainTexture = flamesRed;
	}

	public void initFlameSprites(){
		// Cleared first so a repeated call does not duplicate entries; flames must already be
		// assigned.
		flameSprites.Clear();
		Renderer[] particleSystems = flames.GetComponentsInChildren<Renderer>();
		foreach(Renderer pRenderer in particleSystems)
			flameSprites.Add(pRenderer);
	}

	public void setFinishLine(){
		// Looks the marker up by its exact object name; FixedUpdate compares the car's z against
		// the stored value.
		finishLine_marker = GameObject.Find("finish line");
		finishLine = finishLine_marker.transform.position.z;
		
	}

	//expose thread tire resize to level up script
	public float setTireHeight{
		get { return currentTireHieght; }
		// Writes the same height to the rear deform handles and the rear colliders; Update
		// overwrites both while racing.
		set { 
			currentTireHieght = value;
			Util.SetLocalScaleY(wheels[2].deformHandle, currentTireHieght); //deformHandle is scaling the axles and wheel colliders
			Util.SetLocalScaleZ(wheels[2].deformHandle, currentTireHieght); //[2] & [3] = rear wheels
			Util.SetLocalScaleY(wheels[3].deformHandle, currentTireHieght);
			Util.SetLocalScaleZ(wheels[3].deformHandle, currentTireHieght);
			
			wheels[2].collider.transform.localScale = Vector3.one * currentTireHieght;
			wheels[3].collider.transform.localScale = Vector3.one * currentTireHieght;
		}
	}

	public IEnumerator fadeSkidmarks(){
		skidmarkAlpha=1.0f;
		// This local t shadows the Transform field inside the coroutine.
		float t = 1f;
		// Alpha fades from 1 to 0 over one second.
		while(t > 0f){
			t -= Time.deltaTime;
			skidmarkAlpha=t;
			yield return 0;
		}
		skidmarkAlpha=0.0f;
	}

	private IEnumerator deployParachute(){
		parachuteMaterial.color =  Color.white;
		parachuteDeployed = true;

		parachute["deploy"].speed = 1f;
		parachute["deployed"].speed = 1f;

		parachute.Play("deploy");
		parachute.PlayQueued("deployed");
		yield return new WaitForSeconds(4.5f);
		
		// If resetParachute ran during the wait, the freshly reset chute is left visible.
		if(parachuteDeployed==false) yield break;

		// Zero alpha hides the chute once the deploy animation has had time to play.
		parachuteMaterial.color = new Color(1f, 1f, 1f, 0f);
	}
	
	private void resetParachute(){
		parachuteDeployed = false;

		parachuteMaterial.color =  Color.white;
		// Speed 0 and time 0 hold both clips on their first frame until deployParachute starts
		// them.
		parachute["deploy"].time = 0;
		parachute["deploy"].speed = 0;
		parachute["deployed"].time = 0;
		parachute["deployed"].speed = 0;
		parachute.Play("deploy");
	}

	public void launch(){
		m.player.chassis.SendMessage("launchAnim");
	}

//
//============================= P R I V A T E     F U N C S ===================================

	/* METHODS */
	//randomize # for car craziness
	private void resetRandomSeed(){
		// Int Random.Range excludes the maximum, so each component is a whole number from -100 to
		// 99.
		int range = Mathf.RoundToInt(100f);
		randomSeed.x = UnityEngine.Random.Range(-range, range);
		randomSeed.y = UnityEngine.Random.Range(-range, range);
		randomSeed.z = UnityEngine.Random.Range(-range, range);
	}
	
	void SetupCenterOfMass() {
		if (centerOfMass != null)
			r.centerOfMass = centerOfMass.localPosition;
	}

	void SetUpSkidmarks() {
		// Skid marks and smoke need a Skidmarks object in the scene; without one, skidmarks stays
		// null and UpdateWheelGraphics skips drawing.
		if(FindObjectOfType(typeof(Skidmarks))) {
			skidmarks = FindObjectOfType<Skidmarks>();
			smokeParticleSystem = skidmarks.GetComponentInChildren<ParticleSystem>();
		}else Debug.Log("No skidmarks object found. Skidmarks will not be drawn");
		
		// Fixed at four slots, one per wheel in the order of wheels.
		skidmarkTime = new float[4];

		for(int i = 0; i < skidmarkTime.Length; i++) {
			skidmarkTime[i] = 0;
		}
		
	}

	//read input
	void GetInput () {
		
		// Throttle is on or off: any vertical axis value or a pressed touch pedal gives 1.
		if(Input.GetAxis ("Vertical") != 0 || GUI_throttle){ 
			throttle = 1.0f; 
		}
		else { 
			throttle = 0; 
		}

		// Either tilt or touch provides the base value. Touch 0.1 at sensitivity 1 gives 0.7 after
		// the ×7, and the keyboard axis is then added and the sum clamped to ±1.
		float xSteer = GameManager.Instance.tiltSteering?Input.acceleration.x*tiltMulitplier : GUI_steer;
		xSteer *= GameManager.Instance.SteeringSensitivity;
		steer = xSteer*7f + Input.GetAxis ("Horizontal");
		steer = Mathf.Clamp(steer, -1f, 1f);

	}

	public void SetTouchSteerValue(float value) {
		// A raw value of 5 becomes 0.5, and anything beyond ±10 saturates.
		value *= 0.1f;
		GUI_steer = Mathf.Clamp(value, -1.0f, 1.0f);
	}

	public void setPedalState(bool state){
		GUI_throttle = state;
		
		if(isMultiplayer){
			// Sent to the other clients so that the remote copies' flames follow the pedal.
			photonView.RPC("setNetworkPedalState", PhotonTargets.Others, state);
		}
	}


	[PunRPC] private void setNetworkPedalState(bool state){
		GUI_throttle = state;
	}
	
	void Check_If_Car_Is_Flipped() {
		// Local z between 80 and 280 degrees means the car has rolled more than 80 degrees to
		// either side.
		if(t.localEulerAngles.z > 80.0f && t.localEulerAngles.z < 280.0f) {
			resetTimer += Time.deltaTime;
		}else resetTimer = 0;
		
		//if car has been upside down for longer than resetTime, reset the race
		if(resetTimer > resetTime && m.crashed == false) {
			// The reset call repeats each frame while the car stays over and m.crashed is false.
			if(m.gameMode == gamemode.singleplayer) m.resetSingleplayerRace();
			else m.resetMultiplayerRace(true);
			Debug.Log ("rollover decteted, resetting....");
		}		
	}
	
	void FlipCar() {
		// LookRotation with only a forward vector keeps the heading and restores world up.
		t.rotation = Quaternion.LookRotation(t.forward);
		t.position += Vector3.up*0.5f;
		
		r.velocity = Vector3.zero;
		r.angularVelocity = Vector3.zero;
		resetTimer = 0.0f;
	}

	void UpdateDrag(Vector3 relativeVelocity) {
		// Quadratic drag against local velocity: a forward speed of 40 gives -1600 before
		// dragMultiplier.
		Vector3 newDrag = new Vector3( -relativeVelocity.x*Mathf.Abs(relativeVelocity.x), -relativeVelocity.y*Mathf.Abs(relativeVelocity.y) , -relativeVelocity.z*Mathf.Abs(relativeVelocity.z));
		newDrag = Vector3.Scale( dragMultiplier , newDrag);
		// Sideways drag is scaled by topSpeed over current speed and dropped below 5 m/s sideways.
		// At zero speed, x is also zero and gets reset here.
		newDrag.x *= topSpeed/relativeVelocity.magnitude;
		if(Mathf.Abs(relativeVelocity.x) < 5f) {
			newDrag.x = 0;
		}
		if(m.clutch==false){
			r.AddForce(t.TransformDirection(newDrag)*r.mass*Time.deltaTime);
		}
	}

	void UpdateFriction(Vector3 relativeVelocity) {
		// WheelFrictionCurve is a struct, so the curves are filled in here and then assigned whole
		// to each collider every physics step.
		wfcForward.extremumSlip = 0.4f;
		wfcForward.extremumValue = 1.0f;
		wfcForward.asymptoteSlip = 0.8f;
		wfcForward.asymptoteValue = 0.5f;
		wfcForward.stiffness = 1.0f;
		
		wfcSideway.extremumSlip = 0.2f;
		wfcSideway.extremumValue = 1f;
		wfcSideway.asymptoteSlip = 0.5f;
		wfcSideway.asymptoteValue = 0.75f;
		wfcSideway.stiffness = 1.0f;

		foreach(Wheel w in wheels) {
			w.collider.forwardFriction = wfcForward;
			w.collider.sidewaysFriction = wfcSideway;
		}
	}

	//=====================================================
	void CalculateState() {
		// Steering needs at least one grounded steer wheel, and driving needs at least one
		// grounded drive wheel.
		canDrive = false;
		canSteer = false;
		
		foreach(Wheel w in wheels) {
			if(w.collider.isGrounded) {
				
				if(w.steerWheel) {
					canSteer = true;
				}
				if(w.driveWheel) {
					canDrive = true;
				}
			}
		}
	}
	
	float Convert_Miles_Per_Hour_To_Meters_Per_Second(float value) {
		return (value * 0.44704f);
	}
	
	float Convert_Meters_Per_Second_To_Miles_Per_Hour(float value){
		return (value * 2.2369363f);
	}
	
	bool HaveTheSameSign(float first , float second) {
		// Mathf.Sign returns 1 for zero, so zero counts as positive here.
		if(Mathf.Sign(first) == Mathf.Sign(second)) {
			return true;
		}
		else {
			return false;
		}   
	}
	
	float EvaluateSpeedToTurn(float speed) {
		// With topSpeed at 71.5 m/s, the turn is 15 at standstill, 12.5 at about 17.9 m/s, and 10
		// above about 35.8 m/s.
		if (speed > topSpeed/2) {
			return minimumTurn;
		} else {
			float steering = (1.0f - (speed / (topSpeed/2)));
			return (minimumTurn + (steering * (maximumTurn - minimumTurn)));
		}
	}
	
	float EvaluateNormPower(float normPower) {
		// Falls steeply up to 1 and gently after it: 0 gives 10, 0.5 gives 5.5, 1 gives 1.0, and 2
		// gives 0.1.
		if (normPower < 1.0f) {
			return 10.0f - (normPower * 9.0f);
		} else {
			return 1.9f - (normPower * 0.9f);
		}
	}

}
