/*
 * Purchase progress popup with two faces. Connecting animates dots on the connecting label.
 * Cancelled stops that animation and shows the failure message and the close button. The delayed
 * SetAsCancelled shows the connecting face first, then switches to cancelled after the delay if
 * the popup is still active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIprocessingPurchasePopup : MonoBehaviour {
	
	public UILabel connectingLabel;
	public UILabel failedLabel;
	public UILabel messageLabel;
	public GameObject closeBtn;
	
	public void Open ()
	{
		gameObject.SetActive(true);
		SetAsConnecting();
	}
	
	public void Close ()
	{
		gameObject.SetActive(false);
	}
	
	public void SetAsConnecting ()
	{
		connectingLabel.alpha = 1;
		failedLabel.alpha = 0;
		messageLabel.text = string.Empty;
		closeBtn.SetActive(false);
		// Unity cannot start a coroutine on an inactive object, so the dots start only while the
		// popup is shown. Stopping first keeps two dot loops from running at once.
		if(gameObject.activeInHierarchy)
		{
			// The string names passed here must match the coroutine method names exactly.
			StopCoroutine("DotDotDot");
			StartCoroutine("DotDotDot");
		}
	}
	
	public void SetAsCancelled ()
	{
		StopCoroutine("DotDotDot");
		connectingLabel.alpha = 0;
		failedLabel.alpha = 1;
		messageLabel.text = "YOUR PAYMENT WAS CANCELLED BEFORE IT WAS COMPLETED.";
		closeBtn.SetActive(true);
	}
	
	public void SetAsCancelled (float delay)
	{
		gameObject.SetActive(true);
		SetAsConnecting();
		StartCoroutine("delayedCancel", delay);
	}
	
	private IEnumerator delayedCancel(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if(gameObject.activeInHierarchy)
		{
			SetAsCancelled();
		}
	}
	
	/// <summary>
	/// Loops until stopped by name, changing the text every 0.4 seconds, so a full cycle takes 1.6
	/// seconds.
	/// </summary>
	IEnumerator DotDotDot() {
		float interval = 0.4f;
		while (true) {
			yield return new WaitForSeconds(interval);
			connectingLabel.text = "CONNECTING";
			yield return new WaitForSeconds(interval);
			connectingLabel.text = "CONNECTING.";
			yield return new WaitForSeconds(interval);
			connectingLabel.text = "CONNECTING..";
			yield return new WaitForSeconds(interval);
			connectingLabel.text = "CONNECTING...";
		}
	}
	
	public void OnCloseBtn ()
	{
		Close();
	}
}
