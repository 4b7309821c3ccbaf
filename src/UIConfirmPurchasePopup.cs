using UnityEngine;

/// <summary>
/// Shows or hides the popup from inspector events.
/// </summary>
public class UIConfirmPurchasePopup : MonoBehaviour
{	
	public void Open()	// attached as a listener to events in the inspector
	{
		gameObject.SetActive( true );
	}


	public void Close()	// attached as a listener to events in the inspector
	{
		gameObject.SetActive( false );
	}


}
