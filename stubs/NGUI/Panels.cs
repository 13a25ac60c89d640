// Stand-in for NGUI (the UI toolkit): a small working replacement, called members only.
// A panel clips a width x height area centred on its position plus clipOffset; moving the clip calls onClipMove.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	public int depth;
	public float width;
	public float height;
	public OnClippingMoved onClipMove;

	[SerializeField] Vector2 mClipOffset;

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right, in world space.
	public Vector3[] worldCorners
	{
		get
		{
			Vector3 p = transform.position;
			float x0 = p.x + mClipOffset.x - width * 0.5f, x1 = x0 + width;
			float y0 = p.y + mClipOffset.y - height * 0.5f, y1 = y0 + height;
			return new Vector3[] { new Vector3(x0, y0, p.z), new Vector3(x0, y1, p.z), new Vector3(x1, y1, p.z), new Vector3(x1, y0, p.z) };
		}
	}
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;

	// Scrolling moves the panel by d and its clip by -d; this undoes it, back to a zero clip offset.
	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		Vector3 pos = panel.transform.localPosition;
		pos.x += panel.clipOffset.x;
		pos.y += panel.clipOffset.y;
		panel.transform.localPosition = pos;
		panel.clipOffset = new Vector2(0f, 0f);
	}
}

// Base of UIScrollViewLoop, which overrides the virtual members with its own wrapping.
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex;
	public int maxIndex;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal;
	protected bool mFirstTime = true;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		if (CacheScrollView()) mPanel.onClipMove = OnMove;
	}

	protected virtual void OnMove(UIPanel panel) { WrapContent(); }

	public virtual void WrapContent() { }

	protected virtual void UpdateItem(Transform item, int index) { }

	protected virtual void ResetChildPositions() { }

	// Finds the panel on this object or the nearest one above it, and its scroll view.
	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = null;
		for (Transform t = mTrans; t != null && mPanel == null; t = t.parent) mPanel = t.GetComponent<UIPanel>();
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return true;
	}
}
