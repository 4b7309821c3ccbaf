/*
 * In-race heads-up panel that shows touch steering buttons only when tilt steering is off and
 * forwards their presses to the player's controller. It pauses on Escape or joystick button 7, or
 * when the app is backgrounded in singleplayer. A singleplayer pause freezes time through
 * Time.timeScale, while multiplayer only shows a leave prompt; resuming sets timeScale back to 1.
 */
using UnityEngine;

public class UIHUD : MonoBehaviour
{
	public GameObject androidPauseMenu;
	public UILabel androidPauseMenuLabel;
	public GameObject touchSteeringButtons;
	
	public void Init ()
	{
		gameObject.SetActive (false);
		androidPauseMenu.SetActive (false);
	}
	public void Open()
	{
		touchSteeringButtons.SetActive(!GameManager.Instance.tiltSteering);
		gameObject.SetActive(true);
	}
	public void Close()
	{
		gameObject.SetActive(false);
	}
	
	private void OnApplicationPause(bool paused)
	{
		
		// Backgrounding during multiplayer does nothing here, so the race keeps running.
		if(paused && GameManager.Instance.gameMode == gamemode.singleplayer)
		{
			PauseGame();
		}
	}
	
	private void PauseGame()
	{
		if(GameManager.Instance.gameMode == gamemode.multiplayer)
		{
			androidPauseMenuLabel.text = "LEAVE?";
		}
		else
		{
			androidPauseMenuLabel.text = "PAUSED";
			Time.timeScale = 0;
		}
		androidPauseMenu.SetActive(true);
	}
	
	private void UnPauseGame()
	{
		androidPauseMenu.SetActive(false);
		// In multiplayer timeScale was never changed, so setting it to 1 leaves normal speed as it
		// was.
		Time.timeScale = 1;
	}
	
	public void OnPauseBtn ()
	{
		PauseGame();
	}
	
	public void OnResumeBtn ()
	{
		UnPauseGame();
	}
	
	public void OnExitBtn ()
	{
		// Unpausing first puts timeScale back to 1 before UIManager.pauseBTN runs.
		UnPauseGame();
		UIManager.Instance.pauseBTN();
	}
	
	public void OnTouchSteerLeftPress()
	{
		// The null check skips input when the player has no controller; the release handlers send
		// 0 so steering returns to centre.
		if(GameManager.Instance.player.controller != null)
		{
			GameManager.Instance.player.controller.SetTouchSteerValue(-1f);
		}
	}
	
	public void OnTouchSteerLeftRelease()
	{
		if(GameManager.Instance.player.controller != null)
		{
			GameManager.Instance.player.controller.SetTouchSteerValue(0f);
		}
	}
	
	public void OnTouchSteerRightPress()
	{
		if(GameManager.Instance.player.controller != null)
		{
			GameManager.Instance.player.controller.SetTouchSteerValue(1f);
		}
	}
	
	public void OnTouchSteerRightRelease()
	{
		if(GameManager.Instance.player.controller != null)
		{
			GameManager.Instance.player.controller.SetTouchSteerValue(0f);
		}
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.JoystickButton7))
		{
			// Escape toggles: it resumes when the pause menu is up, and otherwise pauses unless
			// the purchase or credits popup is showing.
			if(androidPauseMenu.activeInHierarchy)
			{
				OnResumeBtn();
			}
			else if(!UIManager.Instance.confirmPurchasePopup.gameObject.activeInHierarchy
			   && !UIManager.Instance.notEnoughCreditsPopup.gameObject.activeInHierarchy)
			{
				OnPauseBtn();
			}
		}
	}
}
