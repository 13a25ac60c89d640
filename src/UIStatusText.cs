/*
 * Singleton that pools floating combat numbers. Each request reuses an item whose number label is
 * inactive, or instantiates a new one. It sets the item's text, size, outline and gradient by
 * StatusTextType, places it 100 units above the target's centre-based screen position, and snaps x
 * to the player or enemy anchor by the sign of the world x. Update moves each active label up at
 * 100 units per second of TimeManager.deltaTime. When a label's duration runs out, Update
 * deactivates it, which frees it for reuse. SetGold shows a gold amount with its icon.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIStatusText : UIBase
{
    private static UIStatusText _instance;

    public static UIStatusText Instance
    {
        get { return _instance; }
    }

    public Transform _playerPos;
    public Transform _enemyPos;
    public UIStatusTextItem _uiPrefab;

    /// <summary>
    /// Entries are never removed, so the pool only grows, up to the largest number of labels shown
    /// at once.
    /// </summary>
    List<TextInfo> _infos = new List<TextInfo>();

    const int BASEFONTSIZE = 50;
    const int CRITICALSIZE = 100;

    protected override void Awake()
    {
        _instance = this;

        base.Awake();
    }

    void Update()
    {
        for (var i = 0; i < _infos.Count; ++i)
        {
            var info = _infos[i];
            // Only entries with time left and an active label move. The duration is subtracted
            // after the move, so a label still moves on its last frame.
            if (info != null && info._duration > 0.0f && info._item._uiNumber.gameObject.activeSelf)
            {
                var pos = info._item._uiNumber.transform.localPosition;
                // At 60 frames per second deltaTime is about 0.0167, so each frame adds about 1.67
                // units.
                pos += Vector3.up * (10.0f * TimeManager.deltaTime / 0.1f);
                info._item._uiNumber.transform.localPosition = pos;

                info._duration -= TimeManager.deltaTime;

                if (info._duration <= 0.0f)
                    info._item._uiNumber.gameObject.SetActive(false);
            }
        }
    }

    TextInfo CreateStatusText()
    {
        var item = Instantiate(_uiPrefab);
        item.transform.parent = this.transform;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        // Names are numbered from the pool size before the add and padded to three digits:
        // StatusText000, StatusText001 and so on.
        item.name = CustomString.Format("StatusText{0}", (_infos.Count).ToString("00#"));
        item.gameObject.SetActive(false);

        var newInfo = new TextInfo();
        newInfo._item = item;
        newInfo._duration = 0.0f;
        _infos.Add(newInfo);

        return newInfo;
    }

    TextInfo GetStatusText()
    {
        // A slot is free when its number label is inactive, whatever its remaining duration.
        var info = _infos.Find(inner => inner._item._uiNumber.gameObject.activeSelf == false);
        if (info == null)
            info = CreateStatusText();

        return info;
    }

    private class TextInfo
    {
        public UIStatusTextItem _item;
        public float _duration;
    }

    public static void SetNumber(Vector3 pos, StatusTextType type, int number, float duration = 0.5f)
    {
        SetNumber(pos, type, number.ToString(), duration);
    }

    public static void SetNumber(Vector3 pos, StatusTextType type, float number, float duration = 0.5f)
    {
        // The format keeps at most two decimals and drops a leading zero: 0.5f becomes ".5",
        // 12.345f becomes "12.35" and 0 becomes an empty string.
        SetNumber(pos, type, number.ToString("#.##"), duration);
    }

    public static void SetNumber(Vector3 pos, StatusTextType type, string text, float duration = 0.5f)
    {
        var info = Instance.GetStatusText();

        info._duration = duration;
        info._item._uiNumber.text = text;

        var position = Instance.WorldToScreen(pos);
        position.y += 100.0f;

        info._item._uiNumber.gameObject.SetActive(true);
        info._item._uiCriticalBg.gameObject.SetActive(type == StatusTextType.Critical);
        info._item._uiGoldIcon.gameObject.SetActive(false);

        if (type == StatusTextType.Critical)
        {
            info._item._uiNumber.effectStyle = UILabel.Effect.Outline;
            info._item._uiNumber.fontSize = CRITICALSIZE;
        }
        else
        {
            info._item._uiNumber.effectStyle = UILabel.Effect.None;
            info._item._uiNumber.fontSize = BASEFONTSIZE;
        }

        // Only the sign of world x picks the anchor: negative goes to the player side, and zero or
        // positive goes to the enemy side. Y stays from the projection.
        if (pos.x < 0.0f)
            position.x = Instance._playerPos.localPosition.x;
        else
            position.x = Instance._enemyPos.localPosition.x;

        // AddGold uses the same gradient as SetGold, and any type not listed falls back to white
        // over grey.
        switch (type)
        {
            case StatusTextType.Heal:
                info._item._uiNumber.gradientTop = Color.green;
                info._item._uiNumber.gradientBottom = new Color(0.78f, 0.78f, 0.78f, 1.0f);
                break;
            case StatusTextType.HealMana:
                info._item._uiNumber.gradientTop = Color.blue;
                info._item._uiNumber.gradientBottom = new Color(0.78f, 0.78f, 0.78f, 1.0f);
                break;
            case StatusTextType.DamageMe:
                info._item._uiNumber.gradientTop = Color.red;
                info._item._uiNumber.gradientBottom = new Color(0.78f, 0.78f, 0.78f, 1.0f);
                break;
            case StatusTextType.DamageEnemy:
                info._item._uiNumber.gradientTop = Color.white;
                info._item._uiNumber.gradientBottom = Color.grey;
                break;
            case StatusTextType.Critical:
                info._item._uiNumber.gradientTop = new Color(0.96f, 0.0f, 0.0f, 1.0f);
                info._item._uiNumber.gradientBottom = new Color(0.88f, 0.88f, 0.37f, 1.0f);
                break;
            case StatusTextType.AddGold:
                info._item._uiNumber.gradientTop = new Color(1.0f, 0.85f, 0.29f, 1.0f);
                info._item._uiNumber.gradientBottom = new Color(0.78f, 0.78f, 0.78f, 1.0f);
                break;
            default:
                info._item._uiNumber.gradientTop = Color.white;
                info._item._uiNumber.gradientBottom = Color.grey;
                break;
        }
        info._item._uiNumber.transform.localPosition = position;
    }

    /// <summary>
    /// Unlike SetNumber, x is kept from the projection instead of being snapped to an anchor, the
    /// critical background is hidden and the gold icon is shown.
    /// </summary>
    public static void SetGold(Vector3 pos, int gold, float duration = 0.5f)
    {
        var info = Instance.GetStatusText();

        info._duration = duration;
        info._item._uiNumber.text = CustomString.Format("{0}", gold);
        info._item._uiNumber.effectStyle = UILabel.Effect.None;

        var position = Instance.WorldToScreen(pos);
        position.y += 100.0f;

        info._item._uiNumber.transform.localPosition = position;
        info._item._uiNumber.gameObject.SetActive(true);
        info._item._uiGoldIcon.gameObject.SetActive(true);
        info._item._uiCriticalBg.gameObject.SetActive(false);

        info._item._uiNumber.fontSize = BASEFONTSIZE;
        info._item._uiNumber.gradientTop = new Color(1.0f, 0.85f, 0.29f, 1.0f);
        info._item._uiNumber.gradientBottom = new Color(0.78f, 0.78f, 0.78f, 1.0f);
    }

    public Vector3 WorldToScreen(Vector3 position)
    {
        // Camera.main needs a camera tagged MainCamera.
        var screenPos = Camera.main.WorldToScreenPoint(position);
        // The origin moves to the screen centre: on a 1920x1080 screen, a point projected at (960,
        // 540) becomes (0, 0). Z keeps the distance from the camera.
        screenPos.x -= Screen.width * 0.5f;
        screenPos.y -= Screen.height * 0.5f;

        return screenPos;
    }
}
