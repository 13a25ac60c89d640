// Stand-in for NGUI (the UI toolkit): a small working replacement, called members only.
// Widgets keep the state the scripts set; a button calls its on-click targets while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline }

	public string text = "";
	public int fontSize = 16;
	public Effect effectStyle;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
	public Font trueTypeFont;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// NGUI's camera sends OnClick to the clicked object (the host's Host.Click does the same).
	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public static int SortByName(Transform a, Transform b)
	{
		return string.Compare(a.name, b.name);
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIAtlas : MonoBehaviour
{
}
