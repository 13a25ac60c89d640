/*
 * Base component for NGUI windows. On Awake it can rescale itself to the screen against a 960x640
 * base and swap every child label's font. It also fills in a missing ID from the runtime type name
 * and collects the nested UIPanels. Show activates the object, plays its Animation when it was
 * hidden, and fires the open callbacks. Hide deactivates the object, fires OnClosed and can
 * destroy it. CallHide sends closing through callbackHide with the ID when that is set. SetDepth
 * stacks the nested panels above the root panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBase : MonoBehaviour 
{
    public delegate void OpenedParams(params object[] param);

    public delegate void ClosedParam(object param);

    public System.Action OnOpened;

    public System.Action OnClosed;

    public OpenedParams OnOpenedParams;

    public ClosedParam OnClosedParam;

    public int DEPTH_GAP = 5;

    public bool IsAspect;

    public bool IsApplySystemFont;

    public bool IsDestroyWhenClosed;

    [HideInInspector]
    public object[] SaveParams;

    public string ID = string.Empty;

    public bool IsPopup = true;

    [HideInInspector]
    public static UnityEngine.Font SystemFont;

    public delegate void CallbackHide(string id);

    public CallbackHide callbackHide;

    public UIPanel Panel
    {
        get { return _panel; }
    }
    UIPanel _panel;

    Animation _animCtrl;

    int _baseWidth = 960;
    int _baseHeight = 640;

    List<UIPanel> _panels = new List<UIPanel>();

    protected virtual void Awake()
    {
        if (IsAspect)
            ApplyAspect();

        if (IsApplySystemFont)
            ApplySystemFont();

        if (string.IsNullOrEmpty(ID))
            ID = this.GetType().ToString();

        _panel = GetComponent<UIPanel>();
        _animCtrl = GetComponent<Animation>();

        _panels.Clear();
        FindPanels(this.transform);

        // Unless the window is destroyed on close, popups start hidden and non-popups start shown.
        if (IsDestroyWhenClosed == false )
        {
            gameObject.SetActive(!IsPopup);
        }
    }

    /// <summary>
    /// Walks the whole transform tree depth first and adds every UIPanel except the one on this
    /// object. _panels therefore keeps hierarchy order, and SetDepth numbers the panels in that
    /// order.
    /// </summary>
    void FindPanels(Transform trans)
    {
        var panel = trans.GetComponent<UIPanel>();
        if (panel != null && panel != this._panel)
        {
            _panels.Add(panel);
        }

        if (trans.childCount > 0)
        {
            for (int i = 0; i < trans.childCount; ++i)
            {
                FindPanels(trans.GetChild(i));
            }
        }
    }

    protected virtual void OnDestroy()
    {
    }

    void ApplyAspect()
    {
        // X and y are scaled independently, so the aspect ratio can change: a 1920x1080 screen
        // gives 2.0 and 1.6875. Z scale keeps its current value.
        Vector2 screenSize = Global.ScreenSize;
        float scaleX = screenSize.x / _baseWidth;
        float scaleY = screenSize.y / _baseHeight;

        var trans = this.transform;
        var scale = trans.localScale;
        scale.x = scaleX;
        scale.y = scaleY;
        trans.localScale = scale;
    }

    void ApplySystemFont()
    {
        foreach (var label in GetComponentsInChildren<UILabel>(true))
            label.trueTypeFont = SystemFont;
    }

    /// <summary>
    /// Needs a UIPanel on this object, because _panel comes from it in Awake.
    /// </summary>
    public void SetDepth(int depth)
    {
        _panel.depth = depth;

        for (int i = 0; i < _panels.Count; ++i)
        {
            // With depth 10 and DEPTH_GAP 5, the nested panels get 16, 17, 18 and so on, one apart
            // in the order FindPanels found them.
            _panels[i].depth = depth + (i + 1 + DEPTH_GAP);
        }
    }

    public virtual void Show(params object[] param)
    {
        // Activation and the animation happen only when the window goes from hidden to shown, but
        // the open callbacks fire on every call.
        if (IsVisible == false)
        {
            gameObject.SetActive(true);

            if (_animCtrl != null && _animCtrl.enabled == true)
                _animCtrl.Play();
        }

        if (OnOpened != null)
            OnOpened();

        // SaveParams is stored only when a params listener exists.
        if (OnOpenedParams != null)
        {
            OnOpenedParams(param);
            SaveParams = param;
        }
    }

    /// <summary>
    /// When callbackHide is set, it receives the ID and this method does not hide the window
    /// itself.
    /// </summary>
    public void CallHide()
    {
        if (callbackHide != null)
        {
            callbackHide(ID);
        }
        else
        {
            Hide();
        }
    }

    public virtual void Hide()
    {
        // The early return makes OnClosed fire once per close. With IsDestroyWhenClosed, the
        // object is destroyed after the callback has run.
        if (IsVisible == false)
            return;

        gameObject.SetActive(false);

        if (OnClosed != null)
            OnClosed();

        if (IsDestroyWhenClosed == true)
        {
            Destroy(gameObject);
        }
    }

    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
    }

    public static GameObject CreateObj(GameObject prefab, Transform root = null)
    {
        GameObject obj = Instantiate(prefab);

        // Setting the parent keeps the world transform, so local position and scale are reset
        // afterwards. A null root places the instance at the scene root.
        obj.transform.parent = root;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        return obj;
    }
}
