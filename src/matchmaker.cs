using UnityEngine;
using System.Collections;

/// <summary>
/// Finds a two-player Photon room by joining a random room, or creating one when none is free, and
/// retries connecting and waiting on timeouts.
/// </summary>
public class matchmaker : Photon.MonoBehaviour{
	
	public bool matchmaking = false;
	
	//UI feedback
	void feedback(string message){
		UIManager.Instance.setFeedback(message);
	}
	void feedbackAddLine(string message){
		UIManager.Instance.feedbackAddLine(message);
	}
	void debug(string message){
		UIManager.Instance.setDebug(message);
	}
	
	void Update(){
		
		if(matchmaking){
			if(!PhotonNetwork.connected){
				return;
			}
			UIManager.Instance.updatePlayerCount(PhotonNetwork.countOfPlayers);//probably not the most effecient
		}
	}//Update
	
	//try a set amount of times to connect to the network, if failed, cancel matchmaking
	IEnumerator connectToNetwork(){
		int attempts = 0;
		const int MAX_ATTEMPTS = 10;
		// Gives up after 10 attempts at 3 seconds each, about 30 seconds in all, then cancels
		// matchmaking.
		while(attempts < MAX_ATTEMPTS){	
			if(PhotonNetwork.connected){
				yield break;
			}
			
			// Stops retrying once matchmaking has been cancelled elsewhere.
			if(!matchmaking){
				yield break;
			}
				
			debug("attempting to connect to photon network...");
			PhotonNetwork.ConnectUsingSettings("v1.9");//server and game ver
			yield return new WaitForSeconds(3f);//3 seconds per attempt
			attempts++;
		}
		
		// The last attempt may have connected during its wait.
		if(PhotonNetwork.connected){
			yield break;
		}
		
		//exceeded attempts
		feedback("   NO CONNECTION TRY AGAIN");
		cancelMatchmaker();
	}//connectToNetwork
	
	void OnFailedToConnectToPhoton(){
		Debug.Log("OnFailedToConnectToPhoton");
	}
	
	/** MATCHMAKING **/
	
	public void StartMatchmaker(){
		StartCoroutine(startMatchmaker());
	}
	IEnumerator startMatchmaker(){
		
		matchmaking = true;
		StartCoroutine(feedbackLookingForPlayer());
		
		if(!PhotonNetwork.connected){
			yield return StartCoroutine(connectToNetwork());
		}
		
		//we are connected AND in a room
		if(PhotonNetwork.room!= null){
			
			// Leaving an old room makes Photon reconnect to the master server; matchmaking has to
			// be started again after that.
			PhotonNetwork.LeaveRoom();
			yield break;
		}
		
		// JoinRandomRoom fails unless the client has fully reached the Connected state.
		while(PhotonNetwork.connectionState != ConnectionState.Connected){
			Debug.Log("waiting for network connection....");
			yield return null;
		}
		
		PhotonNetwork.JoinRandomRoom();//join a room OR OnPhotonRandomJoinFailed
		
		Debug.Log("matchmaker.startMatchmaker() completed.");
	}
	 
	public void cancelMatchmaker(){
		matchmaking = false;
		PhotonNetwork.Disconnect();
		// This also stops the retry loop and the searching animation.
		StopAllCoroutines();
	}//called when clicked while searching for match
	
	// DISCONNECTION
	void OnPhotonPlayerDisconnected(PhotonPlayer player){
		
		//player has left the mutliplayer race somehow
		//if player has not crossed the finish line, reset the race
		if(GameManager.Instance.localGameStateIndex() < 3){
			
			GameManager.Instance.resetMultiplayerRace(true);
		}else{//player has stopped playing at race end, make him lose
			GameManager.Instance.networkPlayer.isDisqualified = true;
			GameManager.Instance.networkPlayerState = gamestate.finished;
		}
	}//OnPhotonPlayerDisconnected
	
	void OnConnectedToPhoton(){
		PhotonNetwork.playerName = GameManager.Instance.player.playername;
	}
	
	void OnDisconnectedFromPhoton(){
		if(matchmaking){
			StartCoroutine(connectToNetwork());
		}
	}//photon has disconnected automatically
	
	void OnPhotonRandomJoinFailed(){
		if(matchmaking){
			CreateNewRoom();
		}
	}//matchmaking unsuccessful, there are no rooms or all are full
	
	void CreateNewRoom(){
		// maxPlayers of 2 makes a random join fail once the room is full, which sends later
		// players to make their own rooms.
		RoomOptions roomOptions = new RoomOptions(){ isVisible = true, isOpen = true, maxPlayers = 2 };
		PhotonNetwork.CreateRoom(null, roomOptions, null);
	}//Create a room for other players to find
	
	void OnPhotonCreateRoomFailed(){
		if(matchmaking){
			PhotonNetwork.JoinRandomRoom();
		}
	}
	
	IEnumerator OnCreatedRoom(){
		if(!matchmaking){
			yield break;
		}
		//if no player has joined after set time, backout and try again
		const int MAX_TIMEOUT = 3;
		int timeout = 0;
		// Waits 3 times for 2 to 4 seconds each (Random.Range with ints excludes 5), then leaves
		// an empty room. The random wait makes it less likely that two searching players keep
		// leaving their rooms at the same time.
		while(timeout < MAX_TIMEOUT){
			yield return new WaitForSeconds(Random.Range(2,5));
			
			if(PhotonNetwork.room == null){//use created a room but then jumped into a friend
				yield break;
			}
			
			if(PhotonNetwork.room.playerCount > 1){
				yield break; 
			}
			timeout++;
		}
		if(PhotonNetwork.room != null){
			PhotonNetwork.LeaveRoom();
		}
	}
	
	IEnumerator OnJoinedRoom(){//joined a room with an open spot
		
		while(PhotonNetwork.otherPlayers.Length < 1){
			debug("In a roomanager.Instance. Waiting for opponent...");
			
			yield return new WaitForSeconds(0.2f);
			
			if(PhotonNetwork.room == null){
				yield break;
			}
		}
		debug("opponent has joined. Initialising race...");
		
		matchmaking = false;
		feedback("              CONNECTING...");
		
		// Close this room so no one else can join the room
		PhotonNetwork.room.open = false;
		
		//Wait until Instantiate has been called on all clients.
		PhotonNetwork.isMessageQueueRunning = false;
		
		UIManager.Instance.isRestartButtonActive = false;
		
		Application.LoadLevel("game");
	}
	
	IEnumerator OnLevelWasLoaded(int level){
		
		//Wait for all scenes the be fully loaded on all clients before sending RPCs.
		PhotonNetwork.isMessageQueueRunning = true;
		
		// Only scene index 3 starts the networked race; loading any other level just starts the
		// queue again.
		if(level == 3){
			
			//when a player gets reconnected (or joins) after a disconnect,
			//they recieve multiple copies of other players RPCs. This is a Photon issue
			
			yield return new WaitForSeconds(1f);//1 second fixed the issue for 1 user, seems flakey
			//note, some devices might have great lag and true issue returns
			
			while(PhotonNetwork.connectionStateDetailed != PeerState.Joined){
			
				// If the opponent leaves before the state reaches Joined, the race is reset rather
				// than started.
				if(PhotonNetwork.otherPlayers.Length < 1){
					GameManager.Instance.resetMultiplayerRace(false);
					yield break;
				}
				yield return null;
			}
			
			debug("Initialisation successful. Starting race...");
			GameManager.Instance.init_networkplayer();
		}
	}//when a level is loaded. This is used as a checkpoint for all local instances to wait until
	//all other players are ready
	
	IEnumerator feedbackLookingForPlayer(){
		// Cycles through 0 to 3 dots every 0.5 seconds and checks after each wait so the text
		// stops soon after matchmaking ends.
		while(matchmaking){
			float delay = 0.5f;
			
			feedback("   searching for opponent");
			yield return new WaitForSeconds(delay);
			if(!matchmaking){
				yield break;
			}
			
			feedback("   searching for opponent.");
			yield return new WaitForSeconds(delay);
			if(!matchmaking){
				yield break;
			}
			
			feedback("   searching for opponent..");
			yield return new WaitForSeconds(delay);
			if(!matchmaking){
				yield break;
			}
			
			feedback("   searching for opponent...");
			yield return new WaitForSeconds(delay);
		}
	}
	
}//multiplayer class
