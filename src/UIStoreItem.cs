/*
 * Shows one store entry from a DataStore and passes buy clicks to the onBuy handler.
 */
using System;
using UnityEngine;

public class UIStoreItem : MonoBehaviour
{
    public UISprite _uiBackground;
    public UISprite _uiIcon;
    public UILabel _uiGold;
    public UILabel _uiCost;
    public Action<UIStoreItem> onBuy;

    [HideInInspector]
    public DataStore _data;

    public void SetData(DataStore data)
    {
        _data = data;

        _uiIcon.spriteName = data._IconName;
        // A positive bonus is appended in NGUI color markup, so a reward of 100 with a bonus of 20
        // shows "100 + 20" with the 20 tinted.
        if(data._Bonus > 0)
            _uiGold.text = CustomString.Format("{0} + [00aaff]{1}[-]",data._Reward, data._Bonus);
        else
            _uiGold.text = CustomString.Format("{0}", data._Reward);

        _uiCost.text = data._Cost;
    }

    public void OnBuy()
    {
        // Does nothing when no handler is set.
        if (null != onBuy)
            onBuy(this);
    }
}
