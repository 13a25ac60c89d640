using UnityEngine;

public class Global
{
	public static Vector2 ScreenSize
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	/// <summary>
	/// Sets the layer on the object and on everything below it.
	/// </summary>
	public static void SetLayer(Transform trans, int layer)
	{
		trans.gameObject.layer = layer;

		for (int i = 0; i < trans.childCount; ++i)
		{
			SetLayer(trans.GetChild(i), layer);
		}
	}
}
