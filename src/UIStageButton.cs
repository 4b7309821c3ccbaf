/*
 * Upgrade stage button whose setters switch between selected, owned, buyable and maxed looks and
 * record the mode in state. setPrice writes text only when the last mode set was buyable, so it
 * must follow setBuyable or setBuyableAfterStage5 to show anything. The next-stage helpers move
 * the owned label and fade the optional nextStage label.
 */
using UnityEngine;

public class UIStageButton : MonoBehaviour {
	public UISprite graphic, border, creditIcon;
	public UILabel credits, ownedLabel;
	public Vector3[] ownedLabel_positions;
	public UILabel nextStage;
	public button state;
	
	public void setSelected () {
		state = button.selected;
		border.color = new Color(1f, 0.8f, 0.039f, 1f);
	}
	
	public void setOwned (int stage) {
		state = button.purchased;
		border.color = new Color(0.1f, 0.1f, 0.1f, 1f);
		string stageString = stage.ToString();
		// A negative stage leaves only the prefix, e.g. -1 gives "OWNED ".
		if(stage < 0)
		{	
			stageString = string.Empty;
		}
		ownedLabel.text = "OWNED "+stageString;
		credits.alpha = 0f;
		creditIcon.alpha = 0f;
		ownedLabel.color = Color.white;
	}
	
	public void setBuyable () {
		state = button.buyable;
		border.color = new Color(1f, 0.8f, 0.039f, 0.67f);
		credits.alpha = 1f;
		creditIcon.alpha = 1f;
		// Color.clear hides the owned label while the price and credit icon show.
		ownedLabel.color = Color.clear;
		credits.color = Color.white;
	}
	
	/// <summary>
	/// Unlike setBuyable, this keeps the owned label visible beside the price, e.g. stage 6 shows
	/// OWNED 6.
	/// </summary>
	public void setBuyableAfterStage5 (int stage) {
		state = button.buyable;
		border.color = new Color(1f, 0.8f, 0.039f, 0.67f);
		credits.alpha = 1f;
		creditIcon.alpha = 1f;
		ownedLabel.color = Color.white;
		ownedLabel.text = "OWNED "+stage;
	}
	
	public void setMaxed () {
		state = button.purchased;
		border.color = new Color(0f, 0f, 0f, 1f);
		ownedLabel.color = Color.white;
		ownedLabel.text = "OWNED "+10;
		credits.alpha = 0f;
		creditIcon.alpha = 0f;
	}
	
	public void setSprite (string name) {
		graphic.spriteName = name;
	}
	
	public void setPrice (int price, bool canAfford) {
		if(state == button.buyable)
		{
			credits.text = price.ToString();
			if(canAfford)
			{
				credits.color = Color.white;
			}
			else
			{
				credits.color = Color.red;
			}
		}
	}
	
	public void showNextStagePrice() {
		this.ownedLabel.transform.localPosition = new Vector3(5.5f, 11.5f, -1);
		if (this.nextStage != null) this.nextStage.alpha = 1;
	}
	
	public void hideNextStagePrice() {
		this.ownedLabel.transform.localPosition = new Vector3(0, -2, -1);
		if (this.nextStage != null) this.nextStage.alpha = 0;
	}
	
	
}
