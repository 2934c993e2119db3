// Replacement for the NGUI widgets, which can't be had here (global namespace, as NGUI has them):
// only the members the game's scripts call. A widget keeps its text and alpha; nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget { }

public class UIAtlas : MonoBehaviour { }

/// <summary>Once enabled, fades its object's widget (or else its material) from opaque to clear over its duration, then turns itself off.</summary>
public class TweenAlpha : MonoBehaviour
{
	public float duration = 1f;
	float startTime;

	void OnEnable() { startTime = Time.time; }

	void Update()
	{
		float alpha = 1f - Math.Clamp((Time.time - startTime) / duration, 0f, 1f);
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = alpha;
		else if (renderer != null)
		{
			Color c = renderer.material.color;
			renderer.material.color = new Color(c.r, c.g, c.b, alpha);
		}
		if (alpha <= 0f) enabled = false;
	}
}
