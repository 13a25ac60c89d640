/*
 * Singleton confirm and cancel popup built like the alert popup. Each static setter activates the
 * parent when needed and sets the title and message text, directly or through Localization keys.
 * It stores the confirm action and the optional cancel action, then calls Show. OnConfirm and
 * OnCancel request the close through CallHide first and only then run the stored action.
 */
using UnityEngine;

public class UIPopupQuestion : UIBase
{
    private static UIPopupQuestion _instance;

    public static UIPopupQuestion Instance
    {
        get { return UIPopupQuestion._instance; }
        set { UIPopupQuestion._instance = value; }
    }

    public GameObject _titleObj;
    public UILabel _title;
    public UILabel _message;

    /// <summary>
    /// Every setter overwrites both actions, so a call without cancel clears a cancel action stored
    /// for an earlier question.
    /// </summary>
    System.Action onConfirm;
    System.Action onCancel;

    protected override void Awake()
    {
        UIPopupQuestion._instance = this;

        base.Awake();
    }

    public static void OnParentEnable()
    {
        if (_instance.gameObject.activeInHierarchy == false && _instance.transform.parent != null)
        {
            _instance.transform.parent.gameObject.SetActive(true);
        }
    }

    public static void SetMessage(string msg, System.Action callback, System.Action cancel = null)
    {
        OnParentEnable();

        // The title row is hidden for message-only questions and shown again by Set and SetByKey.
        _instance._titleObj.SetActive(false);
        _instance._message.text = msg;
        _instance.onConfirm = callback;
        _instance.onCancel = cancel;
        _instance.Show();
    }

    public static void SetMessageByKey(string key, System.Action callback, System.Action cancel = null)
    {
        OnParentEnable();

        _instance._titleObj.SetActive(false);
        _instance._message.text = Localization.Get(key);
        _instance.onConfirm = callback;
        _instance.onCancel = cancel;
        _instance.Show();
    }

    public static void Set(string title, string msg, System.Action callback, System.Action cancel = null)
    {
        OnParentEnable();

        if (_instance._titleObj.activeSelf == false)
            _instance._titleObj.SetActive(true);

        _instance._title.text = title;
        _instance._message.text = msg;
        _instance.onConfirm = callback;
        _instance.onCancel = cancel;
        _instance.Show();
    }

    public static void SetByKey(string key1, string key2, System.Action callback, System.Action cancel = null)
    {
        OnParentEnable();

        if (_instance._titleObj.activeSelf == false)
            _instance._titleObj.SetActive(true);

        _instance._title.text = Localization.Get(key1);
        _instance._message.text = Localization.Get(key2);
        _instance.onConfirm = callback;
        _instance.onCancel = cancel;
        _instance.Show();
    }

    public void OnConfirm()
    {
        // The actions are not cleared after running; they stay until the next setter replaces
        // them.
        CallHide();

        if (onConfirm != null)
            onConfirm();
    }

    public void OnCancel()
    {
        CallHide();

        if (onCancel != null)
            onCancel();
    }
}
