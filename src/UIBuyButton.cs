/*
 * Holds a reference to a button's normal-state sprite object and has no behaviour.
 */
using UnityEngine;

public class UIBuyButton : MonoBehaviour{
	public GameObject normalSprite;
}
