/*
 * Singleton tooltip that moves its _root to a world position, sets the label text directly or from
 * a Localization key, and shows the root. The root stays active until the duration, counted down
 * on TimeManager.deltaTime, drops below zero or OnHideMessage hides it. A new message while one is
 * shown replaces the text and restarts the countdown.
 */
using UnityEngine;

public class UITooltips : UIBase
{
    private static UITooltips _instance;

    public static UITooltips Instance
    {
        get { return UITooltips._instance; }
    }

    public Transform _root;
    public UILabel _label;

    private float _duration;

    protected override void Awake()
    {
        _instance = this;

        base.Awake();

        // Only the root is hidden here; the window object itself keeps the state base.Awake gave
        // it.
        _root.gameObject.SetActive(false);
    }

    void Update()
    {
        if (_root.gameObject.activeSelf)
        {
            _duration -= TimeManager.deltaTime;
            if (_duration < 0.0f)
                _root.gameObject.SetActive(false);
        }
    }

    public static void SetMessage(Vector3 pos, string msg, float duration = 2.0f)
    {
        Instance._root.position = pos;
        Instance._label.text = msg;
        Instance._duration = duration;
        if (!Instance._root.gameObject.activeSelf)
            Instance._root.gameObject.SetActive(true);
    }

    public static void SetMessageByKey(Vector3 pos, string key, float duration = 2.0f)
    {
        Instance._root.position = pos;
        Instance._label.text = Localization.Get(key);
        Instance._duration = duration;
        if (!Instance._root.gameObject.activeSelf)
            Instance._root.gameObject.SetActive(true);
    }

    public void OnHideMessage()
    {
        _root.gameObject.SetActive(false);
    }
}
