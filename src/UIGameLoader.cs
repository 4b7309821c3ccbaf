/*
 * Keeps a loading panel alive across the scene change and loads the main scene after three frames.
 * Once that scene has loaded, it waits two seconds, fades the panel out over 0.3 seconds and then
 * deactivates itself.
 */
using UnityEngine;
using Prime31.ZestKit;


public class UIGameLoader : MonoBehaviour
{
	const string MAIN_SCENE_NAME = "main";

	public UIPanel panel;


	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		gameObject.SetActive( true );

		StartCoroutine( RunGame() );
	}


	System.Collections.IEnumerator RunGame()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		Application.LoadLevel( MAIN_SCENE_NAME );
	}


	void OnLevelWasLoaded( int sceneId )
	{
		if( Application.loadedLevelName == MAIN_SCENE_NAME )
			Close();
	}


	void Close()
	{
		panel.alpha = 1;
		panel.floatPropertyTo( "alpha", 0, 0.3f ).setDelay( 2 ).setCompletionHandler( ( x ) =>
		{
			// instead of waiting for the update we can do our work in the completion
			gameObject.SetActive( false );
		} ).start();
	}
}
