/*
 * Drives the main game screen. It sizes the menu and upgrade button grids, shows player and enemy
 * health, spends gold on four stat upgrades, starts play with a stage banner, and runs an
 * interstitial ad button. Awake registers the ad events and requests the first ad, but the start
 * button and the per-frame work stay off until OnInitilize runs. A closed ad grants gold worth
 * half the total upgrade cost. The third view disables the button for thirty minutes; the end time
 * is kept as ticks in player data, and Update counts it down.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIMainMenu : UIBase 
{
	private static UIMainMenu _instance = null;

	public UISprite			_background = null;

	public List<UISprite>	_menuButtonsBg = null;
	public UIGrid			_buttonRoot = null;
	public UIGrid			_upgradeBtnRoot = null;

	public UISprite			_maskStart = null;

	public UIButton			_btnStart = null;
	public UIButton			_btnRestart = null;

	public UIProgressBar	_playerHpBar = null;
	public UIProgressBar	_enemyHpBar = null;
	public UILabel			_playerHp = null;
	public UILabel			_enemyHp = null;
	public UIProgressBar	_uiTouchGauge = null;
	public GameObject		_uiEnableSpeed = null;

	public UISprite			_upgradeBg = null;
	public List<UIButton>	_upgradeButtons = null;
	public List<UISprite>	_upgradeButtonsBg = null;
	public List<UILabel>	_upgradeInfos = null;
	public List<GameObject>	_upgradeEnables = null;

	public UILabel			_uiStage = null;
	public TweenPosition	_stageTweenPos = null;
	public TweenScale		_stageTweenScale = null;
	public TweenAlpha		_stageTweenAlpha = null;

	public UIButton			_uiBtnAds = null;
	public UILabel			_uiRemainAdsView = null;

	/// <summary>
	/// Interstitials shown since SetEnableAds last reset it; OnAds starts the cooldown when it
	/// reaches three.
	/// </summary>
	private int				_viewAdsCount = 0;
	
	private float			_elapseTime = 0;
	/// <summary>
	/// Local time the ad cooldown ends; OnInitilize sets it from stored ticks, and OnAds sets it
	/// thirty minutes ahead.
	/// </summary>
	private System.DateTime	_nextTime;

	private int				_bannerId = -1;

	public static UIMainMenu Instance
	{
		get
		{
			return _instance;
		}
	}

	private bool			_isLoaded = false;
	/// <summary>
	/// Set by the loaded event and cleared by the failure event or when OnAds uses the ad, so each
	/// loaded interstitial allows one OnAds call.
	/// </summary>
	private ObscuredBool	_isLoadedInstitial = false;
	
	/// <summary>
	/// _isLoaded is still false here, so the start button begins disabled. The handlers are
	/// registered before the first load request so its outcome reaches them.
	/// </summary>
	protected override void Awake()
	{
		_instance = this;
		
		base.Awake();

		_btnStart.isEnabled = _isLoaded;

		UM_AdManager.Init();

		UM_AdManager.OnInterstitialClosed += OnInterstitialClosed;
		UM_AdManager.OnInterstitialLoaded += OnInterstitialLoaded;
		UM_AdManager.OnInterstitialLoadFail += OnInterstitialFailed;
		UM_AdManager.LoadInterstitialAd();
		
		_bannerId = UM_AdManager.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
	}
	
	/// <summary>
	/// The ad manager's events are static, so the handlers are removed here to stop calls into a
	/// destroyed menu.
	/// </summary>
	protected override void OnDestroy()
	{
		UM_AdManager.OnInterstitialClosed -= OnInterstitialClosed;
		UM_AdManager.OnInterstitialLoaded -= OnInterstitialLoaded;
		UM_AdManager.OnInterstitialLoadFail -= OnInterstitialFailed;
		
		base.OnDestroy();
	}
	
	/// <summary>
	/// After the third view the check 3 &gt; 3 is false, so the button stays off for the cooldown.
	/// </summary>
	private void OnInterstitialClosed()
	{
		SetAdsReward();
		
		_uiBtnAds.isEnabled = (3 > _viewAdsCount);
		
		UM_AdManager.LoadInterstitialAd();
	}
	
	private void OnInterstitialLoaded()
	{
		_isLoadedInstitial	= true;
	}
	
	private void OnInterstitialFailed()
	{
		_isLoadedInstitial	= false;
	}
	
	private void Update()
	{
		if (!_isLoaded)
		{
			return;
		}

		UpdateNextAds();
	}

	/// <summary>
	/// A stored value of zero means no cooldown. Otherwise the shared label shows the minutes and
	/// seconds left. Once sixty seconds have accumulated, the stored end ticks are compared with
	/// now each frame until they pass; then the button is re-enabled with a fresh count, the stored
	/// value is cleared and the accumulator restarts.
	/// </summary>
	private void UpdateNextAds()
	{
		if (SDataManager.Player._nextAds == 0)
		{
			return;
		}

		TimeSpan span = _nextTime - DateTime.Now;
		_uiRemainAdsView.text = CustomString.Format("{0}:{1}", span.Minutes.ToString("0#"), span.Seconds.ToString("0#"));

		_elapseTime += Time.deltaTime;
		if (_elapseTime >= 60f)
		{
			if (SDataManager.Player._nextAds <= DateTime.Now.Ticks)
			{
				UIMainMenu.Instance.SetEnableAds();

				SDataManager.Player._nextAds = 0;
				_elapseTime = 0;
			}
		}
	}

	/// <summary>
	/// Splits each background into four cells, each 2 pixels narrower than a quarter. Example: an
	/// 800-wide menu background gives cells of 198 and sprites of 196. An upgrade background 800
	/// wide and 150 high gives cells of 198, but its square sprites are 138, capped by the height
	/// minus 10.
	/// </summary>
	private void OnResizeResolution()
	{
		int				width = _background.width / 4 - 2;
		
		_buttonRoot.cellWidth	= width;
		for (int i = 0; i < _menuButtonsBg.Count; i++)
		{
			_menuButtonsBg[i].width = width - 2;
		}

		_buttonRoot.enabled = true;

		width				= _upgradeBg.width / 4 - 2;
		_upgradeBtnRoot.cellWidth = width;
		width				= Math.Min(width, _upgradeBg.height - 10);
		for (int i = 0; i < _upgradeButtonsBg.Count; i++)
		{
			_upgradeButtonsBg[i].width = width - 2;
			_upgradeButtonsBg[i].height = width - 2;
		}

		_upgradeBtnRoot.enabled = true;
	}

	/// <summary>
	/// Lays out the grids, restores a pending ad cooldown from player data, refreshes the upgrade
	/// buttons, and only then enables the start button and the per-frame work.
	/// </summary>
	public void OnInitilize()
	{
		OnResizeResolution();

		if (SDataManager.Player._nextAds > 0)
		{
			_nextTime = new System.DateTime(SDataManager.Player._nextAds);
		}

		OnCheckUpgrade();

		_btnStart.isEnabled = true;
		_isLoaded = true;
	}
	
	/// <summary>
	/// Example: 30 of 120 fills the bar to 0.25 and shows "30 / 120". A max of 0 gives a non-finite
	/// float rather than an exception.
	/// </summary>
	public void SetPlayerHp(int cur, int max)
	{
		float per = (float)cur / (float)max;
		_playerHpBar.value	= per;
		_playerHp.text		= CustomString.Format("{0} / {1}", cur, max);
	}

	public void SetEnemyHp(int cur, int max)
	{
		float per = (float)cur / (float)max;
		_enemyHpBar.value	= per;
		_enemyHp.text		= CustomString.Format("{0} / {1}", cur, max);
	}
	
	public void SetEnableAds(bool isEnable = true)
	{
		_viewAdsCount		= 0;
		_uiBtnAds.isEnabled	= isEnable;
	}

	/// <summary>
	/// Indexes 0 to 3 map to attack, critical, defense and health in all three lists, so each list
	/// must hold at least four entries.
	/// </summary>
	public void OnCheckUpgrade()
	{
		_upgradeButtons[0].isEnabled = SDataManager.Player.IsEnableUpAttack();
		_upgradeButtons[1].isEnabled = SDataManager.Player.IsEnableUpCritical();
		_upgradeButtons[2].isEnabled = SDataManager.Player.IsEnableUpDefense();
		_upgradeButtons[3].isEnabled = SDataManager.Player.IsEnableUpHealth();
		
		_upgradeInfos[0].text = CustomString.Format("Lv.{0}", SDataManager.Player._lvAttack);
		_upgradeInfos[1].text = CustomString.Format("Lv.{0}", SDataManager.Player._lvCritical);
		_upgradeInfos[2].text = CustomString.Format("Lv.{0}", SDataManager.Player._lvDefense);
		_upgradeInfos[3].text = CustomString.Format("Lv.{0}", SDataManager.Player._lvHealth);

		_upgradeEnables[0].SetActive(_upgradeButtons[0].isEnabled);
		_upgradeEnables[1].SetActive(_upgradeButtons[1].isEnabled);
		_upgradeEnables[2].SetActive(_upgradeButtons[2].isEnabled);
		_upgradeEnables[3].SetActive(_upgradeButtons[3].isEnabled);

		UpdateAdsReward();
	}
	
	/// <summary>
	/// Gold is deducted first. Only when MinusGold succeeds does the level rise, the player's
	/// status take the new level and achievements get checked. The buttons are refreshed either
	/// way, and the three methods below follow the same steps.
	/// </summary>
	public void OnUpgradeAttack()
	{
		int cost = SDataManager.Player.GetCostAttack();
		if (SDataManager.Player.MinusGold(cost))
		{
			int level = SDataManager.Player.AddLvAttack(1);
			GameManager.Player._status.UpgradeAttack(level);
			AchieveManager.Instance.CheckAchieve(StatusType.Attack, level);
		}

		OnCheckUpgrade();
	}

	public void OnUpgradeCritical()
	{
		int cost = SDataManager.Player.GetCostCritical();
		if (SDataManager.Player.MinusGold(cost))
		{
			int level = SDataManager.Player.AddLvCritical(1);
			GameManager.Player._status.UpgradeCritical(level);
			AchieveManager.Instance.CheckAchieve(StatusType.Critical, level);
		}

		OnCheckUpgrade();
	}

	public void OnUpgradeDefense()
	{
		int cost = SDataManager.Player.GetCostDefense();
		if (SDataManager.Player.MinusGold(cost))
		{
			int level = SDataManager.Player.AddLvDefense(1);
			GameManager.Player._status.UpgradeDefense(level);
			AchieveManager.Instance.CheckAchieve(StatusType.Defense, level);
		}

		OnCheckUpgrade();
	}

	public void OnUpgradeHealth()
	{
		int cost = SDataManager.Player.GetCostHealth();
		if (SDataManager.Player.MinusGold(cost))
		{
			int level = SDataManager.Player.AddLvHealth(1);
			GameManager.Player._status.UpgradeHealth(level);
			AchieveManager.Instance.CheckAchieve(StatusType.health, level);
			SetPlayerHp((int)GameManager.Player._status._curHealth, (int)GameManager.Player._status._maxHealth);
		}
		
		OnCheckUpgrade();
	}

	public void OnGameOver()
	{
		_maskStart.gameObject.SetActive(true);
	}

	public void SetTouchGauge(float value)
	{
		_uiTouchGauge.value = value;
		_uiEnableSpeed.SetActive(1f <= value);
	}

	public void OnStageView()
	{
		AudioManager.Instance.PlaySound("Stage");
		
		_uiStage.text = CustomString.Format("Stage {0}", SDataManager.Player._stage);
		_uiStage.gameObject.SetActive(true);

		// Tweens are rewound before playing, so each stage banner animates from the start.
		_stageTweenPos.ResetToBeginning();
		_stageTweenScale.ResetToBeginning();
		_stageTweenAlpha.ResetToBeginning();

		_stageTweenPos.PlayForward();
		_stageTweenScale.PlayForward();
		_stageTweenAlpha.PlayForward();
	}

	public void OnPlay()
	{
		_maskStart.gameObject.SetActive(false);
		_btnStart.gameObject.SetActive(false);
		_btnRestart.gameObject.SetActive(true);

		OnStageView();

		GameManager.IsGameStart = true;
	}

	public void OnCharacter()
	{
		UICharacter.Instance.OnOpen();
	}

	public void OnStore()
	{
		UIStore.Instance.OnOpen();
	}

	public void OnTrophy()
	{
		UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
	}

	public void OnAds()
	{
		// Nothing is shown or counted until an interstitial has loaded.
		if (!_isLoadedInstitial)
		{
			return;
		}
		// The ad is used up before it is shown, so further taps do nothing until the next
		// interstitial loads.
		_isLoadedInstitial = false;

		if (UM_AdManager.IsInited)
		{
			UM_AdManager.ShowInterstitialAd();
		}

		// The view is counted whether or not the ad manager reports being initialized.
		_viewAdsCount++;
		// Earlier views disable the button only until OnInterstitialClosed re-enables it.
		if (3 <= _viewAdsCount)
		{
			_uiBtnAds.isEnabled = false;

			_nextTime = DateTime.Now.AddMinutes(30);
			SDataManager.Player._nextAds = _nextTime.Ticks;
		}
		else
		{
			_uiBtnAds.isEnabled = false;
		}
	}

	/// <summary>
	/// During a cooldown the shared label shows the countdown. Otherwise it shows the reward, using
	/// integer division: a total cost of 1001 shows "500G".
	/// </summary>
	private void UpdateAdsReward()
	{
		if (SDataManager.Player._nextAds > 0)
		{
			return;
		}
		
		int cost = SDataManager.Player.GetCostTotal();
		cost /= 2;
		_uiRemainAdsView.text = CustomString.Format("{0}G", cost);
	}
	
	/// <summary>
	/// Grants the same amount that UpdateAdsReward displays, then refreshes the upgrade buttons
	/// because gold has changed.
	/// </summary>
	public void SetAdsReward()
	{
		int cost = SDataManager.Player.GetCostTotal();
		cost /= 2;
		SDataManager.Player.AddFreeGold(cost);

		OnCheckUpgrade();
	}
}
