/*
 * On load, hands this track's spawn points, skipping empty slots, and two reaction scoreboard
 * labels to the game and UI managers, clearing the labels first.
 */
using UnityEngine;

public class trackInit : MonoBehaviour
{
	public Transform[] spawnPoint;
	public UILabel[] scoreboard_reaction;
	
	void Awake(){
	
		for(int i = 0; i < spawnPoint.Length; i++){
			if(spawnPoint[i]){
				GameManager.Instance.spawnPoint[i] = spawnPoint[i];
			}
		}
		
		scoreboard_reaction[0].text = string.Empty;
		scoreboard_reaction[1].text = string.Empty;
		
		UIManager.Instance.scoreboard_reaction[0] = scoreboard_reaction[0];
		UIManager.Instance.scoreboard_reaction[1] = scoreboard_reaction[1];
	}
}
