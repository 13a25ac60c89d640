/*
 * Character upgrade window: a singleton panel that slides between its placed position and a point
 * above it. It shows four stats (attack, critical, defense, health) as level and value labels, and
 * spends gold to raise a level. Level texts come from SDataManager.Player and values come from
 * GameManager.Player._status. The upgrade buttons are enabled from checks on SDataManager.Player.
 * Each upgrade handler charges the cost, raises the level, reapplies the status, reports the level
 * to AchieveManager and refreshes the labels. It then rechecks the buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICharacter : UIBase
{
    private static UICharacter _instance;

    public static UICharacter Instance
    {
        get { return UICharacter._instance; }
    }

	public UIWidget _uiWindowBg;
	public UIWidget _uiMaskBg;

	public List<UILabel> _upgradeInfos;
    public List<UILabel> _statusValues;
    public List<UIButton> _upgradeButtons;
	public UIGrid _uiRoot;
	public List<UIWidget> _items;

	public UIButton _btnClose;
	public TweenPosition _tweenPos;

    /// <summary>
    /// The instance is assigned even though base.Awake may then deactivate a popup window.
    /// </summary>
    protected override void Awake()
    {
        _instance = this;

        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
		// The tween runs from the placed position to a point raised by the window height plus 150.
		// For example, a 400-high window at y 0 gets y 550. OnOpen plays toward that point and
		// OnClose plays back.
		_tweenPos.from = _uiWindowBg.transform.localPosition;

		var pos = _uiWindowBg.transform.localPosition;
		pos.y += _uiWindowBg.height + 150;
		_tweenPos.to = pos;

		Resize ();
	}

	void Resize()
	{
		// Each of the four grid rows takes a quarter of the window height. With a height of 400,
		// rows are 100, items 92 and grid cells 98, which leaves a gap between items.
		var height = _uiWindowBg.height / 4;
		for (var i = 0; i < _items.Count; ++i) {
			_items [i].height = height - 8;
		}
		_uiRoot.cellHeight = height - 2;
		_uiRoot.enabled = true;
	}

	void OnRefresh()
    {
        OnCheckUpgrade();
        SetLevelData();
        SetValueData();
    }

    /// <summary>
    /// Indices 0 to 3 stand for attack, critical, defense and health here and in the two lists
    /// below, so each list needs at least four entries.
    /// </summary>
    public void SetLevelData()
    {
        _upgradeInfos[0].text = CustomString.Format("Lv.{0}", SDataManager.Player._lvAttack);
        _upgradeInfos[1].text = CustomString.Format("Lv.{0}", SDataManager.Player._lvCritical);
        _upgradeInfos[2].text = CustomString.Format("Lv.{0}", SDataManager.Player._lvDefense);
        _upgradeInfos[3].text = CustomString.Format("Lv.{0}", SDataManager.Player._lvHealth);
    }

    public void SetValueData()
    {
        _statusValues[0].text = CustomString.Format("{0}", GameManager.Player._status._attack);
        _statusValues[1].text = CustomString.Format("{0}", GameManager.Player._status._critical);
        _statusValues[2].text = CustomString.Format("{0}", GameManager.Player._status._defense);
        _statusValues[3].text = CustomString.Format("{0}", GameManager.Player._status._maxHealth);
    }

    public void OnCheckUpgrade()
    {
        _upgradeButtons[0].isEnabled = SDataManager.Player.IsEnableUpAttack();
        _upgradeButtons[1].isEnabled = SDataManager.Player.IsEnableUpCritical();
        _upgradeButtons[2].isEnabled = SDataManager.Player.IsEnableUpDefense();
        _upgradeButtons[3].isEnabled = SDataManager.Player.IsEnableUpHealth();
    }

    public void OnUpgradeAttack()
    {
        var cost = SDataManager.Player.GetCostAttack();
        // Level, status and achievement change only when MinusGold reports that the gold was
        // taken. The button check at the end runs either way, so a failed purchase still updates
        // which buttons are enabled.
        if (SDataManager.Player.MinusGold(cost))
        {
            var lv = SDataManager.Player.AddLvAttack(1);
            GameManager.Player._status.UpgradeAttack(lv);
            AchieveManager.Instance.CheckAchieve(StatusType.Attack, lv);

            SetLevelData();
            SetValueData();
        }

        OnCheckUpgrade();
    }

    public void OnUpgradeCritical()
    {
        var cost = SDataManager.Player.GetCostCritical();
        if (SDataManager.Player.MinusGold(cost))
        {
            var lv = SDataManager.Player.AddLvCritical(1);
            GameManager.Player._status.UpgradeCritical(lv);
            AchieveManager.Instance.CheckAchieve(StatusType.Critical, lv);

            SetLevelData();
            SetValueData();
        }

        OnCheckUpgrade();
    }

    public void OnUpgradeDefense()
    {
        var cost = SDataManager.Player.GetCostDefense();
        if (SDataManager.Player.MinusGold(cost))
        {
            var lv = SDataManager.Player.AddLvDefense(1);
            GameManager.Player._status.UpgradeDefense(lv);
            AchieveManager.Instance.CheckAchieve(StatusType.Defense, lv);

            SetLevelData();
            SetValueData();
        }

        OnCheckUpgrade();
    }

    public void OnUpgradeHealth()
    {
        var cost = SDataManager.Player.GetCostHealth();
        if (SDataManager.Player.MinusGold(cost))
        {
            var lv = SDataManager.Player.AddLvHealth(1);
            GameManager.Player._status.UpgradeHealth(lv);
            // Health also sends the current and max health, truncated to int, to the main menu HP
            // display.
            UIMainMenu.Instance.SetPlayerHp((int)GameManager.Player._status._curHealth, (int)GameManager.Player._status._maxHealth);
            AchieveManager.Instance.CheckAchieve(StatusType.health, lv);

            SetLevelData();
            SetValueData();
        }

        OnCheckUpgrade();
    }

	public void OnOpen()
    {
        // Labels and buttons are refreshed before the slide starts, so the window opens with
        // current data.
        OnRefresh();
		_tweenPos.PlayForward ();
		_btnClose.gameObject.SetActive (true);
    }

	public void OnClose()
	{
		_tweenPos.PlayReverse ();
		_btnClose.gameObject.SetActive (false);
	}
}
