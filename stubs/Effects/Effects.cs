// Stand-in for the Detonator, AudioController and Skidmarks effect scripts: they only print or count what they would show or play.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public void Explode()
	{
		Debug.Log("Detonator: Explode " + name + " at " + transform.position);
	}
}

public static class AudioController
{
	public static void Play(string audioID)
	{
		Play(audioID, 1, 0, 0);
	}

	public static void Play(string audioID, float volume, float delay, float startTime)
	{
		Debug.Log("AudioController: Play " + audioID + " volume " + volume);
	}

	public static void Stop(string audioID)
	{
		Debug.Log("AudioController: Stop " + audioID);
	}
}

public class Skidmarks : MonoBehaviour
{
	int marks;

	// Counts a mark (not printed: wheels add one every physics step) and returns its index.
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex)
	{
		return marks++;
	}
}
