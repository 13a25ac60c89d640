/*
 * Recycles a small pool of prefab instances as an endless NGUI scroll list. As the panel moves,
 * items that drift more than half the pool's length from the view centre jump to the other end and
 * are refreshed through onUpdatedComp with the data index their new position implies. SetInfo
 * sizes the pool, and mChildren and mChildrenComp must stay index-aligned because WrapContent
 * reads both by the same index.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScrollViewLoop : UIWrapContent
{
	public System.Action< GameObject, int > onUpdated;
	public System.Action< Component, int > onUpdatedComp;

	public List<Component>	mChildrenComp	= new List<Component>();

	protected override void Start()
	{
		// The base Start is not called; only the clip-move hook is installed, so wrapping runs
		// whenever the panel scrolls.
		if (mScroll != null)
			mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
	}

	protected override void UpdateItem(Transform item, int index)
	{
		if (onUpdated != null)
		{
			// Items are laid out downward at negative y, so vertical lists negate y; with itemSize
			// 100 an item at y -300 maps to index 3.
			int	realIndex	= mScroll.movement == UIScrollView.Movement.Vertical ? Mathf.RoundToInt(-item.localPosition.y / itemSize) : Mathf.RoundToInt(item.localPosition.x / itemSize);
			onUpdated(item.gameObject, realIndex);
		}
	}

	protected void	UpdateItemComp(Component item, int index)
	{
		if (onUpdatedComp != null)
		{
			// The index argument is not used; the reported index comes from the item's position.
			int	realIndex	= mScroll.movement == UIScrollView.Movement.Vertical ? Mathf.RoundToInt(-item.transform.localPosition.y / itemSize) : Mathf.RoundToInt(item.transform.localPosition.x / itemSize);
			onUpdatedComp(item, realIndex);
		}
	}

	protected override void OnMove(UIPanel panel)
	{
		if ( enabled )
			WrapContent();
	}

	public override void WrapContent()
	{
		// min is half the pool's extent and dist its full extent; with 6 items of size 100, an
		// item more than 300 left of the centre moves 600 right.
		float min	= itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;

		for (int i = 0; i < 4; ++i)
		{
			Vector3 v	= corners[i];
			v = mTrans.InverseTransformPoint(v);
			corners[i] = v;
		}

		Vector3	center 	= Vector3.Lerp(corners[0], corners[2], 0.5f);
		bool	bUpdateTrue	= true;

		float dist		= min * 2f;
		if (mHorizontal)
		{
			float min_x	= corners[0].x - itemSize;
			float max_x	= corners[2].x + itemSize;
			for (int i = 0, cnt = mChildren.Count; i < cnt; ++i)
			{
				Transform		t = mChildren[i];
				Component		tc = mChildrenComp[i];
				float	 		distance = t.localPosition.x - center.x;
				if (distance < -min)
				{
					Vector3	pos	  = t.localPosition;
					pos.x += dist;
					distance  = pos.x - center.x;

					int	realIndex	= Mathf.RoundToInt(pos.x / itemSize);
					if (pos.x < 0)
						bUpdateTrue = false;

					// Equal minIndex and maxIndex accept any index; otherwise an out-of-range item
					// stays put and the cleared flag makes the scroll view restrict itself to the
					// panel.
					if (minIndex == maxIndex || (minIndex <= realIndex && realIndex < maxIndex))
					{
						t.localPosition = pos;
						UpdateItemComp(tc, i);
					}
					else
					{
						bUpdateTrue = false;
					}
				}
				else if (distance > min)
				{
					Vector3	pos	  = t.localPosition;
					pos.x -= dist;
					distance  = pos.x - center.x;
					
					int	realIndex	= Mathf.RoundToInt(pos.x / itemSize);
					if (minIndex == maxIndex || (minIndex <= realIndex && realIndex < maxIndex))
					{
						t.localPosition = pos;
						UpdateItemComp(tc, i);
					}
					else
					{
						bUpdateTrue = false;
					}
				}	
				else if (mFirstTime)
				{
					// On the first pass items that stay in place are still refreshed; SetInfo
					// clears this flag.
					UpdateItemComp(tc, i);
				}

				if (cullContent)
				{
					distance	+= mPanel.clipOffset.x - mTrans.localPosition.x ;
					// Items under a press keep their current state; others are shown only while
					// the adjusted distance lies between min_x and max_x.
					if (!UICamera.IsPressed(t.gameObject))	NGUITools.SetActive(t.gameObject, (distance > min_x && distance < max_x), false);
				}
			}
		}
		else
		{
			float	min_y	= corners[1].y + itemSize;
			float	max_y	= corners[3].y - itemSize;
			for (int i = 0; i < mChildren.Count; ++i)
			{
				Transform t		= mChildren[i];
				Component tc	= mChildrenComp[i];
				float	 distance = t.localPosition.y - center.y;
				int		realIndex = i;
				if (distance < -min)
				{
					Vector3 pos = t.localPosition;
					pos.y += dist;
					distance = pos.y - center.y;
					
					float	tempIndex = pos.y < 0 ? -pos.y : pos.y;
					realIndex = Mathf.RoundToInt(tempIndex / itemSize);
					// A positive y after moving lies above the first slot, so the item is not
					// moved and the list is treated as at its start.
					if (pos.y > 0)
						bUpdateTrue = false;
					else if (minIndex == maxIndex || (minIndex <= realIndex && realIndex < maxIndex))
					{
						t.localPosition = pos;
						UpdateItemComp(tc, i);
					}
					else
					{
						bUpdateTrue = false;
					}
				}
				else if (distance > min)
				{
					Vector3 pos = t.localPosition;
					pos.y -= dist;
					distance = pos.y - center.y;
					
					float	tempIndex= pos.y < 0 ? -pos.y : pos.y;
					realIndex	= Mathf.RoundToInt(tempIndex / itemSize);

					if (minIndex == maxIndex || (minIndex <= realIndex && realIndex < maxIndex))
					{
						t.localPosition = pos;
						UpdateItemComp(tc, i);
					}
					else
					{
						bUpdateTrue = false;
					}
				}
			}
		}

		mScroll.restrictWithinPanel = !bUpdateTrue;
	}

	public void		SetInfo< T >(GameObject prefab, int itemCount) where T : Component
	{
		mFirstTime	= false;
		CacheScrollView();

		maxIndex			= itemCount;
		// Example: panel height 450 and itemSize 100 give 4.5, so 4 + 1 plus one more for the
		// fraction makes 6 items, capped by itemCount.
		float	visableItem	= (mHorizontal ? mPanel.width : mPanel.height) / itemSize;
		int		visableCount= (int)visableItem + 1;
		if (visableItem - (int)visableItem > 0)
			++visableCount;
		int		needCount	= Mathf.Min(visableCount, itemCount);

		needCount	-= mChildren.Count;
		if (needCount > 0)
		{
			for (int i = 0; i < needCount; ++i)
			{
				GameObject go	= Instantiate(prefab);
				go.transform.parent			= transform;
				go.transform.localPosition	= Vector3.zero;
				go.transform.localScale		= Vector3.one;
				// Three-digit zero-padded names such as ScrollItem001 make the name sorts below
				// match creation order up to 999 items.
				go.name		= string.Format("ScrollItem{0}", (mChildren.Count + 1).ToString("00#"));

				mChildren.Add(go.transform);
				mChildrenComp.Add(go.GetComponent< T >());
			}
		}
		else if (needCount < 0 )
		{
			needCount	= Mathf.Abs(needCount);	
			for (int i = 0; i < needCount; ++i )
			{
				int		lastIndex	= mChildren.Count - 1;
				Destroy(mChildren[lastIndex].gameObject);
				mChildren.RemoveAt(lastIndex);
				mChildrenComp.RemoveAt(lastIndex);
			}
		}

		// Both lists are sorted by GameObject name so they stay index-aligned after additions and
		// removals.
		mChildren.Sort(UIGrid.SortByName);
		mChildrenComp.Sort(SortByName);

		int		maxPos	= maxIndex * itemSize;
		// When all items fit in the panel, wrapping is switched off and OnMove then skips
		// WrapContent.
		if ((mHorizontal ? mPanel.width : mPanel.height) > maxPos)
			enabled = false;
		else
			enabled = true;

		ResetChildPositions();
		mScroll.ResetPosition();
	}

	public void		UpdateInfo()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Component	tc	= mChildrenComp[i];
			UpdateItemComp(tc, i);
		}
	}

	public GameObject	GetItem(int index)
	{
		if (mChildren.Count > index)
			return mChildren[index].gameObject;

		return null;
	}

	protected override void ResetChildPositions()
	{
		for (int i = 0, cnt = mChildren.Count; i < cnt; ++i)
		{
			Transform	t	= mChildren[i];
			Component	tc  = mChildrenComp[i];

			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItemComp(tc, i);
		}
	}

	public static int SortByName(Component a, Component b)
	{
		return string.Compare(a.gameObject.name, b.gameObject.name);
	}
}
