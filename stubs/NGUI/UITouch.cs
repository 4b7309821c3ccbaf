// Stand-in for the NGUI user-interface plug-in's touch input and drawing (UICamera): a small working replacement, not the real library; it taps objects and renders what is visible as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class UITouch
{
	/// The first tappable object named name in hierarchy order, preferring one with a collider; null if none.
	public static GameObject FindVisible (string name)
	{
		GameObject found = null, withCollider = null;
		Walk((go, alpha, underPanel) =>
		{
			if (withCollider != null || go.name != name) return;
			UIWidget w = go.GetComponent<UIWidget>();
			Collider c = go.GetComponent<Collider>();
			if (alpha * (w != null ? w.alpha : 1f) <= 0f || (c != null && !c.enabled)) return;
			if (c != null) withCollider = go;
			else if (found == null) found = go;
		});
		return withCollider != null ? withCollider : found;
	}

	/// A touch: pressed, let go, clicked.
	public static void Tap (GameObject go)
	{
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
	}

	public static void Hold (GameObject go) { Notify(go, "OnPress", true); }

	public static void Release (GameObject go) { Notify(go, "OnPress", false); }

	// Like the engine, an object that is gone or inactive (say, hidden by its own OnPress) gets no message.
	static void Notify (GameObject go, string message, object arg)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	static readonly Regex colourTag = new Regex(@"\[([0-9a-fA-F]{6}([0-9a-fA-F]{2})?|-)\]");

	/// "screen:" (with the scale the user interface is drawn at and the camera looked through) then each visible label
	/// ("  NAME: TEXT") and button ("  [NAME]") in hierarchy order.
	public static string Screen ()
	{
		StringBuilder sb = new StringBuilder();
		float scale = 0f;
		Walk((go, alpha, underPanel) =>
		{
			if (scale == 0f && go.GetComponent<UIPanel>() != null) scale = go.transform.lossyScale.x;
			UIWidget w = go.GetComponent<UIWidget>();
			float own = alpha * (w != null ? w.alpha : 1f);
			Collider c = go.GetComponent<Collider>();
			if (underPanel && c != null && c.enabled && own > 0f) sb.Append("  [").Append(go.name).Append("]\n");
			UILabel label = go.GetComponent<UILabel>();
			if (label == null || !label.enabled || alpha * label.alpha <= 0f || label.text == null) return;
			List<string> lines = new List<string>();
			foreach (string line in colourTag.Replace(label.text, "").Split('\n'))
				if (line.Trim().Length > 0) lines.Add(line.Trim());
			if (lines.Count > 0) sb.Append("  ").Append(go.name).Append(": ").Append(string.Join(" / ", lines)).Append('\n');
		});
		string cameras = string.Join(", ", Array.FindAll(UnityEngine.Object.FindObjectsOfType<Camera>(), c => c.enabled).Select(c => c.gameObject.name));
		return "screen: UI scale " + scale.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + ", camera " + cameras + "\n" + sb;
	}

	// Depth-first over the active objects, with the product of the UIPanel alphas on and above each
	// object and whether it is under (or on) a panel; fully transparent panels hide their subtree.
	static void Walk (Action<GameObject, float, bool> visit)
	{
		foreach (GameObject root in new List<GameObject>(Engine.RootObjects)) Walk(root, 1f, false, visit);
	}

	static void Walk (GameObject go, float alpha, bool underPanel, Action<GameObject, float, bool> visit)
	{
		if (go == null || !go.activeSelf) return;
		foreach (UIPanel p in go.GetComponents<UIPanel>()) { alpha *= p.alpha; underPanel = true; }
		if (alpha <= 0f) return;
		visit(go, alpha, underPanel);
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i).gameObject, alpha, underPanel, visit);
	}
}
