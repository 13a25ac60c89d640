// Host program standing in for Unity's player (not part of the game): the main scene as the
// Unity editor would have saved it (objects, components, inspector values, button targets,
// prefabs and the characters' animator states).
using UnityEngine;

/// <summary>
/// Each builder below makes its objects through Obj, so every root (parent null) stays inactive and
/// its components are added before anything wakes; only the roots in Build's final list are ever
/// activated.
/// </summary>
public static class MainScene
{
	/// <summary>
	/// The menu's upgrade buttons and the character window's rows both loop over this array, so
	/// index i names the same stat in all their lists. Clicks call "OnUpgrade" plus the name by
	/// reflection, and a name with no matching method makes the click do nothing.
	/// </summary>
	static readonly string[] Stats = { "Attack", "Critical", "Defense", "Health" };

	/// <summary>Builds the scene inactive, wires it, then activates the roots in order, so Awake sees wired fields.</summary>
	public static void Build()
	{
		Character.CharacterCache.Clear();
		// One controller instance is shared by the three enemy prefabs and the hero.
		RuntimeAnimatorController controller = Controller();
		// Registers "Character/Enemy01" to "Character/Enemy03"; these roots are not in the final
		// activation list, so the prefabs stay inactive.
		for (int i = 1; i <= 3; i++)
			Host.RegisterPrefab("Character/Enemy0" + i, CharacterObject<Enemy>("Enemy0" + i, null, controller));

		SDataManager data = Add<SDataManager>("SDataManager", null);

		AudioManager audio = Add<AudioManager>("AudioManager", null);
		audio._bgmPlayer = Add<AudioSource>("BgmPlayer", audio.transform);
		audio._soundPlayer = Add<AudioSource>("SoundPlayer", audio.transform);

		Camera camera = Add<Camera>("Main Camera", null);
		camera.transform.localPosition = new Vector3(0f, 1f, -10f);

		UIMainMenu menu = MainMenu();
		UICharacter character = CharacterWindow();
		UIStore store = Store();
		UIStatusText statusText = StatusText();

		GameManager game = Add<GameManager>("GameManager", null);
		// ModelRoot and the two positions are children of the inactive GameManager root, so they
		// wake only when GameManager is activated last.
		game._modelRoot = Obj("ModelRoot", game.transform).transform;
		game._playerPos = Obj("PlayerPos", game._modelRoot).transform;
		game._playerPos.localPosition = new Vector3(-1.5f, 0f, 0f);
		game._enemyPos = Obj("EnemyPos", game._modelRoot).transform;
		game._enemyPos.localPosition = new Vector3(1.5f, 0f, 0f);
		// The hero is parented under PlayerPos, so it shares the GameManager root's activation
		// rather than staying inactive like the enemy prefabs.
		game._player = CharacterObject<Player>("Hero", game._playerPos, controller).GetComponent<Player>();

		// The order here is the order in which the roots' components wake. The StoreItem and
		// StatusTextItem prefab roots are left out, so they stay inactive.
		foreach (Component root in new Component[] { data, audio, camera, menu, character, store, statusText, game })
			root.gameObject.SetActive(true);
	}

	/// <summary>The characters' shared controller: Stand (default, loops), Attack (hits half way), Die.</summary>
	static RuntimeAnimatorController Controller()
	{
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("Stand", 1f, "Stand", typeof(Stand));
		c.AddState("Attack", 0.5f, "Stand", typeof(Attack)).AddEvent(0.5f, "OnAttack");
		c.AddState("Die", 1f, null, typeof(Die));
		return c;
	}

	static GameObject CharacterObject<T>(string name, Transform parent, RuntimeAnimatorController controller) where T : Character
	{
		// The saved character already holds its own parts (serialized though hidden in the inspector).
		GameObject go = Obj(name, parent);
		T character = go.AddComponent<T>();
		character._status = go.AddComponent<Status>();
		character._animator = go.AddComponent<AnimationCtrl>();
		go.AddComponent<Animator>().runtimeAnimatorController = controller;
		character._controller = go.AddComponent<CharacterController>();
		return go;
	}

	static UIMainMenu MainMenu()
	{
		UIMainMenu menu = UI<UIMainMenu>("UIMainMenu", false);
		Transform root = menu.transform;
		menu._background = Sprite("Background", root, 400, 640);

		menu._playerHpBar = Add<UIProgressBar>("PlayerHpBar", root);
		menu._playerHp = Label("PlayerHp", menu._playerHpBar.transform);
		menu._enemyHpBar = Add<UIProgressBar>("EnemyHpBar", root);
		menu._enemyHp = Label("EnemyHp", menu._enemyHpBar.transform);
		menu._uiTouchGauge = Add<UIProgressBar>("TouchGauge", root);
		// UIProgressBar starts at 1, so the touch gauge is reset to empty here.
		menu._uiTouchGauge.value = 0f;
		menu._uiEnableSpeed = Label("SpeedMax", menu._uiTouchGauge.transform, "Speed MAX").gameObject;
		menu._uiEnableSpeed.SetActive(false);

		menu._uiStage = Label("Stage", root);
		menu._uiStage.gameObject.SetActive(false);
		// The stage label drops from y 200 to 100. It shrinks from scale 2 to the default 1 and
		// fades from alpha 0 to the default 1. All three tweens take 0.5 s.
		menu._stageTweenPos = Tween<TweenPosition>(menu._uiStage, 0.5f);
		menu._stageTweenPos.from = new Vector3(0f, 200f, 0f);
		menu._stageTweenPos.to = new Vector3(0f, 100f, 0f);
		menu._stageTweenScale = Tween<TweenScale>(menu._uiStage, 0.5f);
		menu._stageTweenScale.from = new Vector3(2f, 2f, 2f);
		menu._stageTweenAlpha = Tween<TweenAlpha>(menu._uiStage, 0.5f);
		menu._stageTweenAlpha.from = 0f;

		menu._buttonRoot = Add<UIGrid>("MenuButtons", root);
		// The buttons call OnCharacter, OnStore, OnTrophy and OnAds on the menu, and each button
		// gets a sprite that is collected as its background.
		foreach (string name in new[] { "Character", "Store", "Trophy", "Ads" })
			menu._menuButtonsBg.Add(Button(name, menu._buttonRoot.transform, menu, "On" + name).gameObject.AddComponent<UISprite>());
		// Child 3 is Ads only because it is the fourth name in the array above, so reordering that
		// array changes which button this picks.
		menu._uiBtnAds = menu._buttonRoot.transform.GetChild(3).GetComponent<UIButton>();
		menu._uiRemainAdsView = Label("AdsReward", menu._uiBtnAds.transform);

		menu._upgradeBg = Sprite("UpgradeBg", root, 400, 110);
		menu._upgradeBtnRoot = Add<UIGrid>("UpgradeButtons", menu._upgradeBg.transform);
		// The four lists are appended together, so index i in _upgradeButtons, _upgradeButtonsBg,
		// _upgradeInfos and _upgradeEnables all refer to the same stat.
		foreach (string stat in Stats)
		{
			UIButton button = Button(stat, menu._upgradeBtnRoot.transform, menu, "OnUpgrade" + stat);
			menu._upgradeButtons.Add(button);
			menu._upgradeButtonsBg.Add(button.gameObject.AddComponent<UISprite>());
			menu._upgradeInfos.Add(Label(stat + "Level", button.transform));
			menu._upgradeEnables.Add(Sprite(stat + "Up", button.transform).gameObject);
		}

		// Restart sits under the start mask, so it shows only when a lost run brings the mask back.
		menu._maskStart = Sprite("StartMask", root);
		menu._btnStart = Button("Start", menu._maskStart.transform, menu, "OnPlay");
		// Start and Restart call the same OnPlay.
		menu._btnRestart = Button("Restart", menu._maskStart.transform, menu, "OnPlay");
		menu._btnRestart.gameObject.SetActive(false);
		return menu;
	}

	static UICharacter CharacterWindow()
	{
		UICharacter ui = UI<UICharacter>("UICharacter", false);
		ui._uiMaskBg = Sprite("CharMask", ui.transform);
		// The window rests below the screen; opening slides it up by its height plus 150.
		ui._uiWindowBg = Sprite("CharWindow", ui.transform, 400, 400);
		ui._uiWindowBg.transform.localPosition = new Vector3(0f, -550f, 0f);
		// The window has height 400, so the rest position is -(400 + 150) = -550. This tween's
		// from and to are left at zero here.
		ui._tweenPos = Tween<TweenPosition>(ui._uiWindowBg, 0.3f);
		ui._uiRoot = Add<UIGrid>("CharRows", ui._uiWindowBg.transform);
		foreach (string stat in Stats)
		{
			UIWidget row = Sprite("Char" + stat + "Row", ui._uiRoot.transform);
			ui._items.Add(row);
			ui._upgradeInfos.Add(Label("Char" + stat + "Level", row.transform));
			ui._statusValues.Add(Label("Char" + stat + "Value", row.transform));
			ui._upgradeButtons.Add(Button("Char" + stat, row.transform, ui, "OnUpgrade" + stat));
		}
		ui._btnClose = Button("CharClose", ui._uiWindowBg.transform, ui, "OnClose");
		ui._btnClose.gameObject.SetActive(false);
		return ui;
	}

	static UIStore Store()
	{
		// A root with no parent, so the template stays inactive; its Buy button calls OnBuy on the
		// item itself.
		UIStoreItem item = Add<UIStoreItem>("StoreItem", null);
		item._uiBackground = item.gameObject.AddComponent<UISprite>();
		item._uiIcon = Sprite("Icon", item.transform);
		item._uiGold = Label("ItemGold", item.transform);
		UIButton buy = Button("Buy", item.transform, item, "OnBuy");
		item._uiCost = Label("ItemCost", buy.transform);
		Host.RegisterPrefab("UI/Prefab/StoreItem", item.gameObject);

		// The store is the only one of the four UI roots built as a popup.
		UIStore store = UI<UIStore>("UIStore", true);
		store._itemPrefab = item;
		store._uiGrid = Add<UIGrid>("StoreGrid", store.transform);
		store._uiGold = Label("StoreGold", store.transform);
		// Not kept in a field: the close button is reached only through its On Click target.
		Button("StoreClose", store.transform, store, "OnClose");
		// Built visible; UIStore.OnInitialize hides it after filling the grid.
		store._uiBuyMask = Sprite("BuyMask", store.transform).gameObject;
		return store;
	}

	static UIStatusText StatusText()
	{
		// The number label is the item itself: the pool hides and shows the item's own object.
		UIStatusTextItem item = Add<UIStatusTextItem>("StatusTextItem", null);
		item._uiNumber = item.gameObject.AddComponent<UILabel>();
		item._uiCriticalBg = Sprite("CriticalBg", item.transform);
		item._uiGoldIcon = Sprite("GoldIcon", item.transform);
		Host.RegisterPrefab("UI/Prefab/StatusTextItem", item.gameObject);

		UIStatusText ui = UI<UIStatusText>("UIStatusText", false);
		ui._uiPrefab = item;
		ui._playerPos = Obj("PlayerTextPos", ui.transform).transform;
		// The player's and enemy's text anchors sit 200 units left and right of the UIStatusText
		// root.
		ui._playerPos.localPosition = new Vector3(-200f, 0f, 0f);
		ui._enemyPos = Obj("EnemyTextPos", ui.transform).transform;
		ui._enemyPos.localPosition = new Vector3(200f, 0f, 0f);
		return ui;
	}

	/// <summary>A new object, inactive when it is a root (activated at the end), else under the parent.</summary>
	static GameObject Obj(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// It is deactivated before any component is added, so those components do not wake on
		// creation.
		go.SetActive(false);
		if (parent == null) return go;
		// A child is made active itself, but while its root is inactive it stays inactive in the
		// hierarchy, so it wakes together with its root.
		go.transform.parent = parent;
		go.SetActive(true);
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	static T UI<T>(string name, bool isPopup) where T : UIBase
	{
		T ui = Add<T>(name, null);
		// Every UI root gets its own UIPanel alongside the UIBase component.
		ui.gameObject.AddComponent<UIPanel>();
		ui.IsPopup = isPopup;
		return ui;
	}

	static UISprite Sprite(string name, Transform parent, int width = 100, int height = 100)
	{
		UISprite sprite = Add<UISprite>(name, parent);
		// Without sizes the sprite is 100 x 100, e.g. CharMask and StartMask.
		sprite.width = width;
		sprite.height = height;
		return sprite;
	}

	static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		// Labels default to empty text; only SpeedMax is given text here.
		label.text = text;
		return label;
	}

	/// <summary>A button whose click calls the method on the target, as the inspector's On Click list does.</summary>
	static UIButton Button(string name, Transform parent, MonoBehaviour target, string method)
	{
		UIButton button = Add<UIButton>(name, parent);
		// The method is looked up by name at click time, on the target's type and then its base
		// types; it must take no arguments, and a missing name is skipped.
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>Tweens the code plays are left disabled in the inspector.</summary>
	static T Tween<T>(Component on, float duration) where T : UITweener
	{
		T tween = on.gameObject.AddComponent<T>();
		tween.duration = duration;
		// A disabled tweener runs no Update; PlayForward or PlayReverse turns it back on.
		tween.enabled = false;
		return tween;
	}
}
