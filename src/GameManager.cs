/*
 * Runs a one-on-one fight between the player Character and an enemy Character. Awake hooks up
 * logging, the game service and purchase callbacks, and runs OnInitialize either at once or after
 * SDataManager finishes loading. OnInitialize sets player stats from saved upgrade levels and
 * spawns an enemy. Update turns touch releases into a faster player attack tempo that decays back
 * over time and drives a gauge. The attack and death callbacks installed on both characters deal
 * damage, pay gold, and reset or advance the stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class GameManager : MonoBehaviour
{
	private static GameManager _instance;

	public Transform _modelRoot;
	public Transform _playerPos;
	public Transform _enemyPos;

	public Character _player;
	[HideInInspector]
	public Character _enemy;

	/// <summary>
	/// Gates everything in Update after the Escape check; set by OnGamePlay and cleared by
	/// OnDiePlayer.
	/// </summary>
	private bool _isGameStart;
	private float _speedDuration = 1f;

	/// <summary>
	/// Gold pool for the current enemy, set to its max health. Each hit pays the share of it equal
	/// to the share of health removed.
	/// </summary>
	private ObscuredInt _stageReward = 0;
	private ObscuredBool _enableTouchMax = false;
	private ObscuredBool _isCheated = false;

	public static GameManager Instance
	{
		get
		{
			return _instance;
		}
	}

	public static Character Player
	{
		get { return Instance._player; }
	}

	public static bool IsGameStart
	{
		set { Instance._isGameStart = value; }
		get { return Instance._isGameStart; }
	}

	void Awake()
	{
		_instance = this;
		Application.logMessageReceived += DLog.LogCustom;
		// Initialization needs the save data: it runs now if SDataManager has already started, and
		// otherwise waits until onInitialze is raised.
		if (SDataManager.IsGameStart)
		{
			OnInitialize();
		}
		else
		{
			SDataManager.onInitialze += OnInitialize;
		}

		if (!ObscuredCheatingDetector.IsRunning)
			ObscuredCheatingDetector.StartDetection(OnCheatDetected);

		UM_GameServiceManager.Instance.Connect();
		UM_GameServiceManager.OnPlayerConnected += OnPlatformConnected;

		//초기화 및 기본 셋팅만 해줌 아직 로그인등 x 
		UM_InAppPurchaseManager.Client.Connect();
		//이벤트 함수 설정
		UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
		UM_InAppPurchaseManager.Client.OnRestoreFinished += OnPurchasesRestoreFinishedAction;
	}

	/// <summary>
	/// Each static subscription made in Awake is removed here, so no platform or log callback
	/// reaches a destroyed manager.
	/// </summary>
	void OnDestroy()
	{
		if (SDataManager.onInitialze != null)
			SDataManager.onInitialze -= OnInitialize;

		UM_GameServiceManager.OnPlayerConnected -= OnPlatformConnected;

		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
		UM_InAppPurchaseManager.Client.OnRestoreFinished -= OnPurchasesRestoreFinishedAction;

		Application.logMessageReceived -= DLog.LogCustom;
	}

	void OnCheatDetected()
	{
		_isCheated = true;

		UM_InAppPurchaseManager.Client.Purchase("Gold_8");
	}

	void OnApplicationPause(bool isPause)
	{
		TimeManager.Pause = isPause;

		// Saving on pause as well as on quit writes progress whenever the app goes to the
		// background.
		if (isPause)
		{
			SDataManager.Instance.Save();
		}
	}

	void OnApplicationQuit()
	{
		SDataManager.Instance.Save();
	}

	public void OnInitialize()
	{
		_player.OnInitialize();
		// Player stats come from the four saved upgrade levels, while the enemy's come from the
		// stage number in UpdateDataEnemy.
		_player._status.OnInitialize(SDataManager.Player._lvAttack, SDataManager.Player._lvCritical,
														SDataManager.Player._lvDefense, SDataManager.Player._lvHealth);

		UIMainMenu.Instance.SetPlayerHp(_player._status._curHealth, _player._status._maxHealth);

		_player.onAttack = OnAttackPlayer;
		_player._status.onDie = OnDiePlayer;

		UpdateDataEnemy();

		UIMainMenu.Instance.OnInitilize();
        UIStore.Instance.OnInitialize();

        // _nextAds holds a DateTime tick count. Once the current time has passed it, the ad is
        // offered and the stored time is cleared to 0.
        bool isEnableAds = SDataManager.Player._nextAds <= DateTime.Now.Ticks;
        if(isEnableAds)
            SDataManager.Player._nextAds = 0;
        UIMainMenu.Instance.SetEnableAds(isEnableAds);

	}

	void OnPlatformConnected()
	{
		AchieveManager.Instance.OnInitialize();
	}

	void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
	{
		//구매에 성공한 경우
		if (result.isSuccess)
		{
			//구매한 정보에서 Key를 제품정보에서 검색 Price를 얻어온다
			DataStore data = DataStore.GetDataByKey_Market(result.product.id);
			SDataManager.Player.AddCashGold(data._Reward + data._Bonus);

            UIStore.Instance.UpdateData();

            DLog.Log("Purchase Jewel : {0} -> {1}", result.product.id, result.ResponceCode);
		}

		UIStore.Instance._uiBuyMask.SetActive(false);
	}

	private void OnPurchasesRestoreFinishedAction(UM_BaseResult result)
	{
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}

		if (_isGameStart == false)
			return;

		// Each touch that ends this frame first lowers _animationTerm by deltaTime/0.2. Once the
		// term is at or below 0, each release raises _animationSpeed by 2·deltaTime/0.2 instead.
		// At deltaTime 0.02 that is 0.1 of term or 0.2 of speed per release. The next release
		// after speed reaches 2 pins term at 0 and speed at 2, and opens a 3 second max window.
		if (!UICamera.isOverUI)
		{
			if (Input.touchCount > 0)
			{
				for (int ind = 0; ind < Input.touchCount; ind++)
				{
					Touch touch = Input.GetTouch(ind);

                    if (touch.phase == TouchPhase.Ended)
                    {
                        if (_player._animationTerm > 0)
                        {
                            _player._animationTerm -= (1f * TimeManager.deltaTime) / 0.2f;
                        }
                        else
                        {
                            if (_player._animationSpeed < 2f)
                            {
                                _player._animationSpeed += (2f * TimeManager.deltaTime) / 0.2f;
                            }
                            else
                            {
                                _player._animationTerm = 0;
                                _player._animationSpeed = 2f;
                                _speedDuration = 3f;
                                _enableTouchMax = true;
                            }
                        }
                    }
				}
			}
		}

		// During the max window nothing decays. After it, term climbs back at 0.25 per second (0
		// to 1 in 4 s). Only then does speed fall at 0.5 per second (2 to 1 in 2 s), after which
		// both are pinned at 1.
		if (_enableTouchMax)
		{
			_speedDuration -= TimeManager.deltaTime;
			if (_speedDuration <= 0)
			{
				_enableTouchMax = false;
			}
		}
		else
		{
			if (_player._animationTerm < 1)
			{
				_player._animationTerm += (0.05f * TimeManager.deltaTime) / 0.2f;
			}
			else
			{
				if (_player._animationSpeed > 1)
				{
					_player._animationSpeed -= (0.1f * TimeManager.deltaTime) / 0.2f;
				}
				else
				{
					_player._animationTerm = 1;
					_player._animationSpeed = 1;
				}
			}
		}

		// Maps the two values onto 0..1: term 1 with speed 1 gives 0, term 0 with speed 2 gives 1,
		// and term 0 with speed 1.5 gives 0.75.
		float ratio = ((1 - _player._animationTerm) + (_player._animationSpeed - 1)) * 0.5f;
		UIMainMenu.Instance.SetTouchGauge(ratio);
	}

	/// <summary>
	/// exceptionId keeps the same enemy from being drawn twice in a row; 0 accepts any draw. The
	/// chosen id is saved as _lastEnemy before loading, so quitting mid-fight brings this enemy
	/// back.
	/// </summary>
	private void UpdateDataEnemy(int exceptionId = 0)
	{
		int index = 0;

		//지난판에 게임을 하다가 중간에 나갔을 경우 해당 몬스터를 보여준다
		if (SDataManager.Player._lastEnemy > 0)
		{
			index = SDataManager.Player._lastEnemy;
		}
		else
		{
			while (true)
			{
				List<DataCharacter> dataList = DataCharacter.GetList();
				int rand = UnityEngine.Random.Range(0, dataList.Count);
				index = dataList[rand].ID;

				if (exceptionId == 0 || exceptionId != index)
					break;
			}

			SDataManager.Player._lastEnemy = index;
		}

		if (index > 0)
		{
			if (_enemyPos.childCount > 0)
				NGUITools.DestroyChildren(_enemyPos);

			int stage = SDataManager.Player._stage;
			_enemy = Character.OnCharacterLoad(index, _enemyPos);
			_enemy.OnInitialize();
			_enemy._status.OnInitialize( stage);

			// Stage speeds up the enemy's tempo in whole steps of four stages. Stage 10 gives 10/4
			// = 2, so term drops by 0.02, or speed rises by 0.02 when term is already 0.
			if (_enemy._animationTerm > 0)
			{
                _enemy._animationTerm -= (stage / 4) * 0.01f;
			}
			else
			{

				if (_enemy._animationSpeed < 2f)
				{
					_enemy._animationTerm = 0;
                    _enemy._animationSpeed += (stage / 4) * 0.01f;
				}
			}

			_enemy.onAttack = OnAttackEnemy;
			_enemy._status.onDie = OnDieEnemy;

			UIMainMenu.Instance.SetEnemyHp(_enemy._status._curHealth, _enemy._status._maxHealth);

			_stageReward = _enemy._status._maxHealth;
		}
		else
		{
			DLog.LogError("Load Character Failed!!");
		}
	}

	/// <summary>
	/// Reward is _stageReward times the fraction of max health this hit removed. With max health
	/// and reward both 500, a 40 damage hit gives a ratio of 0.08 and 40 gold. The ratio uses the
	/// full hit, not the health that was actually left.
	/// </summary>
	private void OnAttackPlayer()
	{
		int damage = _enemy._status.OnDamage(_player._status, StatusTextType.DamageEnemy);
		UIMainMenu.Instance.SetEnemyHp(_enemy._status._curHealth, _enemy._status._maxHealth);

		float ratio = damage * 1f / _enemy._status._maxHealth;
		DLog.Log("Damage Reward : {0} -> {1}", _stageReward, ratio);

		int reward = (int)((int)_stageReward * ratio);

		SDataManager.Player.AddFreeGold(reward);

	    UIMainMenu.Instance.OnCheckUpgrade();

        AudioManager.Instance.PlaySound("Hitted");

        Vector3 pos = _player.transform.position;
        pos.x = 0;
		UIStatusText.SetGold(Vector3.zero, reward, 1f);
	}

	private void OnAttackEnemy()
	{
		_player._status.OnDamage(_enemy._status, StatusTextType.DamageMe);
		UIMainMenu.Instance.SetPlayerHp(_player._status._curHealth, _player._status._maxHealth);
	}

	/// <summary>
	/// Player death stops the fight but leaves the stage and _lastEnemy unchanged, so the retry is
	/// against the same enemy at full health.
	/// </summary>
	private void OnDiePlayer()
	{
		_isGameStart = false;
		_enableTouchMax = false;

        _player._animator.Play("Stand", true);
        _enemy._animator.Play("Stand", true);
        _player._animationSpeed = 1f;
        _player._animationTerm = 1f;

		UIMainMenu.Instance.SetTouchGauge(0f);

		_player._status.Reset();
		_enemy._status.Reset();

		UIMainMenu.Instance.SetPlayerHp(_player._status._curHealth, _player._status._maxHealth);
		UIMainMenu.Instance.SetEnemyHp(_enemy._status._curHealth, _enemy._status._maxHealth);

		UIMainMenu.Instance.OnGameOver();
	}

	/// <summary>
	/// Clears _lastEnemy before UpdateDataEnemy so a new enemy is drawn, and passes the old id as
	/// the one to exclude. _isGameStart stays true, so the fight goes on.
	/// </summary>
	private void OnDieEnemy()
	{
		UIMainMenu.Instance.SetEnemyHp(0, _enemy._status._maxHealth);

        _player._animationTerm = 1f;
        _player._animationSpeed = 1f;
		_enableTouchMax = false;

		SDataManager.Player._stage++;

		//스테이지가 클리어될경우 몬스터가 바뀌게 한다
		int exceptionId = SDataManager.Player._lastEnemy;
		SDataManager.Player._lastEnemy = 0;

		UpdateDataEnemy(exceptionId);

		UIMainMenu.Instance.OnStageView();

		//스테이지 클리어 리더보드 등록
		if (UM_GameServiceManager.Instance != null && UM_GameServiceManager.Instance.IsConnected)
		{
			UM_GameServiceManager.Instance.SubmitScore("StageClear", SDataManager.Player._stage);
		}
	}

	#region GameLogic
	// Upgrade Data
	// level -> data

	public void OnGamePlay()
	{
		_isGameStart = true;
	}

	/// <summary>
	/// Linear per-level formulas shared with Status: level 3 gives attack 18, critical 0.75,
	/// defense 9 and health 300.
	/// </summary>
	public static int GetAttack(int level)
	{
        return level * 6;
	}

	public static float GetCritical(int level)
	{
        return level * 0.25f;
	}

	public static int GetDefense(int level)
	{
        return level * 3;
	}

	public static int GetHealth(int level)
	{
        return level * 100;
	}
	#endregion
}
