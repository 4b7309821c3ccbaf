// Stand-in for the NGUI user-interface plug-in (widgets, buttons, tweens): a small working replacement, not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	// The widget's opacity is its colour's alpha.
	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	// Sizing to the sprite's pixels has nothing to do without a renderer.
	public void MakePixelPerfect () { }
}

public class UIAtlas : MonoBehaviour
{
	[Serializable]
	public class Sprite { public string name; }

	public List<Sprite> spriteList = new List<Sprite>();
}

public class UIPanel : MonoBehaviour
{
	// Multiplies the alpha of everything under the panel (a property, so tweens can drive it by name).
	public float alpha { get; set; } = 1f;
}

public class UIButton : MonoBehaviour
{
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	// A disabled button's collider is off, so it can't be touched.
	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return enabled && (c == null || c.enabled); }
		set { Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite, hoverSprite, pressedSprite;

	void OnPress (bool pressed)
	{
		if (enabled && target != null) target.spriteName = pressed ? pressedSprite : normalSprite;
	}
}

public class UICheckbox : MonoBehaviour
{
	public UIWidget checkSprite;	// shown while checked
	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set { mChecked = value; if (checkSprite != null) checkSprite.alpha = value ? 1f : 0f; }
	}

	void OnClick () { if (enabled) isChecked = !isChecked; }
}

public class UISlider : MonoBehaviour
{
	public float sliderValue;
}

public static class NGUITools
{
	public static void SetActive (GameObject go, bool state) { if (go != null) go.SetActive(state); }
}

/// Sends functionName to target (its own object when unset) with this object as the argument.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick () { if (trigger == Trigger.OnClick) Send(); }

	void OnPress (bool pressed) { if (trigger == (pressed ? Trigger.OnPress : Trigger.OnRelease)) Send(); }

	void Send ()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// An enabled tween moves its factor towards the end of its direction over duration seconds of game
/// time, applies it, and turns itself off when it gets there.
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float factor;
	float direction = 1f;

	public void Play (bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	void Update ()
	{
		factor = duration > 0f ? Mathf.Clamp01(factor + direction * Time.deltaTime / duration) : (direction > 0f ? 1f : 0f);
		Sample(factor);
		if (factor == (direction > 0f ? 1f : 0f)) enabled = false;
	}

	protected abstract void Sample (float f);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample (float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void Sample (float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f,
			from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}
}
