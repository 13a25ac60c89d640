/*
 * Singleton toast that shows one coloured message at a time. It fades a label in with a TweenAlpha
 * and, once the label has been visible for _duration seconds, fades it out. Messages that arrive
 * while one is showing wait in a first-in, first-out queue. OnFinish, called when the label is
 * fully faded, shows the next queued message or marks the toast idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISimpleAlert : UIBase
{
    private static UISimpleAlert _instance;

    public static UISimpleAlert Instance
    {
        get { return _instance; }
    }

    public UILabel _label;
    public TweenAlpha _tweenAlpha;

    public Color _normalColor;
    public Color _alertColor;
    public Color _errorColor;

    public float _duration = 2.0f;
    private float _elapseTime;
    private bool _isShowing;

    private Queue<Message> _messages = new Queue<Message>();

    protected override void Awake()
    {
        _instance = this;

        base.Awake();
    }

    void Update()
    {
        // The timer runs on TimeManager.pauseDeltaTime whenever the label is visible. Once it
        // passes _duration, PlayReverse is called each frame until the alpha reaches zero.
        if (_label.alpha > 0.0f)
        {
            _elapseTime += TimeManager.pauseDeltaTime;
            if (_elapseTime >= _duration)
                _tweenAlpha.PlayReverse();
        }
    }

    public struct Message
    {
        public string message;
        public AlertType type;
    }

    /// <summary>
    /// Error and Alert have their own colours; any other type uses the normal colour.
    /// </summary>
    private Color GetMessageColor(AlertType type)
    {
        var color = new Color();

        switch(type)
        {
            case AlertType.Error: color = _errorColor; break;
            case AlertType.Alert: color = _alertColor; break;
            default: color = _normalColor; break;
        }

        return color;
    }

    /// <summary>
    /// Shows immediately when nothing is shown or queued. Errors always show immediately and replace the
    /// current text, while queued messages keep their order.
    /// </summary>
    public static void SetMessage(string text, AlertType type = AlertType.Alert)
    {
        // A message counts as shown from the moment it is set, before its fade-in raises the alpha.
        if ((Instance._messages.Count <= 0 && !Instance._isShowing) || type == AlertType.Error)
        {
            Instance._isShowing = true;
            Instance._label.text = text;
            Instance._label.color = Instance.GetMessageColor(type);
            Instance._tweenAlpha.ResetToBeginning();
            Instance._tweenAlpha.PlayForward();
            // Restarting the timer gives an interrupting error its full duration.
            Instance._elapseTime = 0.0f;

            if (type == AlertType.Error)
                AudioManager.Instance.PlaySound("Alert_Error");
            else
                AudioManager.Instance.PlaySound("Alert_Normal");
        }
        else
        {
            var message = new Message();
            message.message = text;
            message.type = type;
            Instance._messages.Enqueue(message);
        }
    }

    public static void SetMessageByKey(string key, AlertType type = AlertType.Alert)
    {
        var text = Localization.Get(key);
        SetMessage(text, type);
    }

    public void OnFinish()
    {
        // A call while the label is still visible does nothing.
        if (_label.alpha == 0.0f)
        {
            // The reset gives a dequeued message its full duration; _isShowing stays true while
            // the queue is drained.
            _elapseTime = 0.0f;

            if (_messages.Count > 0)
            {
                var message = _messages.Dequeue();
                _label.text = message.message;
                _label.color = GetMessageColor(message.type);
                _tweenAlpha.ResetToBeginning();
                _tweenAlpha.PlayForward();

                if (message.type == AlertType.Error)
                    AudioManager.Instance.PlaySound("Alert_Error");
                else
                    AudioManager.Instance.PlaySound("Alert_Normal");
            }
            else
            {
                // Only an empty queue after a full fade makes the toast idle, so the next
                // SetMessage shows at once.
                _isShowing = false;
                _label.text = string.Empty;
            }
        }
    }
}
