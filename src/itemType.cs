/*
 * Groups serializable items under one name and category for Inspector editing.
 */
using UnityEngine;
[System.Serializable]
public class itemType {
	public string name;
	public itemCategory cat;
	public itemBaseClass [] items;
}
