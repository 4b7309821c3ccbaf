// Stand-in for the Detonator, AudioController (ClockStone audio toolkit) and Skidmarks effect scripts: they only record or print what they would show or play.
using System.Collections.Generic;
using UnityEngine;

public class Detonator : MonoBehaviour
{
	internal int explosions;

	public void Explode()
	{
		explosions++;
		Debug.Log("Detonator: Explode " + name + " at " + transform.position);
	}
}

public static class AudioController
{
	internal static readonly List<string> Played = new List<string>();    // every Play, in order
	internal static readonly List<string> Playing = new List<string>();   // played and not stopped

	public static void Play(string audioID)
	{
		Play(audioID, 1, 0, 0);
	}

	public static void Play(string audioID, float volume, float delay, float startTime)
	{
		Debug.Log("AudioController: Play " + audioID + " volume " + volume);
		Played.Add(audioID);
		Playing.Add(audioID);
	}

	public static void Stop(string audioID)
	{
		Debug.Log("AudioController: Stop " + audioID);
		Playing.RemoveAll(a => a == audioID);
	}
}

public class Skidmarks : MonoBehaviour
{
	internal readonly List<Vector3> marks = new List<Vector3>();

	// Records a mark (not printed: wheels add one every physics step) and returns its index.
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex)
	{
		marks.Add(pos);
		return marks.Count - 1;
	}
}
