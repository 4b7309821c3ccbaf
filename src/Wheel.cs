using UnityEngine;
[System.Serializable]
public class Wheel {
	public WheelCollider collider;			// Wheel collider object
	public Transform wheelGraphic;			// Wheel mesh
	public Transform tireGraphic;			// Tire mesh
	public bool driveWheel = false;			// Wheel gets drive power
	public bool steerWheel = false;			// Wheel gets steer angle
	public Transform deformHandle;			// Handle position for ground deformation
	
	// Skidmarking
	public int lastSkidmark = -1;			// Keeps track of skidmarks
	/// <summary>
	/// Initializers run on construction; values set in the Inspector replace them on
	/// deserialization.
	/// </summary>
	public Vector3 lastEmitPosition = Vector3.zero;
	public float lastEmitTime = 1;
	
	public Vector3 wheelVelo = Vector3.zero;// Used to calculate speed of ground contact point
	public Vector3 groundSpeed = Vector3.zero; // Keeps track of how fast wheels are sliding over the ground
}
