using UnityEngine;
using Prime31;

public static class GameServices {
	
	#region Public
	// Creates a portal between Unity and Game Services. Call this before anything else.
	public static void Init() {
		// Create and initialize the Game Services event listener (normally occurs once).
		GameObject go = new GameObject();
		// A dedicated object hosts the listener so authentication callbacks reach Unity code.
		go.name = "Game Services Event Listener";
		go.AddComponent<GameServicesEventListener>();

		Login();
	}
	
	// Uploads leaderboard scores and newly completed achievements.
	public static void Submit() {
		bool isActive = GameManager.Instance.gamecenter_active;
		// Nothing is sent while game services are switched off in settings or the player is signed
		// out.
		if (isActive == false || IsAuthenticated() == false) {
			return;
		}
		
		// Leaderboards are reported before achievements are checked.
		Leaderboards.Report();

		Achievements.CheckForCompletion();
	}
	
	public static void ShowNativePopup() {
		// If signed in, show popup list of leaderboards. Otherwise, login.
		if (IsAuthenticated()) {
			Leaderboards.ShowNativePopup();
		}
		else {
			// Asking for leaderboards while signed out starts sign-in instead.
			Login();
		}
	}
	#endregion

	#region Event Subscriptions
	// Called from GameServicesEventListener after user is authenticated.
	public static void OnPlayerAuthenticated() {
		GameManager.Instance.player.playername = LocalPlayerName();
		
		// An empty service name is replaced by the fallback name so the saved name is never blank.
		if (string.IsNullOrEmpty(GameManager.Instance.player.playername)) {
			// Couldn't get player name so grab from temp name.
			GameManager.Instance.player.playername = GameManager.Instance.fallbackPlayername;
		}
		
		GameManager.Instance.savePrefs();
	}
	#endregion
	
	#region Private (Plugin Wrappers)
	public static void Login() {
		PlayGameServices.authenticate();
	}
	
	public static bool IsAuthenticated() {
		return PlayGameServices.isSignedIn();
	}

	public static string LocalPlayerName() {
		return PlayGameServices.getLocalPlayerInfo().name;
	}
	
	public static string localPlayerId() {
		return PlayGameServices.getLocalPlayerInfo().playerId;
	}
	#endregion
}

public class GameServicesEventListener : MonoBehaviour {
	
	#region Event Dispatchers	
	void OnEnable(){
		// Prevent garbage collection and continue to hold script without a scene.
		DontDestroyOnLoad(gameObject);
		
		// Listen to authentication events.
		SubscribeEvents();
	}
	
	/// <summary>
	/// Unsubscribing stops the static event from keeping a reference to a disabled listener.
	/// </summary>
	void OnDisable(){
		UnsubscribeEvents();
	}

	void SubscribeEvents() {
		GPGManager.authenticationSucceededEvent += OnPlayerAuthenticated;
	}
	
	void UnsubscribeEvents() {
		GPGManager.authenticationSucceededEvent -= OnPlayerAuthenticated;
	}
	#endregion
	
	#region Event Subscriptions
	private void OnPlayerAuthenticated(string playerId) {
		GameServices.OnPlayerAuthenticated();
	}
	#endregion
}
