/*
 * Shows or hides the not-enough-credits popup by toggling its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINotEnoughCreditsPopup : MonoBehaviour
{
	public void Open()
	{
		gameObject.SetActive(true);
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
	}
}
