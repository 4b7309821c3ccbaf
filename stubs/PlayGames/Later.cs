// Helper for the PlayGames and Store stand-ins (not a plug-in): runs actions on a later frame from a hidden object, reads their embedded JSON lists.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Stubs
{
	class Later : MonoBehaviour
	{
		static Later instance;
		readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

		// Runs action during a frame after the current one (never inside the caller's call).
		internal static void Run(Action action)
		{
			if (instance == null)
			{
				var go = new GameObject("PlugInServices");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Later>();
			}
			instance.pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		void Update()
		{
			int frame = Time.frameCount;
			var due = pending.FindAll(p => p.Key < frame);
			pending.RemoveAll(p => p.Key < frame);
			foreach (var p in due) p.Value();
		}

		// The text of the embedded resource whose name ends with suffix (e.g. "achievements.json").
		internal static string Resource(string suffix)
		{
			var asm = typeof(Later).Assembly;
			string name = Array.Find(asm.GetManifestResourceNames(), n => n.EndsWith(suffix));
			using (var reader = new StreamReader(asm.GetManifestResourceStream(name))) return reader.ReadToEnd();
		}
	}
}
