/*
 * Keeps the TweenColor on this object disabled from Awake until delay seconds have passed (1.75 by
 * default), then enables it so the tween starts.
 */
using UnityEngine;
using System.Collections;

public class delayCallTweenColor : MonoBehaviour {

	private TweenColor _TweenColor;
	public  float delay = 1.75f;
	// Use this for initialization
	void Awake () {
		_TweenColor = GetComponent<TweenColor>();
		_TweenColor.enabled = false;
		
		StartCoroutine(delayedCall(delay));
	}

	private IEnumerator delayedCall(float seconds) {
		yield return new WaitForSeconds(seconds);
		_TweenColor.enabled = true;
	}
}
