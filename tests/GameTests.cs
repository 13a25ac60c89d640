/*
 * Drives the game through its main scene the way a player would, then checks with mostly direct
 * calls the rules those jobs rest on. A job test calls Start, which builds the scene and runs ten
 * frames for the master data and the save to load. It then acts through Click, Tap and Host calls,
 * each followed by frames, and reads the results from labels, bars and buttons found by name.
 * Frames here run at 1/30 s, so Seconds and Until turn game time into frame counts. The
 * constructor and Dispose watch the log, so any error or exception a script logs fails the test
 * once cleanup is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs through the player's main scene (clicks, taps, frames), and the rules they rest on.
/// </summary>
public class GameTests : EngineTest, IDisposable
{
	/// <summary>
	/// The order matches the upgrade buttons and labels, so expected arrays in the tests read
	/// attack, critical, defense, health.
	/// </summary>
	static readonly string[] Stats = { "Attack", "Critical", "Defense", "Health" };
	static UM_GameServiceManager Service { get { return UM_GameServiceManager.Instance; } }
	static SDataPlayer Save { get { return SDataManager.Player; } }
	static GameManager Game { get { return GameManager.Instance; } }

	/// <summary>
	/// Every logged message text is kept; the trophy test looks for leaderboard lines here.
	/// </summary>
	readonly List<string> _logs = new List<string>();
	readonly List<string> _errors = new List<string>();

	public GameTests()
	{
		// Scores and achievements are cleared first, so each test's asserts see only what it
		// reported itself.
		Service.Scores.Clear();
		Service.Achievements.Clear();
		// Subscribed for each test and removed in Dispose, so messages logged after this test ends
		// never reach its lists.
		Application.logMessageReceived += OnLog;
	}

	void OnLog(string text, string stack, LogType type)
	{
		_logs.Add(text);
		// Only errors and exceptions feed the check in Dispose; warnings and plain logs do not
		// fail a test.
		if (type == LogType.Error || type == LogType.Exception) _errors.Add(text);
	}

	/// <summary>No script logged an error or exception during the test.</summary>
	public new void Dispose()
	{
		// The class lists IDisposable again, so this method runs in place of the base one. The
		// handler comes off first, then the base resets the engine and deletes the cache. The
		// assert runs last, so a logged error still fails the test without skipping the cleanup.
		Application.logMessageReceived -= OnLog;
		base.Dispose();
		Assert.Empty(_errors);
	}

	#region helpers
	/// <summary>The player's start: the scene, then frames for the master data and save to load.</summary>
	static void Start()
	{
		MainScene.Build();
		// Ten frames give the master data and save time to load. The test that checks the disabled
		// Start button builds the scene itself instead.
		Frames(10);
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, name + " is not shown");
		return go;
	}

	static void Click(string name)
	{
		// The click is handled at once and then one frame runs, so anything it starts has stepped
		// once before the asserts.
		Host.Click(Find(name));
		Frames(1);
	}

	static void Tap(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Each tap is a touch that ends in its own frame, so Tap(3) runs three frames.
			Host.SetTouches(TouchPhase.Ended);
			Frames(1);
		}
	}

	static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }
	static float Bar(string name) { return Find(name).GetComponent<UIProgressBar>().value; }
	static bool Enabled(string name) { return Find(name).GetComponent<UIButton>().isEnabled; }
	/// <summary>
	/// GameObject.Find only returns active objects, so a hidden window or button reads as not shown
	/// rather than failing the assert in Find.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name) != null; }

	/// <summary>Runs frames until the condition holds, at most the given game time.</summary>
	static void Until(Func<bool> condition, float seconds, string what)
	{
		// The condition is checked before each frame and the loop stops early. With 30 frames a
		// second, a limit of 3 means at most 90 frames; the assert then checks the condition once
		// more.
		for (int i = 0; i < seconds * 30 && !condition(); i++) Frames(1);
		Assert.True(condition(), what);
	}

	/// <summary>Saves (as quitting does) and starts the player again on the same cache.</summary>
	static void Restart()
	{
		// Quit comes before Reset so the save is written before the objects that hold it are
		// cleared. Start then reads it back from the same cache folder.
		Host.Quit();
		Host.Reset();
		Start();
	}

	static SDataPlayer SavedPlayer()
	{
		// Reads the file on disk rather than the live save object, so the asserts see what a later
		// start would load.
		return SDataCharacter.Load<SDataPlayer>(SDataManager.Instance.LoadFile("Player"));
	}
	#endregion

	#region jobs
	[Fact]
	public void StartShowsBarsLevelsAdRewardThenEnablesStart()
	{
		// Built without Start so the button can be checked before any frame: Start stays disabled
		// until the data has loaded.
		MainScene.Build();
		Assert.False(Enabled("Start"));
		Frames(10);

		Assert.Equal(1f, Bar("PlayerHpBar"));
		Assert.Equal("100 / 100", Text("PlayerHp"));
		Assert.Equal(1f, Bar("EnemyHpBar"));
		Assert.Equal("100 / 100", Text("EnemyHp"));
		foreach (string stat in Stats)
		{
			Assert.Equal("Lv.1", Text(stat + "Level"));
			Assert.False(Enabled(stat));	// no gold yet
			Assert.False(Shown(stat + "Up"));
		}
		Assert.Equal("600G", Text("AdsReward"));	// (50 + 1000 + 50 + 100) / 2
		Assert.True(Enabled("Ads"));
		Assert.True(Enabled("Start"));
	}

	[Fact]
	public void BattleHitsEarnsGoldClearsStagesUntilTheHeroDiesAndRestartResumes()
	{
		Start();
		// 1500 is exactly four attack upgrades at 50 × level²: 50 + 200 + 450 + 800. Gold
		// therefore ends at 0.
		Save.AddFreeGold(1500);
		UIMainMenu.Instance.OnCheckUpgrade();
		for (int i = 0; i < 4; i++) Click("Attack");	// Lv.5: attack 30 against defense 3
		Assert.Equal(0, Save.Gold);

		Seconds(2);
		Assert.Equal(1f, Bar("EnemyHpBar"));	// nothing happens before Start

		Click("Start");
		Assert.False(Shown("Start"));
		Assert.Equal("Stage 1", Text("Stage"));
		// Kept so the test can check that this enemy is destroyed and replaced once the stage is
		// cleared.
		Character first = Game._enemy;
		Until(() => first._status._curHealth < 100, 3, "the hero hits");
		// The damage is read from the enemy's health rather than fixed, and both the gold and the
		// floating number are checked against it.
		int lost = 100 - first._status._curHealth;
		Assert.InRange(Save.Gold, lost - 1, lost);	// the hit's share of the enemy's health
		Assert.Equal(first._status._curHealth / 100f, Bar("EnemyHpBar"));
		Assert.Contains(UIStatusText.Instance.GetComponentsInChildren<UIStatusTextItem>(), item => item._uiNumber.text == lost.ToString());
		Until(() => GameManager.Player._status._curHealth < 100, 3, "the enemy hits");
		Assert.True(Bar("PlayerHpBar") < 1f);

		Until(() => Save._stage == 2, 15, "the first enemy dies");
		// A destroyed object converts to false, so this checks that the first enemy was destroyed.
		Assert.False(first);
		Assert.NotEqual(first.name, Game._enemy.name);
		Assert.Equal(1f, Bar("EnemyHpBar"));
		Assert.Equal("Stage 2", Text("Stage"));
		// The StageClear score reported equals the new stage number, 2.
		Assert.Equal(new long[] { 2 }, Service.Scores["StageClear"]);

		// With no more upgrades the hero loses within 40 s. The hero's bar then refills and stays
		// full for two seconds, so no battle runs until Restart.
		Until(() => Shown("Restart"), 40, "the hero dies");
		Assert.False(GameManager.IsGameStart);
		Assert.Equal(1f, Bar("PlayerHpBar"));
		Seconds(2);
		Assert.Equal(1f, Bar("PlayerHpBar"));

		Click("Restart");
		Assert.False(Shown("Restart"));
		Until(() => Bar("PlayerHpBar") < 1f, 5, "the battle goes on");
	}

	[Fact]
	public void TapsFillTheGaugeAndFullSpeedBoostsForThreeSeconds()
	{
		Start();
		Click("Start");
		// Three taps fill part of the gauge and 23 fill it. A full gauge shows SpeedMax and
		// doubles the hero's animation speed.
		Tap(3);
		Assert.InRange(Bar("TouchGauge"), 0.2f, 0.99f);
		Assert.False(Shown("SpeedMax"));

		Tap(20);
		Assert.Equal(1f, Bar("TouchGauge"));
		Assert.True(Shown("SpeedMax"));
		Assert.Equal(2f, GameManager.Player._animationSpeed);
		// SpeedMax is still up at 2.5 s and gone by 3.5 s, bracketing a three-second boost. The
		// gauge then drops below full.
		Seconds(2.5f);
		Assert.True(Shown("SpeedMax"));
		Seconds(1f);
		Assert.False(Shown("SpeedMax"));
		Assert.True(Bar("TouchGauge") < 1f);
	}

	[Fact]
	public void UpgradesSpendGoldRaiseTheStatAndFollowWhatGoldAllows()
	{
		Start();
		Click("Attack");	// disabled: nothing changes
		Assert.Equal("Lv.1", Text("AttackLevel"));
		Assert.Equal(6, (int)GameManager.Player._status._attack);

		Click("Ads");	// 600 free gold
		// The ad's 600 free gold plus 100 paid makes 700. Attack 50, defense 50 and health 100 are
		// affordable; critical's 1000 is not.
		Save.AddCashGold(100);
		UIMainMenu.Instance.OnCheckUpgrade();
		Assert.Equal(new[] { true, false, true, true }, Stats.Select(Enabled));

		// Attack costs 50, then health costs 100 and 400 (100 × level²), so 700 − 50 − 100 − 400 =
		// 150. Attack becomes 6 × level and max health 100 × level.
		Click("Attack");
		Assert.Equal(550, (int)Save._freeGold);	// free gold first
		Assert.Equal(100, (int)Save._cashGold);
		Assert.Equal("Lv.2", Text("AttackLevel"));
		Assert.Equal(12, (int)GameManager.Player._status._attack);
		Click("Health");	// 100
		Click("Health");	// 400
		Assert.Equal("Lv.3", Text("HealthLevel"));
		Assert.Equal(300, (int)GameManager.Player._status._maxHealth);
		Assert.Equal("300 / 300", Text("PlayerHp"));
		Assert.Equal(150, Save.Gold);
		// With 150 left, only defense (50) is affordable: attack at Lv.2 costs 200 and health at
		// Lv.3 costs 900. Each stat's Up marker follows the same check.
		Assert.Equal(new[] { false, false, true, false }, Stats.Select(Enabled));
		Assert.False(Shown("AttackUp"));
		Assert.True(Shown("DefenseUp"));
	}

	[Fact]
	public void CharacterScreenOpensWithLevelsAndValuesUpgradesAndCloses()
	{
		Start();
		Click("Ads");
		Click("Character");
		// Half a second lets the window slide in to y 0. Closing it moves it back to -550.
		Seconds(0.5f);
		Assert.Equal(0f, Find("CharWindow").transform.localPosition.y);
		Assert.Equal(new[] { "Lv.1", "Lv.1", "Lv.1", "Lv.1" }, Stats.Select(s => Text("Char" + s + "Level")));
		Assert.Equal(new[] { "6", "0.25", "3", "100" }, Stats.Select(s => Text("Char" + s + "Value")));
		Assert.Equal(new[] { true, false, true, true }, Stats.Select(s => Enabled("Char" + s)));

		// The Lv.1 values are attack 6, critical 0.25, defense 3 and health 100. Defense at Lv.2
		// shows 6, and the 50 it costs leaves 600 − 50 = 550 gold.
		Click("CharDefense");
		Assert.Equal("Lv.2", Text("CharDefenseLevel"));
		Assert.Equal("6", Text("CharDefenseValue"));
		Assert.Equal(550, Save.Gold);

		Click("CharClose");
		Seconds(0.5f);
		Assert.Equal(-550f, Find("CharWindow").transform.localPosition.y);
		// CharClose is inactive once the window has closed, so Shown finds nothing.
		Assert.False(Shown("CharClose"));
	}

	[Fact]
	public void StoreListsRowsBuyShowsMaskUnpaidAddsNothingPaidAddsGold()
	{
		Start();
		Assert.False(Shown("UIStore"));
		Click("Store");
		UIStoreItem[] items = UIStore.Instance.GetComponentsInChildren<UIStoreItem>();
		Assert.Equal(new[] { "Gold_1", "Gold_3", "Gold_5", "Gold_8" }, items.Select(i => (string)i._data._Key_Market));
		// The label shows the reward, then the bonus wrapped in colour markup: Gold_3 gives 3000
		// plus 300.
		Assert.Equal("3000 + [00aaff]300[-]", items[1]._uiGold.text);
		Assert.Equal("0", Text("StoreGold"));
		Assert.False(Shown("BuyMask"));

		// The mask appears on the click itself. The unpaid answer comes in the next frame, removes
		// the mask and adds no gold.
		Host.Click(items[0].GetComponentInChildren<UIButton>().gameObject);
		Assert.True(Shown("BuyMask"));
		Frames(1);	// billing answers unpaid
		Assert.False(Shown("BuyMask"));
		Assert.Equal(0, Save.Gold);

		// Only the next purchase is paid. Buying Gold_3 adds 3300 to paid gold, leaves free gold
		// at 0 and makes critical's 1000 affordable.
		UM_InAppPurchaseManager.Client.PayNextForTest();
		Host.Click(items[1].GetComponentInChildren<UIButton>().gameObject);
		Frames(1);
		Assert.False(Shown("BuyMask"));
		Assert.Equal(3300, (int)Save._cashGold);
		Assert.Equal(0, (int)Save._freeGold);
		Assert.Equal("3300", Text("StoreGold"));
		Assert.True(Enabled("Critical"));

		Click("StoreClose");
		Assert.False(Shown("UIStore"));
	}

	[Fact]
	public void AdsGrantHalfTheUpgradeCostThenCooldownSurvivesRestartAndUnlocks()
	{
		Start();
		// Each view grants 600, so gold reads 600, 1200, then 1800. After the third view the
		// button stays disabled for the cooldown.
		for (int view = 1; view <= 3; view++)
		{
			Host.Click(Find("Ads"));
			Assert.False(Enabled("Ads"));	// until the ad closes
			Frames(1);
			Assert.Equal(600 * view, Save.Gold);
			Assert.Equal(view < 3, Enabled("Ads"));
			Host.Click(Find("Ads"));	// the next ad is still loading: nothing shows and no view counts
			Assert.Equal(view < 3, Enabled("Ads"));
			Frames(1);
		}
		// The third view sets the unlock time 30 minutes ahead. A 5-second margin covers the
		// frames since then, and the label shows a countdown starting with 29.
		long unlock = DateTime.Now.AddMinutes(30).Ticks;
		Assert.InRange(Save._nextAds, unlock - TimeSpan.TicksPerSecond * 5, unlock);
		Assert.StartsWith("29:", Text("AdsReward"));

		long saved = Save._nextAds;
		// The unlock time is saved and restored exactly, so the cooldown outlasts a restart.
		Restart();
		Assert.Equal(saved, Save._nextAds);
		Assert.False(Enabled("Ads"));
		Assert.StartsWith("29:", Text("AdsReward"));

		// Moving the unlock time one second into the past makes it due. After the next check the
		// button is enabled and the time is reset to 0.
		Save._nextAds = DateTime.Now.AddSeconds(-1).Ticks;
		Seconds(61);	// expiry is checked once a minute
		Assert.True(Enabled("Ads"));
		Assert.Equal(0, Save._nextAds);
	}

	[Fact]
	public void TrophyShowsTheStageClearScores()
	{
		Start();
		Click("Trophy");
		// With no scores, the trophy button logs a plain line. After stage 1 is cleared, it logs
		// the StageClear score.
		Assert.Contains("Leaderboards: no scores", _logs);

		// Attack level 20 gives attack 6 × 20 = 120 against defense 3, more than the first enemy's
		// 100 health.
		GameManager.Player._status.OnInitialize(20, 1, 1, 1);	// one hit clears a stage
		Click("Start");
		Until(() => Save._stage == 2, 3, "a stage is cleared");
		Assert.Equal(new long[] { 2 }, Service.Scores["StageClear"]);
		Click("Trophy");
		Assert.Contains("Leaderboard StageClear: 2", _logs);
	}

	[Fact]
	public void UpgradesUnlockReachedAchievementsAndConnectionReportsLevels()
	{
		Start();
		// Only a level at or past an achievement's condition unlocks it; health's conditions are 2
		// and 5.
		Assert.True(Service.IsConnected);
		Assert.Empty(Service.Achievements);	// Lv.1 reaches nothing
		Click("Ads");
		Click("Attack");
		Assert.Equal(new[] { "ACH_ATTACK_2" }, Service.Achievements);
		Click("Attack");	// Lv.3 reaches no new condition
		Assert.Equal(new[] { "ACH_ATTACK_2" }, Service.Achievements);

		Save._lvHealth = 5;	// reached while offline
		Service.Achievements.Clear();
		// At start every achievement already reached is reported again: attack Lv.3 gives
		// ACH_ATTACK_2, and health Lv.5 gives both health ones.
		Restart();
		Assert.Equal(new[] { "ACH_ATTACK_2", "ACH_HEALTH_2", "ACH_HEALTH_5" }, Service.Achievements.OrderBy(k => k));
	}

	[Fact]
	public void PauseAndQuitSaveEncryptedAndTheNextStartRestores()
	{
		Start();
		Save._lvAttack = 4;
		Save._lvCritical = 2;
		Save._lvDefense = 3;
		Save._lvHealth = 5;
		Save.AddFreeGold(12345);
		Save.AddCashGold(678);
		Save._stage = 3;
		Save._lastEnemy = 2;
		Save._nextAds = DateTime.Now.AddMinutes(10).Ticks;
		// The save file does not exist until a pause or a quit writes it.
		string file = Path.Combine(_cache, "Data", "Player");
		Assert.False(File.Exists(file));

		// Pausing writes the file. Its raw text holds neither the gold value nor the field names,
		// yet reading it back gives 12345 + 678 = 13023.
		Host.Pause(true);
		string text = File.ReadAllText(file);
		Assert.DoesNotContain("12345", text);
		Assert.DoesNotContain("_lvAttack", text);
		Assert.DoesNotContain("_stage", text);
		Assert.Equal(13023, SavedPlayer().Gold);
		Host.Pause(false);

		Save.AddFreeGold(1);
		Restart();	// quit saves the later change
		Assert.Equal(new[] { 4, 2, 3, 5 }, new int[] { Save._lvAttack, Save._lvCritical, Save._lvDefense, Save._lvHealth });
		Assert.Equal(new[] { "Lv.4", "Lv.2", "Lv.3", "Lv.5" }, Stats.Select(s => Text(s + "Level")));
		Assert.Equal(13024, Save.Gold);
		Assert.Equal(3, (int)Save._stage);
		// _lastEnemy 2 brings back Enemy02. Stage 3 is the third stage of the first four, so its
		// enemy has attack, critical and defense each raised once, giving defense 6.
		Assert.Equal("Enemy02", Game._enemy.name);
		Assert.Equal(6, (int)Game._enemy._status._defense);	// stage 3's enemy
		// Health Lv.5 gives 500 max health.
		Assert.Equal(500, (int)GameManager.Player._status._maxHealth);
		Assert.False(Enabled("Ads"));
	}

	[Fact]
	public void TamperedSaveValueRunsTheCheatHandlerWhichBuysGold8Unpaid()
	{
		// The detector is static and reports once; restart it for this test's GameManager.
		typeof(ObscuredCheatingDetector).GetProperty("IsRunning").SetValue(null, false);
		Start();
		List<UM_PurchaseResult> answers = new List<UM_PurchaseResult>();
		Action<UM_PurchaseResult> onAnswer = answers.Add;
		UM_InAppPurchaseManager.Client.OnPurchaseFinished += onAnswer;
		// 100 free gold is stored. The test then writes 999999 into the value's decoy field by
		// reflection, and the next read detects the change.
		Save.AddFreeGold(100);

		object gold = Save._freeGold;
		typeof(ObscuredInt).GetField("fakeValue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gold, 999999);
		Save._freeGold = (ObscuredInt)gold;
		Assert.Equal(100, Save.Gold);	// the read finds the decoy changed
		// The game manager's private flag is read by reflection. The detector has stopped after
		// reporting.
		Assert.True((bool)(ObscuredBool)typeof(GameManager).GetField("_isCheated", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game));
		Assert.False(ObscuredCheatingDetector.IsRunning);

		// One frame lets the cheat handler make its purchase: Gold_8, answered unpaid, so gold
		// stays 100.
		Frames(1);
		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= onAnswer;
		Assert.Equal("Gold_8", Assert.Single(answers).product.id);
		Assert.False(answers[0].isSuccess);
		Assert.Equal(100, Save.Gold);
	}

	[Fact]
	public void EscapeQuitsAndSaves()
	{
		Start();
		Save.AddFreeGold(777);
		// Escape released during a frame requests a quit and saves, so the file holds the 777
		// added.
		Host.SetKeyUp(KeyCode.Escape);
		Frames(1);
		Assert.True(Host.QuitRequested);
		Assert.Equal(777, SavedPlayer().Gold);
	}
	#endregion

	#region rules
	[Fact]
	public void MinusGoldSpendsFreeFirstPaysTheShortfallFromPaidOrFailsUnchanged()
	{
		// 30 free and 100 paid gold. Spending 20 takes it from free (10 left). Spending 50 takes
		// the last 10 free and 40 paid (60 left). Spending 61 is more than the 60 remaining, so it
		// fails and nothing changes.
		SDataPlayer player = new SDataPlayer();
		player.AddFreeGold(30);
		player.AddCashGold(100);
		Assert.True(player.MinusGold(20));
		Assert.Equal(new[] { 10, 100 }, new int[] { player._freeGold, player._cashGold });
		Assert.True(player.MinusGold(50));
		Assert.Equal(new[] { 0, 60 }, new int[] { player._freeGold, player._cashGold });
		Assert.False(player.MinusGold(61));
		Assert.Equal(new[] { 0, 60 }, new int[] { player._freeGold, player._cashGold });
	}

	[Fact]
	public void StatusDamageHasDefenseFloorCriticalAndDiesOnceAtZero()
	{
		// Built alone, outside the main scene, so only Status itself runs.
		Status target = Add<Status>("Target");
		target.OnInitialize(1, 1, 1, 1);	// defense 3, health 100
		int deaths = 0;
		target.onDie = () => deaths++;

		Assert.Equal(17, target.OnDamage(20, 0f));
		Assert.Equal(27, target.OnDamage(20, 100f));	// critical 100 always hits: 20 x 1.5 - 3
		Assert.Equal(1, target.OnDamage(3, 0f));	// at least 1
		// Taking 17 + 27 + 1 leaves 55 health, and healing 50 then stops at 100.
		Assert.Equal(55, (int)target._curHealth);
		target.OnHeal(50);
		Assert.Equal(100, (int)target._curHealth);	// not above the maximum
		Assert.Equal(0, deaths);
		// Overkill stops health at 0, and onDie runs once.
		target.OnDamage(200, 0f);
		Assert.Equal(0, (int)target._curHealth);
		Assert.Equal(1, deaths);
	}

	[Fact]
	public void CharacterLoadKeepsNoMissingPrefabAndLoadsItOnceRegistered()
	{
		Start();
		// A character row whose prefab path is not registered yet.
		MasterDataManager.Instance._dicCharacter[99] = new DataCharacter { ID = 99, _ResourcePath = "Character/Later" };
		Transform at = new GameObject("At").transform;
		Assert.Null(Character.OnCharacterLoad(99, at));

		// The missing prefab gave null and nothing was kept, so registering the prefab now makes
		// the same id load.
		GameObject prefab = new GameObject("Later");
		prefab.SetActive(false);
		prefab.AddComponent<Character>();
		Host.RegisterPrefab("Character/Later", prefab);
		Assert.Equal("Later", Character.OnCharacterLoad(99, at).name);
		// Takes the added row back out of the shared master data.
		MasterDataManager.Instance._dicCharacter.Remove(99);
	}

	[Fact]
	public void EnemyStatsScaleWithTheStage()
	{
		Status enemy = Add<Status>("Enemy");
		// Every 4 stages a level; within the 4, the 1st adds attack, the 2nd critical, the 3rd defense.
		enemy.OnInitialize(4);
		// Stage 4 starts level 2: attack 12, critical 0.5, defense 6, health 200. Stage 7 is the
		// third stage of that level, so attack, critical and defense each rise one step, to 18,
		// 0.75 and 9.
		Assert.Equal((12, 0.5f, 6, 200, 200), ((int)enemy._attack, (float)enemy._critical, (int)enemy._defense, (int)enemy._curHealth, (int)enemy._maxHealth));
		enemy.OnInitialize(7);
		Assert.Equal((18, 0.75f, 9, 200, 200), ((int)enemy._attack, (float)enemy._critical, (int)enemy._defense, (int)enemy._curHealth, (int)enemy._maxHealth));
	}

	[Fact]
	public void UpgradeCostsGrowWithTheLevelSquaredAndEnableWithinFreePlusPaidGold()
	{
		// Costs are base × level²: attack 50 × 9 = 450, critical 1000 × 4 = 4000, defense 50 × 16
		// = 800, health 100 × 9 = 900, 6150 in all. 400 free plus 50 paid covers only attack's
		// 450.
		SDataPlayer player = new SDataPlayer { _lvAttack = 3, _lvCritical = 2, _lvDefense = 4, _lvHealth = 3 };
		Assert.Equal(new[] { 450, 4000, 800, 900 }, new[] { player.GetCostAttack(), player.GetCostCritical(), player.GetCostDefense(), player.GetCostHealth() });
		Assert.Equal(6150, player.GetCostTotal());
		player.AddFreeGold(400);
		player.AddCashGold(50);
		Assert.Equal(new[] { true, false, false, false }, new[] { player.IsEnableUpAttack(), player.IsEnableUpCritical(), player.IsEnableUpDefense(), player.IsEnableUpHealth() });
	}

	[Fact]
	public void PauseHoldsTheBattleAndResumeContinuesIt()
	{
		Start();
		Click("Start");
		// Both bars are below full before the pause, so the resume check can compare each side.
		Until(() => Bar("PlayerHpBar") < 1f && Bar("EnemyHpBar") < 1f, 3, "both sides hit");
		Host.Pause(true);
		Seconds(0.5f);	// an attack already swinging lands
		float hero = Bar("PlayerHpBar"), enemy = Bar("EnemyHpBar");
		Seconds(3);
		// Three paused seconds change neither bar.
		Assert.Equal((hero, enemy), (Bar("PlayerHpBar"), Bar("EnemyHpBar")));

		Host.Pause(false);
		Until(() => Bar("PlayerHpBar") < hero && Bar("EnemyHpBar") < enemy, 3, "the battle goes on");
	}
	#endregion
}
