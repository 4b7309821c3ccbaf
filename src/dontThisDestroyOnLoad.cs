/*
 * Marks the attached game object to survive scene loads once Start runs.
 */
using UnityEngine;

public class dontThisDestroyOnLoad : MonoBehaviour {
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
}
