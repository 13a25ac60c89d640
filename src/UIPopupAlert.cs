/*
 * Singleton alert popup. Each static setter first activates the popup's parent if the popup is not
 * active in the hierarchy. It then fills the message, and either the title or no title row, with
 * text given directly or through Localization keys, and calls Show. Hide runs base Hide and then
 * clears OnClosed and OnClosedParam, so close handlers registered for one alert do not carry over
 * to the next.
 */
using UnityEngine;

public class UIPopupAlert : UIBase
{
    private static UIPopupAlert _instance;

    public static UIPopupAlert Instance
    {
        get { return UIPopupAlert._instance; }
        set { UIPopupAlert._instance = value; }
    }

    public GameObject _titleObj;
    public UILabel _title;
    public UILabel _message;

    protected override void Awake()
    {
        UIPopupAlert._instance = this;

        base.Awake();
    }

    public static void OnParentEnable()
    {
        // Only the direct parent is activated; the popup's own active flag is left to Show.
        if (Instance.gameObject.activeInHierarchy == false && Instance.transform.parent != null)
        {
            Instance.transform.parent.gameObject.SetActive(true);
        }
    }

    public static void SetMessage(string msg)
    {
        OnParentEnable();

        _instance._titleObj.SetActive(false);
        _instance._message.text = msg;
        _instance.Show();
    }

    public static void SetMessageByKey(string key)
    {
        OnParentEnable();

        _instance._titleObj.SetActive(false);
        _instance._message.text = Localization.Get(key);
        _instance.Show();
    }

    public static void Set(string title, string msg)
    {
        OnParentEnable();

        if (_instance._titleObj.activeSelf == false)
            _instance._titleObj.SetActive(true);

        _instance._title.text = title;
        _instance._message.text = msg;
        _instance.Show();
    }

    public static void SetByKey(string key1, string key2)
    {
        OnParentEnable();

        if (_instance._titleObj.activeSelf == false)
            _instance._titleObj.SetActive(true);

        _instance._title.text = Localization.Get(key1);
        _instance._message.text = Localization.Get(key2);
        _instance.Show();
    }

    public override void Hide()
    {
        base.Hide();
        OnClosed = null;
        OnClosedParam = null;
    }
}
