/*
 * Exercises the popup manager, the UIBase component and the small UI widgets by building their
 * game objects in code and asserting on visibility, panel depths, label text and callbacks. The
 * Prefab helper builds each template inactive and registers it with Host under a resource path, so
 * a manager's Show or a static setter can load it by type name. Popup wires the labels a popup
 * expects by reflection. Frames and Seconds advance the simulated engine between steps, so an
 * assertion placed after one checks work done on an update, a timer or a tween rather than inside
 * the call itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// An empty UIBase subclass, used as a third popup type whose class name gives it its own prefab
/// path.
/// </summary>
public class TestPopup : UIBase { }

/// <summary>
/// The reusable UI parts, set up as a scene or a caller would.
/// </summary>
public class UIPartsTests : EngineTest
{
	/// <summary>
	/// Names the object after the last path segment, so "UI/Prefab/Slot" gives "Slot"; with no
	/// slash, LastIndexOf returns -1 and the whole path is kept. The template is left inactive and
	/// registered under the full path.
	/// </summary>
	static GameObject Prefab(string path)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.SetActive(false);
		Host.RegisterPrefab(path, go);
		return go;
	}

	// A popup prefab under UI/Prefab/<type>, with a panel and its title and message labels wired.
	static T Popup<T>() where T : UIBase
	{
		// The path follows the class name, so UIPopupAlert is registered as
		// "UI/Prefab/UIPopupAlert", the path the manager loads for that type.
		GameObject go = Prefab("UI/Prefab/" + typeof(T).Name);
		go.AddComponent<UIPanel>();
		T popup = go.AddComponent<T>();
		UILabel title = Add<UILabel>("Title", go.transform);
		// GetField finds only public fields, and a missing name yields null, which the ?. skips,
		// so TestPopup receives none of the three. _titleObj gets the title's GameObject while
		// _title gets the label itself.
		foreach (var (field, value) in new (string, object)[] { ("_titleObj", title.gameObject), ("_title", title), ("_message", Add<UILabel>("Message", go.transform)) })
			typeof(T).GetField(field)?.SetValue(popup, value);
		return popup;
	}

	static UIPopupManager Manager(params UIBase[] load)
	{
		// LoadList is filled inside the setup callback, so the given popups are in PopupList
		// straight after this call, as the duplicate-id test counts.
		return Wired<UIPopupManager>("UIPopupManager", m => m.LoadList.AddRange(load));
	}

	static Transform Child(string name, Transform parent)
	{
		Transform t = new GameObject(name).transform;
		// A null parent leaves the object at the scene root.
		t.parent = parent;
		return t;
	}

	static void Rgb(Color expected, UILabel label)
	{
		// Only red, green and blue are compared, so a label's alpha, which fades, never affects
		// the check; floats must match exactly.
		Assert.Equal((expected.r, expected.g, expected.b), (label.color.r, label.color.g, label.color.b));
	}

	[Fact]
	public void PopupManagerShowLoadsPrefabsAndStacksDepths()
	{
		UIPopupManager m = Manager();
		Popup<UIPopupAlert>();
		Popup<UIPopupQuestion>();

		UIPopupAlert alert = m.Show<UIPopupAlert>();
		UIPopupQuestion question = m.Show<UIPopupQuestion>();
		Assert.True(alert.IsVisible && question.IsVisible);
		Assert.Same(m.transform, alert.transform.parent);
		// Each shown popup is stacked 100 above the one before it: the first shown gets 100, the
		// second 200.
		Assert.Equal((100, 200), (alert.Panel.depth, question.Panel.depth));

		// Showing a popup that is already open moves it to the top, so the two depths swap and
		// GetTopPopup returns it.
		m.Show<UIPopupAlert>();
		Assert.Equal((200, 100), (alert.Panel.depth, question.Panel.depth));
		Assert.Same(alert, m.GetTopPopup());
	}

	[Fact]
	public void PopupManagerHideOpensInitFirstThenReserveThenHistory()
	{
		UIPopupManager m = Manager();
		Popup<UIPopupAlert>();
		Popup<UIPopupQuestion>();
		Popup<TestPopup>();
		int lastInit = 0;
		m.CallbackLastInitPopup = () => lastInit++;

		m.Show<UIPopupAlert>();
		m.AddHistoryPopup<UIPopupAlert>();
		m.AddReservePopup<TestPopup>();
		m.AddInitFirstPopup<UIPopupQuestion>();

		// Hiding the alert opens the init-first popup before the reserved one, and
		// CallbackLastInitPopup has not fired yet.
		m.Hide<UIPopupAlert>();
		Assert.Equal((false, true, false), (m.IsVisible<UIPopupAlert>(), m.IsVisible<UIPopupQuestion>(), m.IsVisible<TestPopup>()));
		Assert.Equal(0, lastInit);
		m.Hide<UIPopupQuestion>();
		Assert.Equal((false, false, true), (m.IsVisible<UIPopupAlert>(), m.IsVisible<UIPopupQuestion>(), m.IsVisible<TestPopup>()));
		// Only once the reserve is used does the history bring back the alert, and the last-init
		// callback then fires exactly once.
		m.Hide<TestPopup>();
		Assert.Equal((true, false, false), (m.IsVisible<UIPopupAlert>(), m.IsVisible<UIPopupQuestion>(), m.IsVisible<TestPopup>()));
		Assert.Equal(1, lastInit);

		UIBase last = m.GetTopPopup();
		m.HideAll();
		Frames(1);
		Assert.Empty(m.PopupList);
		// Compared with == rather than Assert.Null, because Unity's overloaded equality is what
		// reports a destroyed object as null after the frame.
		Assert.True(last == null);
	}

	[Fact]
	public void PopupManagerHideTopOpensNothingAndRefusesDuplicateId()
	{
		UIPopupAlert prefab = Popup<UIPopupAlert>();
		UIPopupManager m = Manager(prefab, Popup<UIPopupQuestion>());
		Assert.Equal(2, m.PopupList.Count);

		// The copy carries the same popup id as the registered prefab, so the manager refuses it
		// and the count stays 2.
		m.Add(Object.Instantiate(prefab));
		Assert.Equal(2, m.PopupList.Count);

		UIPopupAlert alert = m.Show<UIPopupAlert>();
		UIPopupQuestion question = m.Show<UIPopupQuestion>();
		m.AddReservePopup<UIPopupAlert>();
		// HideTopPopup closes only the question; it opens no history and leaves the reserved alert
		// in the reserve.
		m.HideTopPopup();
		Assert.Equal((true, false), (alert.IsVisible, question.IsVisible));
		Assert.Single(m.ReservedPopup);

		// One popup at a time: the loaded popups are hidden and kept, not loaded again.
		m.IsOnePopup = true;
		// The same instance comes back, and the other loaded popup is hidden while still kept in
		// PopupList.
		Assert.Same(question, m.Show<UIPopupQuestion>());
		Assert.Equal((false, true), (alert.IsVisible, question.IsVisible));
		Assert.Equal(2, m.PopupList.Count);
	}

	[Fact]
	public void PopupManagerCachesTheAtlasPerKey()
	{
		UIPopupManager m = Manager();
		UIAtlas common = Prefab("UI/Atlas/Common").AddComponent<UIAtlas>();
		// Every key shown here loads the one registered "UI/Atlas/Common" prefab; the first load
		// is cached under "Main".
		Assert.Same(common, m.GetAtlas("Main"));

		// Registering a second atlas under the same path leaves the cached "Main" entry unchanged;
		// only a key not yet seen, "Icons", loads the new one.
		UIAtlas changed = Prefab("UI/Atlas/Common").AddComponent<UIAtlas>();
		Assert.Same(common, m.GetAtlas("Main"));
		Assert.Same(changed, m.GetAtlas("Icons"));
	}

	[Fact]
	public void EscapeHidesTheTopPopupElseQuits()
	{
		UIPopupManager m = Manager(Popup<UIPopupAlert>());
		m.Show<UIPopupAlert>();
		// While the escape key is disabled, a key-up leaves the popup open.
		m.IsDisabledEscapeKey = true;
		Host.SetKeyUp(KeyCode.Escape);
		Frames(1);
		Assert.True(m.IsShowPopup());

		m.IsDisabledEscapeKey = false;
		Host.SetKeyUp(KeyCode.Escape);
		Frames(1);
		Assert.False(m.IsShowPopup());
		Assert.False(Host.QuitRequested);

		// With no popup left to hide, escape requests a quit instead.
		Host.SetKeyUp(KeyCode.Escape);
		Frames(1);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void UIBaseShowAndHideRunCallbacksAndSaveParams()
	{
		// A screen (IsPopup false) is visible as soon as it is wired, whereas a popup starts
		// hidden.
		Assert.True(Wired<UIBase>("Screen", u => u.IsPopup = false).IsVisible);
		UIBase ui = Wired<UIBase>("Popup", u => u.gameObject.AddComponent<Animation>());
		Assert.False(ui.IsVisible);
		int opened = 0, closed = 0;
		object[] got = null;
		ui.OnOpened = () => opened++;
		ui.OnClosed = () => closed++;

		ui.Show(1);
		// No OnOpenedParams handler is set yet, so SaveParams may be null or empty; the ?? accepts
		// either.
		Assert.Empty(ui.SaveParams ?? new object[0]);
		ui.OnOpenedParams = p => got = p;
		ui.Show(2, "b");
		Assert.True(ui.IsVisible);
		// Two shows count two openings but only one play of the Animation.
		Assert.Equal((2, 1), (opened, ui.GetComponent<Animation>().playCount));
		Assert.Equal(new object[] { 2, "b" }, got);
		// The handler receives the very array that ends up in SaveParams.
		Assert.Same(got, ui.SaveParams);

		ui.Hide();
		// A second Hide on a hidden UI does not raise OnClosed again.
		ui.Hide();
		Assert.False(ui.IsVisible);
		Assert.Equal(1, closed);
	}

	[Fact]
	public void UIBaseCallHideAsksItsOwnerElseHides()
	{
		UIBase ui = Wired<UIBase>("Popup", u => { });
		ui.Show();
		string asked = null;
		// With callbackHide set, CallHide hands the id, here the type name "UIBase", to its owner
		// and does not hide the UI itself.
		ui.callbackHide = id => asked = id;
		ui.CallHide();
		Assert.Equal("UIBase", asked);
		Assert.True(ui.IsVisible);

		ui.callbackHide = null;
		ui.CallHide();
		Assert.False(ui.IsVisible);
	}

	[Fact]
	public void UIBaseSetDepthPutsChildPanelsAboveTheRoot()
	{
		UIPanel a = null, b = null, c = null;
		UIBase ui = Wired<UIBase>("Popup", u =>
		{
			u.gameObject.AddComponent<UIPanel>();
			a = Add<UIPanel>("A", u.transform);
			b = Add<UIPanel>("B", a.transform);
			c = Add<UIPanel>("C", u.transform);
		});
		ui.SetDepth(10);
		// The root panel takes the given depth, and the child panels follow from root plus 6 in
		// depth-first order: A 16, B (under A) 17, C 18.
		Assert.Equal(new[] { 10, 16, 17, 18 }, new[] { ui.Panel.depth, a.depth, b.depth, c.depth });
	}

	[Fact]
	public void UIBaseAspectScalesToTheScreen()
	{
		Screen.width = 1920;
		Screen.height = 1080;
		UIBase ui = Wired<UIBase>("Popup", u => u.IsAspect = true);
		Screen.width = 960;
		Screen.height = 640;
		// The expected scale is design size over current size on each axis: 1920/960 = 2 and
		// 1080/640 = 1.6875, with z left at 1.
		Assert.Equal(new Vector3(2f, 1.6875f, 1f), ui.transform.localScale);
	}

	[Fact]
	public void UIBaseAppliesTheSystemFontToAllItsLabels()
	{
		UIBase.SystemFont = new Font();
		UILabel on = null, off = null, plain = null;
		Wired<UIBase>("Font", u =>
		{
			u.IsApplySystemFont = true;
			on = Add<UILabel>("On", u.transform);
			off = Add<UILabel>("Off", u.transform);
			off.gameObject.SetActive(false);
		});
		Wired<UIBase>("Plain", u => plain = Add<UILabel>("Label", u.transform));
		Assert.Same(UIBase.SystemFont, on.trueTypeFont);
		// The font also reaches a label that is inactive when the UI is wired, while a UI without
		// IsApplySystemFont keeps its labels untouched.
		Assert.Same(UIBase.SystemFont, off.trueTypeFont);
		Assert.Null(plain.trueTypeFont);
		// SystemFont is static, so it is reset here to keep it from leaking into other tests.
		UIBase.SystemFont = null;
	}

	[Fact]
	public void UIBaseCreateObjPlacesACopyUnderTheRoot()
	{
		GameObject prefab = Prefab("UI/Prefab/Slot");
		prefab.transform.localPosition = new Vector3(5f, 5f, 0f);
		Add<UILabel>("Label", prefab.transform);
		Transform root = Child("Root", null);

		GameObject obj = UIBase.CreateObj(prefab, root);
		Assert.NotSame(prefab, obj);
		Assert.Same(root, obj.transform.parent);
		// The prefab sits at (5, 5, 0), yet the copy's local position is reset to zero under its
		// new parent; its child label is copied with it.
		Assert.Equal(Vector3.zero, obj.transform.localPosition);
		Assert.NotNull(obj.GetComponentInChildren<UILabel>());
	}

	[Fact]
	public void UIBaseDestroyedWhenClosedKeepsItsStateUntilHidden()
	{
		UIBase ui = Wired<UIBase>("Popup", u => u.IsDestroyWhenClosed = true);
		Assert.True(ui.IsVisible);
		ui.Hide();
		Frames(1);
		// Destruction happens on the next frame, so the check runs after Frames(1) and uses
		// Unity's == null.
		Assert.True(ui == null);
	}

	[Fact]
	public void PopupAlertSetsMessageAndTitle()
	{
		UIPopupAlert alert = Object.Instantiate(Popup<UIPopupAlert>());
		Transform parent = Child("Popups", null);
		parent.gameObject.SetActive(false);
		alert.transform.parent = parent;

		UIPopupAlert.SetMessage("Hello");
		// activeInHierarchy is only true if the inactive "Popups" parent was switched on as well,
		// so the static setter brings the whole chain into view.
		Assert.True(alert.gameObject.activeInHierarchy);
		// A message with no title hides the title object.
		Assert.False(alert._titleObj.activeSelf);
		Assert.Equal("Hello", alert._message.text);

		int closed = 0;
		alert.OnClosed = () => closed++;
		alert.Hide();
		// Localization lines take the form "KEY = value"; SetByKey looks up both the title and the
		// message and shows the title.
		Localization.Load(new TextAsset("TITLE = Notice\nMSG = Saved"));
		UIPopupAlert.SetByKey("TITLE", "MSG");
		Assert.True(alert._titleObj.activeSelf);
		Assert.Equal(("Notice", "Saved"), (alert._title.text, alert._message.text));
		alert.Hide();
		Assert.Equal(1, closed);
	}

	[Fact]
	public void PopupQuestionCallbacksRunAfterTheHide()
	{
		UIPopupManager m = Manager(Popup<UIPopupQuestion>());
		var calls = new List<string>();
		// Each callback records whether the popup was still visible when it ran.
		void Call(string name) { calls.Add(name + UIPopupQuestion.Instance.IsVisible); }

		UIPopupQuestion.Set("Quit", "Sure?", () => Call("yes"), () => Call("no"));
		UIPopupQuestion q = UIPopupQuestion.Instance;
		Assert.True(q.IsVisible && q._titleObj.activeSelf);
		Assert.Equal(("Quit", "Sure?"), (q._title.text, q._message.text));
		// The recorded "yesFalse" shows that the confirm callback runs after the popup has already
		// hidden.
		q.OnConfirm();

		Localization.Load(new TextAsset("ASK = Buy it?"));
		UIPopupQuestion.SetMessageByKey("ASK", () => Call("yes"), () => Call("no"));
		// A message-only question hides the title, just as the alert does.
		Assert.False(q._titleObj.activeSelf);
		Assert.Equal("Buy it?", q._message.text);
		q.OnCancel();
		Assert.Equal(new[] { "yesFalse", "noFalse" }, calls);
		// The static setters work on the popup the manager loaded, not on a separate copy.
		Assert.Same(q, m.GetPopup("UIPopupQuestion"));
	}

	[Fact]
	public void SimpleAlertQueuesLetsErrorsJumpAndFadesToTheNext()
	{
		// Both audio sources are wired so the alert's sounds have a player; sound.played records
		// each clip in order.
		AudioSource sound = Wired<AudioManager>("AudioManager", a =>
		{
			a._bgmPlayer = a.gameObject.AddComponent<AudioSource>();
			a._soundPlayer = a.gameObject.AddComponent<AudioSource>();
		})._soundPlayer;
		UILabel label = null;
		Wired<UISimpleAlert>("UISimpleAlert", s =>
		{
			s.IsPopup = false;
			(s._normalColor, s._alertColor, s._errorColor) = (Color.white, Color.yellow, Color.red);
			label = s._label = Add<UILabel>("Label", s.transform);
			label.alpha = 0f;
			s._tweenAlpha = label.gameObject.AddComponent<TweenAlpha>();
			(s._tweenAlpha.from, s._tweenAlpha.duration) = (0f, 0.5f);
			s._tweenAlpha.onFinished.Add(new EventDelegate(s, "OnFinish"));
		});

		UISimpleAlert.SetMessage("one", AlertType.Normal);
		// "two" is queued behind "one" and shown only after "one" has been displayed.
		UISimpleAlert.SetMessage("two");	// sent in the same frame, it waits
		Rgb(Color.white, label);
		Frames(1);
		Assert.Equal("one", label.text);
		// An error does not wait in the queue but replaces the current text at once, in the error
		// color.
		UISimpleAlert.SetMessage("bad", AlertType.Error);
		Assert.Equal("bad", label.text);
		Rgb(Color.red, label);

		// Even while paused, three seconds move on to the queued message and three more clear the
		// label, so the alert's timing keeps running through a pause.
		TimeManager.Pause = true;
		Seconds(3f);
		Assert.Equal("two", label.text);
		Rgb(Color.yellow, label);
		Seconds(3f);
		Assert.Equal("", label.text);
		// Each message that was shown plays its clip, the error as "Alert_Error" and the other two
		// as "Alert_Normal".
		Assert.Equal(new[] { "Alert_Normal", "Alert_Error", "Alert_Normal" }, sound.played.Select(c => c.name));
	}

	[Fact]
	public void TooltipHidesAfterItsDurationButNotWhilePaused()
	{
		Transform root = null;
		Wired<UITooltips>("UITooltips", t =>
		{
			t.IsPopup = false;
			root = t._root = Child("Root", t.transform);
			t._label = root.gameObject.AddComponent<UILabel>();
		});
		// The tooltip root starts hidden until a message arrives.
		Assert.False(root.gameObject.activeSelf);

		UITooltips.SetMessage(new Vector3(1f, 2f, 0f), "Tip", 0.5f);
		Assert.Equal("Tip", UITooltips.Instance._label.text);
		// The 0.5 s duration does not run down while paused, so a full paused second still leaves
		// the tip shown; once unpaused, 0.6 s hides it.
		TimeManager.Pause = true;
		Seconds(1f);
		Assert.True(root.gameObject.activeSelf);
		TimeManager.Pause = false;
		Seconds(0.6f);
		Assert.False(root.gameObject.activeSelf);
	}

	[Fact]
	public void StatusTextPoolsItemsAndHidesThemAfterTheDuration()
	{
		Add<Camera>("Main Camera");
		GameObject prefab = Prefab("UI/Prefab/UIStatusTextItem");
		UIStatusTextItem item = prefab.AddComponent<UIStatusTextItem>();
		item._uiNumber = prefab.AddComponent<UILabel>();
		item._uiCriticalBg = Add<UISprite>("Critical", prefab.transform);
		item._uiGoldIcon = Add<UISprite>("Gold", prefab.transform);
		// The player anchor sits at x -300 and the enemy anchor at x 300, the x values the items
		// take on screen.
		UIStatusText ui = Wired<UIStatusText>("UIStatusText", s =>
		{
			s.IsPopup = false;
			s._uiPrefab = item;
			s._playerPos = Child("Player", null);
			s._playerPos.localPosition = new Vector3(-300f, 0f, 0f);
			s._enemyPos = Child("Enemy", null);
			s._enemyPos.localPosition = new Vector3(300f, 0f, 0f);
		});

		UIStatusText.SetGold(new Vector3(-2f, 0f, 0f), 7);
		UIStatusText.SetNumber(new Vector3(2f, 1f, 0f), StatusTextType.Critical, 20);
		UIStatusTextItem[] items = ui.GetComponentsInChildren<UIStatusTextItem>(true);
		Assert.Equal(2, items.Length);
		Assert.Equal(("7", true), (items[0]._uiNumber.text, items[0]._uiGoldIcon.gameObject.activeSelf));
		UILabel crit = items[1]._uiNumber;
		// A critical number uses font size 100 with an outline and turns its background on.
		Assert.Equal(("20", 100, UILabel.Effect.Outline, true), (crit.text, crit.fontSize, crit.effectStyle, items[1]._uiCriticalBg.gameObject.activeSelf));
		// It starts at the enemy anchor's x of 300, 200 units up.
		Assert.Equal(new Vector3(300f, 200f, 0f), crit.transform.localPosition);

		Seconds(0.6f);
		Assert.True(items.All(i => !i.gameObject.activeSelf));
		// Within 0.6 s every item hides, and the critical one has risen past 240.
		Assert.True(crit.transform.localPosition.y > 240f);

		UIStatusText.SetNumber(new Vector3(-2f, 0f, 0f), StatusTextType.DamageMe, 5);
		UIStatusText.SetNumber(new Vector3(-2f, 0f, 0f), StatusTextType.Heal, 6);
		// The two new numbers reuse the two pooled items, so no third item is created.
		Assert.Equal(2, ui.GetComponentsInChildren<UIStatusTextItem>(true).Length);
		// The reused gold item is reset: its icon is off, and DamageMe puts it at the player
		// anchor's x of -300.
		Assert.Equal(("5", false, -300f), (items[0]._uiNumber.text, items[0]._uiGoldIcon.gameObject.activeSelf, items[0].transform.localPosition.x));
		// The reused critical item gets the heal look, size 50 with no effect, and its background
		// is turned off.
		Assert.Equal(("6", 50, UILabel.Effect.None, false), (crit.text, crit.fontSize, crit.effectStyle, items[1]._uiCriticalBg.gameObject.activeSelf));
	}

	[Fact]
	public void TypeEffectRevealsCharactersAndCopiesATagWhole()
	{
		int finished = 0;
		UITypeEffect fx = Wired<UITypeEffect>("Type", e =>
		{
			e._perSecondChar = 1f;
			e._label = e.gameObject.AddComponent<UILabel>();
			e._label.text = "ab[ff0000]c";
			e.onFinish = () => finished++;
		});
		fx.ResetToBeginning();
		var seen = new List<string>();
		for (int i = 0; i < 7; i++)
		{
			Frames(1, 0.5f);
			seen.Add(fx._label.text + finished);
		}
		// At one character a second in 0.5 s steps, the text holds at "ab" for several steps, then
		// gains the tag "[ff0000]" together with "c", so no part of the tag is ever shown;
		// onFinish fires once, on the step after the full text appears, and never again.
		Assert.Equal(new[] { "a0", "ab0", "ab0", "ab0", "ab[ff0000]c0", "ab[ff0000]c1", "ab[ff0000]c1" }, seen);
		Assert.True(fx.IsFinish);

		// Two characters a step: none is skipped.
		(fx._perSecondChar, fx._label.text) = (4f, "abcdef");
		fx.ResetToBeginning();
		Frames(1, 0.5f);
		// At 4 characters a second, a single 0.5 s step reaches "abc".
		Assert.Equal("abc", fx._label.text);
	}

	// A horizontal list 450 wide with items 100 apart, so six views.
	static (UIScrollViewLoop, UIPanel, GameObject) ScrollList(List<(string, int)> got)
	{
		UIPanel panel = Add<UIScrollView>("Scroll").GetComponent<UIPanel>();
		(panel.width, panel.height) = (450f, 100f);
		UIScrollViewLoop loop = Add<UIScrollViewLoop>("Wrap", panel.transform);
		// Records each view's name and the data index it was handed, in order.
		loop.onUpdatedComp = (c, i) => got.Add((c.name, i));
		GameObject prefab = Prefab("UI/Prefab/ScrollItem");
		prefab.AddComponent<UILabel>();
		return (loop, panel, prefab);
	}

	static void Scroll(UIPanel panel, float x)
	{
		// Moves the panel by -x and its clip offset by +x together, as a drag of the scroll view
		// does, so the visible window starts x units into the list.
		panel.transform.localPosition = new Vector3(-x, 0f, 0f);
		panel.clipOffset = new Vector2(x, 0f);
	}

	[Fact]
	public void ScrollViewLoopHandsOutIndexesAsThePanelMoves()
	{
		var got = new List<(string, int)>();
		var (loop, panel, prefab) = ScrollList(got);
		loop.SetInfo<UILabel>(prefab, 10);
		Frames(1);
		Assert.Equal(6, loop.transform.childCount);
		// Ten items in a 450-wide window produce six views, handed indexes 0 to 5.
		Assert.Equal(Enumerable.Range(0, 6), got.Select(g => g.Item2));

		got.Clear();
		Scroll(panel, 350f);
		// At 350 the first view, ScrollItem001, leaves the left edge and wraps round to index 6,
		// and clamping to the panel is off in mid-list.
		Assert.Equal(new[] { ("ScrollItem001", 6) }, got);
		Assert.False(panel.GetComponent<UIScrollView>().restrictWithinPanel);

		got.Clear();
		Scroll(panel, 0f);
		// Scrolling back to 0 returns that view to index 0 and turns clamping back on at the start
		// of the list.
		Assert.Equal(new[] { ("ScrollItem001", 0) }, got);
		Assert.True(panel.GetComponent<UIScrollView>().restrictWithinPanel);
	}

	[Fact]
	public void ScrollViewLoopReusesViewsAndStopsWrappingWhenAllFit()
	{
		var got = new List<(string, int)>();
		var (loop, panel, prefab) = ScrollList(got);
		loop.SetInfo<UILabel>(prefab, 10);
		Frames(1);

		got.Clear();
		loop.SetInfo<UILabel>(prefab, 3);
		Frames(1);
		Assert.Equal(3, loop.transform.childCount);
		// Calling SetInfo again with 3 items keeps the first three views and hands them indexes 0
		// to 2 in order.
		Assert.Equal(new[] { ("ScrollItem001", 0), ("ScrollItem002", 1), ("ScrollItem003", 2) }, got);

		got.Clear();
		Scroll(panel, 350f);
		// With every item fitting in the window, scrolling hands out no indexes.
		Assert.Empty(got);
	}

	[Fact]
	public void ScrollViewLoopWrapsAVerticalListInAPanelWiderThanItsRows()
	{
		var got = new List<(string, int)>();
		var (loop, panel, prefab) = ScrollList(got);
		panel.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		(panel.width, panel.height) = (960f, 350f);
		loop.SetInfo<UILabel>(prefab, 8);
		Frames(1);
		// A 350-high window over 8 rows makes five views.
		Assert.Equal(5, loop.transform.childCount);

		got.Clear();
		for (float y = 50f; y <= 500f; y += 50f)
		{
			panel.transform.localPosition = new Vector3(0f, y, 0f);
			panel.clipOffset = new Vector2(0f, -y);
		}
		// Scrolling down to 500 in 50-unit steps hands out 5, 6 and 7 once each and stops at the
		// last item.
		Assert.Equal(new[] { 5, 6, 7 }, got.Select(g => g.Item2));
	}
}
