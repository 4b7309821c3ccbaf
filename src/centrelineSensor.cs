using UnityEngine;

public class centrelineSensor : MonoBehaviour
{
	void OnTriggerEnter(Collider other){
		
		// Layer 10 is the layer this sensor reacts to; other colliders are ignored.
		if(other.gameObject.layer == 10){//if player hits a exit point
			
			// The player is only disqualified once, so the UI is only notified on the first
			// crossing.
			if(GameManager.Instance.player.isDisqualified){//already been caught
				return;
			}
			
			GameManager.Instance.player.isDisqualified = true;
			UIManager.Instance.crossCentreline();
			
			Debug.Log("crossed the centre-line");
		}
	}
}
