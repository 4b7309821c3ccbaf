/*
 * Plays a vehicle's engine and event sounds by adding one audio source per sound to its own
 * object. The take-off sound stays at full volume while the throttle is on, fades out once it is
 * released and is cut on a crash. Burnout gets its own decaying volume during prestage. Remote
 * vehicles skip the throttle logic.
 */
using UnityEngine;
using System.Collections;

public class soundController : MonoBehaviour {	
	
	vehicleControllerScript car;
	bool fadeOutCalled = false;
	
	public AudioClip takeOffSound;
	AudioSource takeOffaudio;
	
	public AudioClip revSound;
	AudioSource revAudio;
	
	public AudioClip crashSound;
	AudioSource crashAudio;
	
	public AudioClip smallCrashSound;
	AudioSource smallCrashAudio;
	
	public AudioClip burnoutSound;
	AudioSource burnoutAudio;
	
	public AudioClip winFinalCheer;
	AudioSource winFinalCheerAudio;
	
	public bool isRemoteVehicle = false;

	// Use this for initialization
	void Awake () {	
		
		//get the car script component
		car = (this.gameObject.GetComponent<vehicleControllerScript>()) as vehicleControllerScript;
		
		//create audio sources
		takeOffaudio = gameObject.AddComponent<AudioSource>();	
		takeOffaudio.loop = false;
		takeOffaudio.playOnAwake = false;
		takeOffaudio.clip = takeOffSound;
		takeOffaudio.volume = 1f;
		
		revAudio = gameObject.AddComponent<AudioSource>();	
		revAudio.loop = false;
		revAudio.playOnAwake = false;
		revAudio.clip = revSound;
		revAudio.volume = 1f;
		revAudio.minDistance = 30f;
		
		crashAudio = gameObject.AddComponent<AudioSource>();	
		crashAudio.loop = false;
		crashAudio.playOnAwake = false;
		crashAudio.clip = crashSound;
		crashAudio.volume = 1f;
		crashAudio.minDistance = 30f;
		
		smallCrashAudio = gameObject.AddComponent<AudioSource>();	
		smallCrashAudio.loop = false;
		smallCrashAudio.playOnAwake = false;
		smallCrashAudio.clip = crashSound;
		smallCrashAudio.volume = 1f;
		smallCrashAudio.minDistance = 30f;
		
		burnoutAudio = gameObject.AddComponent<AudioSource>();	
		burnoutAudio.loop = false;
		burnoutAudio.playOnAwake = false;
		burnoutAudio.clip = crashSound;
		burnoutAudio.volume = 1f;
		burnoutAudio.minDistance = 30f;
		
		winFinalCheerAudio = gameObject.AddComponent<AudioSource>();	
		winFinalCheerAudio.loop = false;
		winFinalCheerAudio.playOnAwake = false;
		winFinalCheerAudio.clip = winFinalCheer;
		winFinalCheerAudio.volume = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Remote vehicles have no local throttle to follow, so their take-off sound stays at full
		// volume.
		if(isRemoteVehicle){
			takeOffaudio.volume = 1f;
			return;
		}
		
		if(car.throttle > 0f){//if the player is on the throttle 
			takeOffaudio.volume = 1f;
			// Clearing the flag lets the next throttle release start a fresh fade.
			fadeOutCalled = false;
		}else{//the player is not one the throttle
			if(!fadeOutCalled){//volume fade has not been initiated
				StartCoroutine(fadeOut());
				fadeOutCalled = true;
			}
		}
		
		// This check runs after the throttle branch, so a crash mutes the sound even on frames
		// where the throttle set it back to full.
		if(GameManager.Instance.crashed){
			takeOffaudio.volume = 0;//cut the sound straight away
			fadeOutCalled = true;
		}
	}
	
	
	/* ----------------------------------------------------------- SOUNDS */
	public void takeOff(){
		burnoutAudio.volume = 0;
		takeOffaudio.Play();
	}
	
	/// <summary>
	/// Lerps from 1 to 0 over about one second of frame time, so at timer 0.5 the volume is 0.5. It
	/// stops early if the throttle comes back or a crash happens.
	/// </summary>
	IEnumerator fadeOut(){
		float timer = 0f;
		while(timer < 1.0f && car.throttle == 0){
			if(GameManager.Instance.crashed){//cut the sound straight away
				yield break;	
			}
			takeOffaudio.volume = Mathf.Lerp(1f, 0f, timer);
			timer += Time.deltaTime;//update the timer
			yield return null;
		}
	}//fadeOut
	
	public void rev(){
		revAudio.PlayOneShot(revSound);
	}
	
	public void winFinal(){
		
		winFinalCheerAudio.PlayOneShot(winFinalCheer);
	}
	
	void crash(){
		crashAudio.PlayOneShot(crashSound);
	}
	
	public void smallCrash(){
		smallCrashAudio.PlayOneShot(smallCrashSound);
	}
	
	/* ----------------------------------------------------------- BURNOUT SOUNDS */
	
	public IEnumerator burnout(){
		burnoutAudio.volume = 1f;
		burnoutAudio.PlayOneShot(burnoutSound);
		
		float volume = 1.0f;
		while(GameManager.Instance.prestage){
			// Each frame moves the volume 10 percent of the way to zero, giving 1, 0.9, 0.81 and
			// so on, and full throttle puts it back to 1. The loop ends when prestage clears, and
			// callers must start it with StartCoroutine.
			volume = Mathf.Lerp(volume, 0f, 0.1f);
			if(car.throttle == 1){
				volume = 1f;
			}
			burnoutAudio.volume = volume;
			yield return null;
		}
	}
}
