using UnityEngine;
using System.Collections;

/// <summary>
/// Driving camera 0: stays distance behind and height above the player's car, swinging round
/// behind it with a damped angle, and looks at it. LookAtForward swings it down the track (+z).
/// </summary>
public class CAM_SmoothFollow : MonoBehaviour {
	
	public float distance = 10.0f;
	public float height = 3.0f;
	public bool lookForward = false;
	
	private float rotationDamping = 3.0f;
	private float turnTime = 0.5f;
	private float currentAngle = 0f;
	
	void LateUpdate(){
		GameManager m = GameManager.Instance;
		if(m == null || m.player == null || m.player.go == null) return;
		
		Transform target = m.player.go.transform;
		
		// While looking forward the coroutine drives the angle instead.
		if(!lookForward){
			float delta = wrapAngle(target.eulerAngles.y - currentAngle);
			currentAngle += delta * Mathf.Clamp01(rotationDamping * Time.deltaTime);
		}
		
		Vector3 pos = target.position - Quaternion.Euler(0f, currentAngle, 0f) * Vector3.forward * distance;
		pos.y = target.position.y + height;
		
		transform.position = pos;
		transform.rotation = Quaternion.LookRotation(target.position - pos);
	}
	
	public void LookAtForward(){
		lookForward = true;
		StopCoroutine("turnForward");
		StartCoroutine("turnForward");
	}
	
	private IEnumerator turnForward(){
		float startAngle = wrapAngle(currentAngle);
		float time = 0f;
		
		while(time < turnTime){
			time += Time.deltaTime;
			currentAngle = Mathf.Lerp(startAngle, 0f, time / turnTime);
			yield return null;
		}
		
		currentAngle = 0f;
		lookForward = false;
	}
	
	// -180..180
	private float wrapAngle(float angle){
		angle %= 360f;
		if(angle > 180f) angle -= 360f;
		if(angle < -180f) angle += 360f;
		return angle;
	}
}
