/*
 * Options screen: opening copies the game center, tutorial, sound and tilt steering states into
 * UIManager's first four checkboxes and shows the steering sensitivity. The plus and minus buttons
 * step sensitivity by 0.01, then clamp it to 0.5–1.5 and print it as a percentage. Back or Escape
 * saves preferences and returns to the main menu.
 */
using UnityEngine;

public class UIOptionsMenu : MonoBehaviour
{
	private const float STEERING_SENSITIVTY_MIN = 0.5f;
	private const float STEERING_SENSITIVTY_MAX = 1.5f;
	private const float STEERING_SENSITIVTY_INCREMENT = 0.01f;
	public UILabel sensitivityLabel;
	
	public void Open ()
	{
		gameObject.SetActive(true);
		Refresh();
	}
	
	public void Close ()
	{
		gameObject.SetActive(false);
	}
	
	private void Refresh()
	{
		UIManager.Instance.checkboxes[0].isChecked = GameManager.Instance.gamecenter_active;
		UIManager.Instance.checkboxes[1].isChecked = GameManager.Instance.tutorial;
		// Sound shows as on for any listener volume above zero.
		UIManager.Instance.checkboxes[2].isChecked = AudioListener.volume > 0;
		UIManager.Instance.checkboxes[3].isChecked = GameManager.Instance.tiltSteering;
		OnSensitivityChange();
	}
	
	public void OnBackBtn ()
	{
		GameManager.Instance.savePrefs();
		UIManager.Instance.mainmenu.open();
		Close();
	}
	
	public void OnSensitivityPlus()
	{
		GameManager.Instance.SteeringSensitivity += STEERING_SENSITIVTY_INCREMENT;
		OnSensitivityChange();
	}
	
	public void OnSensitivityMinus()
	{
		GameManager.Instance.SteeringSensitivity -= STEERING_SENSITIVTY_INCREMENT;
		OnSensitivityChange();
	}
	
	private void OnSensitivityChange()
	{
		// Clamping after every step holds repeated presses at the limits, e.g. 1.50 + 0.01 = 1.51
		// is clamped back to 1.5.
		GameManager.Instance.SteeringSensitivity = Mathf.Clamp(GameManager.Instance.SteeringSensitivity,
		                                                       STEERING_SENSITIVTY_MIN,
		                                                       STEERING_SENSITIVTY_MAX);
		// Scaling by 100 and rounding turns 0.87 into 87, so the label reads 87%; rounding also
		// hides float drift from repeated 0.01 steps.
		int steeringSensitivityAsInteger = Mathf.RoundToInt(GameManager.Instance.SteeringSensitivity * 100);
		string sensString = (steeringSensitivityAsInteger + "%");
		sensitivityLabel.text = sensString;
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) 
		   && !UIManager.Instance.confirmPurchasePopup.gameObject.activeInHierarchy
		   && !UIManager.Instance.buyCashMenu.gameObject.activeInHierarchy
		   && !UIManager.Instance.notEnoughCreditsPopup.gameObject.activeInHierarchy)
		{
			OnBackBtn();
		}
	}
}
