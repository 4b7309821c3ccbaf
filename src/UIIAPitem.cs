/*
 * Holds an in-app purchase entry's button and writes its price string to the label.
 */
using UnityEngine;

public class UIIAPitem : MonoBehaviour {
	
	public UILabel priceLabel;
	public UIButton button;
	public void setPrice (string price)
	{
		priceLabel.text = price;
	}
}
