using UnityEngine;

/// <summary>
/// Lets the player confirm or cancel quitting the app.
/// </summary>
public class UIAndroidQuitPopup : MonoBehaviour
{

	public void Open()	// attached as a listener to events in the inspector
	{
		gameObject.SetActive( true );
	}


	public void Close()	// attached as a listener to events in the inspector
	{
		gameObject.SetActive( false );
	}


	public void OnYesBtn()
	{
		// Application.Quit does nothing in the editor.
		Application.Quit();
	}


	public void OnNoBtn()
	{
		Close();
	}

}
