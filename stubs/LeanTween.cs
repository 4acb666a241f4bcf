// A small replacement of the LeanTween tweening library, written from Car_Script's calls: it moves,
// fades and scales an LTRect over a time with its ease, and calls onComplete with onCompleteParam
// when a tween ends. A zero time applies at once. The tweens run on a hidden object of the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad, easeOutBack }

public class LTRect
{
	internal float x, y, width, height, alpha = 1;
	internal bool faded;

	public LTRect(float x, float y, float width, float height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	// A tweened alpha shows on GUI.color when the rect is read for drawing.
	public Rect rect
	{
		get
		{
			if (faded)
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
			return new Rect(x, y, width, height);
		}
	}
}

public class LeanTween : MonoBehaviour
{
	class Tween
	{
		public Vector2 from, to;
		public Action<Vector2> apply;
		public float time, passed;
		public LeanTweenType ease;
		public Delegate onComplete;
		public object onCompleteParam;
	}

	readonly List<Tween> tweens = new List<Tween>();

	public static void move(LTRect ltRect, Vector2 to, float time, object[] optional)
	{
		Add(new Vector2(ltRect.x, ltRect.y), to, v => { ltRect.x = v.x; ltRect.y = v.y; }, time, optional);
	}

	public static void scale(LTRect ltRect, Vector2 to, float time, object[] optional)
	{
		Add(new Vector2(ltRect.width, ltRect.height), to, v => { ltRect.width = v.x; ltRect.height = v.y; }, time, optional);
	}

	public static void alpha(LTRect ltRect, float to, float time, object[] optional)
	{
		ltRect.faded = true;
		Add(new Vector2(ltRect.alpha, 0), new Vector2(to, 0), v => ltRect.alpha = v.x, time, optional);
	}

	// The optional array holds pairs: "ease", "onComplete" and "onCompleteParam", each with its value.
	static void Add(Vector2 from, Vector2 to, Action<Vector2> apply, float time, object[] optional)
	{
		var tween = new Tween { from = from, to = to, apply = apply, time = time };
		for (int i = 0; i + 1 < optional.Length; i += 2)
			switch ((string)optional[i])
			{
				case "ease": tween.ease = (LeanTweenType)optional[i + 1]; break;
				case "onComplete": tween.onComplete = (Delegate)optional[i + 1]; break;
				case "onCompleteParam": tween.onCompleteParam = optional[i + 1]; break;
			}
		if (time <= 0)
		{
			Finish(tween);
			return;
		}
		GameObject runner = GameObject.Find("~LeanTween");
		(runner != null ? runner.GetComponent<LeanTween>() : new GameObject("~LeanTween").AddComponent<LeanTween>()).tweens.Add(tween);
	}

	public void Update()
	{
		foreach (Tween tween in tweens.ToArray())
		{
			tween.passed += Time.deltaTime;
			if (tween.passed < tween.time)
				Apply(tween, Ease(tween.ease, tween.passed / tween.time));
			else
			{
				tweens.Remove(tween);
				Finish(tween);
			}
		}
	}

	static void Finish(Tween tween)
	{
		Apply(tween, 1);
		tween.onComplete?.DynamicInvoke(tween.onCompleteParam);
	}

	static void Apply(Tween tween, float k)
	{
		tween.apply(new Vector2(tween.from.x + (tween.to.x - tween.from.x) * k, tween.from.y + (tween.to.y - tween.from.y) * k));
	}

	static float Ease(LeanTweenType ease, float k)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutQuad: return k * (2 - k);
			// Overshoots a little before it settles.
			case LeanTweenType.easeOutBack: k -= 1; return k * k * (2.70158f * k + 1.70158f) + 1;
			default: return k;
		}
	}
}
