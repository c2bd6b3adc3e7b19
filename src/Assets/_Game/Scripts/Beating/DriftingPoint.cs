/*
 * Shows a floating drift counter. Init starts the count at zero. While counting, Step moves the
 * point to the given position and raises the shown value. EndDrifting fades the text out and then
 * deactivates the point. CleanUp restores full alpha so the point can be used again.
 */
using System.Collections;
using UnityEngine;
using GarnoNo;
using GarnoNo.Copypasta;
using TMPro;

public class DriftingPoint : PoolableObject
{
	[SerializeField] private TextMeshPro text;
	private bool isCounting;

	private float driftingValue;
	[SerializeField] private float increaseValue = 1f;

	public override void CleanUp()
	{
		isCounting = false;
		// Restores full alpha after a fade-out, so a point taken again from the pool starts fully
		// visible.
		OnAlphaChange(1);
	}

	public override void Init()
	{
		driftingValue = 0;
		isCounting = true;
	}

	public void Step(Vector3 position)
	{
		if (isCounting)
		{
			// The value changes only on every fifth frame. Each change adds one frame's deltaTime
			// × 60 × increaseValue, which at 60 fps is about increaseValue per change.
			if (Time.frameCount % 5 == 0)
			{
				driftingValue += Time.deltaTime * increaseValue * 60;
				text.SetText(string.Format("{0:F1}", driftingValue));
			}
			transform.position = position;
		}
	}

	public void EndDrifting()
	{
		isCounting = false;
		// Stops any tween still running on this object before the fade begins.
		iTween.Stop(gameObject);
		
		// iTween calls OnAlphaChange by name with values from the current alpha down to 0 over 0.5
		// s. It then calls OnAnimationCompleted, which runs Deactivate.
		var itweenHashtable = new Hashtable
		{
			{"from", text.color.a},
			{"to", 0f},
			{"time", 0.5f},
			{"easetype", iTween.EaseType.easeInSine},
			{"onupdate", "OnAlphaChange"},
			{"oncomplete", "OnAnimationCompleted"}
		};

		iTween.ValueTo(gameObject, itweenHashtable);
	}

	private void OnAlphaChange(float alpha)
	{
		text.color = text.color.ChangeAlpha(alpha);
	}

	private void OnAnimationCompleted()
	{
		Deactivate();
	}
}
