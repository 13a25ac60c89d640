/*
 * Holds references to two sprites and one number label for a status text item.
 */
using UnityEngine;

public class UIStatusTextItem : MonoBehaviour 
{
    public UISprite _uiCriticalBg = null;
    public UISprite _uiGoldIcon = null;
    public UILabel  _uiNumber = null;
}
