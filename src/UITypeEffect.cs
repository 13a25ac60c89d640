using UnityEngine;
using System;

/// <summary>
/// Typewriter effect that reveals _perSecondChar characters per second from the label's text
/// captured by ResetToBeginning.
/// </summary>
public class UITypeEffect : MonoBehaviour
{
    public float _perSecondChar;
    public UILabel _label;
    private float _elapse;
    private bool _isFinish;
    private string _elapseText;
    private string _text;
    private int _prevIndex;

    public bool IsFinish
    { get { return _isFinish; } }

    void FixedUpdate()
    {
        // ResetToBeginning must run first, since _text is null until then.
        if (_isFinish)
            return;

        // Uses Time.deltaTime inside FixedUpdate, which Unity reports as the fixed step, so
        // progress is per fixed tick.
        var add = _perSecondChar * Time.deltaTime;

        _elapse += add;
        if (_elapse >= _text.Length)
        {
            _label.text = _text;
            _isFinish = true;
            if (onFinish != null)
                onFinish();
        }
        else
        {
            int index = (int)_elapse;
            if (index != _prevIndex)
            {
                char str = _text[index];
                // NGUI markup in brackets is copied as a whole in one step. The label is not
                // updated here, so the tag appears with the next character.
                // A '[' with no ']' after it is an ordinary character.
                if (str == '[' && _text.IndexOf(']', index) >= 0)
                {
                    int startIndex = index;
                    int endIndex = _text.IndexOf(']', startIndex) + 1;
                    int length = endIndex - startIndex;

                    _elapse += length;
                    _elapseText = _text.Substring(0, endIndex);
                    index = (int)_elapse - 1;
                }
                else
                {
                    // Characters passed over in one step are revealed with this one.
                    _elapseText = _text.Substring(0, index + 1);
                    _label.text = _elapseText;
                }
            }
            _prevIndex = index;
        }
    }

    public System.Action onFinish;

    public void ResetToBeginning()
    {
        _text = _label.text;
        _label.text = string.Empty;

        _elapse = 0.0f;
        _elapseText = string.Empty;
        _prevIndex = -1;
        _isFinish = false;
    }

    public void ResetToFinish()
    {
        _label.text = _text;

        _elapse = 0.0f;
        _elapseText = string.Empty;
        _prevIndex = -1;
        _isFinish = true;
    }
}
