// Stand-in for NGUI (the UI toolkit): a small working replacement, called members only.
// Tweens move their value from `from` to `to` over `duration`, forward or reverse, then call onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	int mDirection;	// 0 until played, then 1 forward or -1 reverse

	protected abstract void Sample(float factor);

	void Update()
	{
		if (mDirection == 0) return;

		mFactor = Mathf.Clamp01(mFactor + mDirection * (duration > 0f ? Time.deltaTime / duration : 1f));
		Sample(mFactor);

		if (mFactor == (mDirection > 0 ? 1f : 0f))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public void ResetToBeginning()
	{
		mFactor = 0f;
		Sample(mFactor);
	}

	public void PlayForward() { Play(1); }

	public void PlayReverse() { Play(-1); }

	void Play(int direction)
	{
		mDirection = direction;
		enabled = true;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		GetComponent<UIWidget>().alpha = Mathf.Lerp(from, to, factor);
	}
}
