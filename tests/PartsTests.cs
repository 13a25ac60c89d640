/*
 * Checks the game's reusable non-UI parts one at a time, each built on the empty engine the base
 * class sets up. Tests create components with Add, or with Wired when fields must be set before
 * Awake, then run frames and assert on results and on log lines gathered in a static list. Bundle
 * tests write files into the cache's Bundle folder under names from BundleName. Server puts a
 * version list and bundles in a folder whose file URI becomes the download host. The constructor
 * clears the static log and the item in hand, so nothing carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EventCollections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The reusable non-UI parts, set up as a scene or a caller would.
/// </summary>
public class PartsTests : EngineTest
{
	/// <summary>
	/// An empty behaviour for places that need a live one: the scene loader's parent and the master
	/// data manager's parent.
	/// </summary>
	public class Runner : MonoBehaviour { }
	/// <summary>
	/// Asks for SDataManager.Instance from another script's Awake, so the test can check that the
	/// SDataManager placed in the scene survives being reached that way.
	/// </summary>
	public class ReadsSaveOnAwake : MonoBehaviour { void Awake() { SDataManager.Instance.ToString(); } }

	/// <summary>
	/// Only Guard and Charge are expected to register. Strike has Attack as its base, and Memo has
	/// no state base.
	/// </summary>
	public class Brain
	{
		public class Guard : FiniteStateRoot { }
		public class Charge : FiniteStateRoot { }
		public class Strike : Attack { }
		public class Memo { }
	}

	/// <summary>
	/// Static so that the single handler added in the static constructor can reach it. Entries read
	/// as log type, colon, message.
	/// </summary>
	static readonly List<string> _log = new List<string>();

	static PartsTests() { Application.logMessageReceived += (c, s, t) => _log.Add(t + ": " + c); }

	public PartsTests()
	{
		_log.Clear();
		// The item in hand is static and would otherwise carry over from an earlier slot test.
		UIItemSlot.itemInHand = null;
	}

	/// <summary>
	/// A substring match, so a check can name just part of a message.
	/// </summary>
	static bool Logged(string text) { return _log.Any(l => l.Contains(text)); }

	static T Named<T>(T asset, string name) where T : UnityEngine.Object
	{
		asset.name = name;
		return asset;
	}

	/// <summary>A bundle in the cache where BundleLoader looks for the asset's path.</summary>
	string Cached(string path, string text)
	{
		string file = Path.Combine(_cache, "Bundle", BundleName(path));
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
		return file;
	}

	/// <summary>
	/// For example, "Notes/B" becomes "Assets/Bundle/Notes/B.prefab", then
	/// "assets-bundle-notes-b.prefab.unity3d" once slashes turn into dashes and the whole is
	/// lower-cased.
	/// </summary>
	static string BundleName(string path) { return ("Assets/Bundle/" + path + ".prefab").Replace('/', '-').ToLower() + ".unity3d"; }

	#region LocalizationSetting
	[Fact]
	public void Localization_Awake_LoadsSystemLanguageFromResources_OnlyOnce()
	{
		Application.systemLanguage = SystemLanguage.English;
		// A second setting in the scene is destroyed within a frame, so only the first becomes
		// Instance and loads the English file from resources.
		LocalizationSetting setting = Add<LocalizationSetting>("LocalizationSetting");
		LocalizationSetting second = Add<LocalizationSetting>("Second");
		Frames(1);

		Assert.Equal("English", setting.Current);
		Assert.Equal("Goblin", Localization.Get("ENEMY_1"));
		Assert.Same(setting, LocalizationSetting.Instance);
		// A destroyed object compares equal to null through the engine's equality, even though the
		// reference itself is not null.
		Assert.True(second == null);
	}

	[Fact]
	public void Localization_WithoutFileOrBundle_LoadsTempFile()
	{
		// Wired sets the temporary file before Awake. Japanese has no resources file and no cached
		// bundle, so SelectLanguage falls back to the temporary file.
		LocalizationSetting setting = Wired<LocalizationSetting>("LocalizationSetting",
			l => l.TempLocalizeFile = Named(new TextAsset("ENEMY_1 = Temp goblin"), "Temp"));
		setting.SelectLanguage(SystemLanguage.Japanese);

		Assert.Equal("Japanese", setting.Current);
		Assert.Equal("Temp goblin", Localization.Get("ENEMY_1"));
	}
	#endregion

	#region BundleDownloader
	string Server(params string[] files)
	{
		string dir = Path.Combine(_cache, "server");
		Directory.CreateDirectory(dir);
		// The arguments come in pairs of file name and content, so the loop steps by two.
		for (int i = 0; i < files.Length; i += 2) File.WriteAllText(Path.Combine(dir, files[i]), files[i + 1]);
		// The folder's file URI with a trailing slash becomes the host, so file names can be
		// appended to it.
		Application.webSecurityHostUrl = new Uri(dir).AbsoluteUri + "/";
		return dir;
	}

	static int Download(string list, List<string> updates = null)
	{
		int done = 0;
		// Wired puts the list and the callbacks in place before the downloader starts. Ten frames
		// give it time to finish, and the return counts how often it reported completion.
		Wired<BundleDownloader>("BundleDownloader", d =>
		{
			d.m_checkList.Add(list);
			d.m_callbackComplete = () => done++;
			d.m_callbackUpdate = (name, li, lc, cur, count) => updates?.Add(name + " " + cur + "/" + count);
		});
		Frames(10);
		return done;
	}

	[Fact]
	public void BundleDownloader_FetchesNewerAndMissingBundles_ThenLoaderAndLocalizationUseThem()
	{
		string korean = BundleName("Localize/Korean"), b = BundleName("Notes/B"), c = BundleName("Notes/C");
		// Each entry is a version, a tab, then a bundle name, with entries split by \r. The server
		// has Korean at 2, B at 1 and C at 1.
		string list = "2\t" + korean + "\r1\t" + b + "\r1\t" + c;
		string server = Server("versions.txt", list, korean, "ENEMY_1 = Gobeullin", b, "new B", c, "new C");
		Cached("Localize/Korean", "ENEMY_1 = old");
		string cachedB = Cached("Notes/B", "old B");
		// The local list has Korean at 1 and B at 1. Korean is newer on the server and C is
		// missing locally, so two bundles download and B keeps its old content.
		File.WriteAllText(Path.Combine(_cache, "Bundle", "versions.txt"), "1\t" + korean + "\r1\t" + b);
		List<string> updates = new List<string>();

		Assert.Equal(1, Download("versions.txt", updates));

		// One update per bundle fetched, counted against the two that needed fetching.
		Assert.Equal(new[] { "versions.txt 1/2", "versions.txt 2/2" }, updates);
		Assert.Equal("old B", File.ReadAllText(cachedB));
		// After the downloads succeed, the local list is replaced by the server's.
		Assert.Equal(list, File.ReadAllText(Path.Combine(_cache, "Bundle", "versions.txt")));
		Assert.Equal("new C", BundleLoader.Load<TextAsset>("Notes/C").text);
		LocalizationSetting.Instance.SelectLanguage("Korean");
		Assert.Equal("Gobeullin", Localization.Get("ENEMY_1"));

		// A newer C that fails to download leaves the local list as it was, so C is asked for again.
		File.WriteAllText(Path.Combine(server, "versions.txt"), list.Replace("1\t" + c, "2\t" + c));
		File.Delete(Path.Combine(server, c));
		Assert.Equal(1, Download("versions.txt"));
		Assert.Equal(list, File.ReadAllText(Path.Combine(_cache, "Bundle", "versions.txt")));
	}

	[Fact]
	public void BundleDownloader_CompletesWithoutDownloading_WhenListMissingOrUpToDate()
	{
		Server("versions.txt", "1\ta.unity3d");
		// Asking for a list the server does not have still completes once and logs the second
		// completion message.
		Assert.Equal(1, Download("missing.txt"));
		Assert.True(Logged("DownloadComplete2"));

		Directory.CreateDirectory(Path.Combine(_cache, "Bundle"));
		File.WriteAllText(Path.Combine(_cache, "Bundle", "versions.txt"), "1\ta.unity3d");
		// A local list matching the server's completes at once, with the third message, and
		// fetches no bundle.
		Assert.Equal(1, Download("versions.txt"));
		Assert.True(Logged("DownloadComplete3"));
		Assert.False(File.Exists(Path.Combine(_cache, "Bundle", "a.unity3d")));
	}
	#endregion

	#region BundleLoader
	[Fact]
	public void BundleLoader_LoadsFromResourcesBeforeTheCache()
	{
		GameObject chest = new GameObject("Chest");
		// Kept inactive so the Billboard on it does not run; the same path is also cached as a
		// bundle.
		chest.SetActive(false);
		Billboard board = chest.AddComponent<Billboard>();
		Host.RegisterPrefab("Props/Chest", chest);
		Cached("Props/Chest", "bundle text");

		// Resources win over the cache, so the registered object itself comes back. A path found
		// in neither place gives null.
		Assert.Same(chest, BundleLoader.LoadGameObject("Props/Chest"));
		Assert.Same(board, BundleLoader.LoadInComponent<Billboard>("Props/Chest"));
		Assert.Null(BundleLoader.LoadInComponent<Billboard>("Props/None"));
		Assert.Equal("Standard/", BundleLoader.TargetPlatformName());
	}

	[Fact]
	public void BundleLoader_LoadDependence_LoadsTheManifestsBundles()
	{
		// A manifest name follows the same naming with ".manifest" added. The hero's manifest
		// lists Dep/A and Dep/B, one per line.
		string a = BundleName("Dep/A"), b = BundleName("Dep/B"), hero = "assets-bundle-hero.prefab.unity3d.manifest";
		Server("versions.txt", "1\t" + a + "\r1\t" + b + "\r1\t" + hero, a, "a", b, "b", hero, "Dep/A\nDep/B\n");
		Assert.Equal(1, Download("versions.txt"));
		// A manifest holding only a line break lists no dependencies.
		File.WriteAllText(Path.Combine(_cache, "Bundle", "assets-bundle-empty.prefab.unity3d.manifest"), "\n");

		BundleLoader.LoadDependence("Hero", typeof(TextAsset), "prefab");
		BundleLoader.LoadDependence("Ghost", typeof(TextAsset), "prefab");
		BundleLoader.LoadDependence("Empty", typeof(TextAsset), "prefab");
		// The bundles LoadDependence loaded stay held, so deleting the whole cache folder does not
		// stop Dep/A and Dep/B from loading.
		Directory.Delete(Path.Combine(_cache, "Bundle"), true);
		Assert.Equal("a", BundleLoader.Load<TextAsset>("Dep/A").text);
		Assert.Equal("b", BundleLoader.Load<TextAsset>("Dep/B").text);
		// A name with no manifest file and one whose manifest lists nothing are each logged.
		Assert.True(Logged("Can't load manifest file ---> Ghost"));
		Assert.True(Logged("No exist dependencies object in Manifest ---> Empty"));
	}

	[Fact]
	public void BundleLoader_Unload_DropsTheBundleSoTheNextLoadRereadsIt()
	{
		string file = Cached("Notes/A", "v1");
		TextAsset first = BundleLoader.Load<TextAsset>("Notes/A");
		File.WriteAllText(file, "v2");
		// The loader keeps what it loaded, so the changed file is not read and the same object
		// returns.
		Assert.Same(first, BundleLoader.Load<TextAsset>("Notes/A"));

		BundleLoader.Unload("Notes/A");

		// Unload destroyed the asset, which now equals null, and the next load reads v2 from the
		// file.
		Assert.True(first == null);
		Assert.Equal("v2", BundleLoader.Load<TextAsset>("Notes/A").text);
	}

	[Fact]
	public void BundleLoader_LoadScene_LoadsCachedSceneBundlesAfterTheLoadingScene()
	{
		Directory.CreateDirectory(Path.Combine(_cache, "Bundle"));
		foreach (string scene in new[] { "Battle", "Town", "Shop" })
			File.WriteAllText(Path.Combine(_cache, "Bundle", "scenes-" + scene.ToLower() + ".unity.unity3d"), scene);
		Runner parent = Add<Runner>("SceneParent");
		// Both are marked to survive scene loads so the loader and its parent outlive the scenes
		// they load.
		UnityEngine.Object.DontDestroyOnLoad(parent);
		UnityEngine.Object.DontDestroyOnLoad(BundleLoader.Instance);
		BundleLoader.Instance._parentScene = parent;
		BundleLoader.Instance.LOADINGSCENE = "Loading";
		SceneManager.loaded.Clear();

		BundleLoader.LoadScene("Scenes/Battle.unity");
		Frames(2);
		BundleLoader.LoadScene("Scenes/Town.unity", "Scenes/Shop.unity");
		Frames(2);
		BundleLoader.LoadScene("Scenes/Missing.unity");
		Frames(2);

		// Each call loads the loading scene first, then every cached scene it names, in order. A
		// scene with no bundle adds nothing after the loading scene.
		Assert.Equal(new[] { "Loading", "Battle", "Loading", "Town", "Shop", "Loading" }, SceneManager.loaded);
	}
	#endregion

	#region AudioManager
	static AudioManager Audio(Action<AudioManager> wire = null)
	{
		return Wired<AudioManager>("AudioManager", a =>
		{
			// Both players are children of the manager and are set before its Awake. Callers can
			// add more wiring through the optional action.
			a._bgmPlayer = Add<AudioSource>("BgmPlayer", a.transform);
			a._soundPlayer = Add<AudioSource>("SoundPlayer", a.transform);
			wire?.Invoke(a);
		});
	}

	[Fact]
	public void AudioManager_PlaySound_LoadsAnUnknownKeyFromSoundResourcesOnce()
	{
		AudioManager audio = Audio();
		audio.PlaySound("Hitted");
		audio.PlaySound("Hitted");

		List<AudioClip> played = audio._soundPlayer.played;
		// Both plays use one clip: the unknown key is loaded from the Sound resources the first
		// time and reused the second.
		Assert.Equal(2, played.Count);
		Assert.Equal("Hitted", played[0].name);
		Assert.Same(played[0], played[1]);
	}

	[Fact]
	public void AudioManager_PlaysClipsFromItsLists_AndLogsUnknownAndDuplicateKeys()
	{
		AudioClip theme = Named(new AudioClip(), "Theme"), battle = Named(new AudioClip(), "Battle"), click = Named(new AudioClip(), "Click");
		AudioManager audio = Audio(a =>
		{
			a._bgmList.AddRange(new[] { theme, battle });
			a._soundList.Add(click);
			a._playOnBgm = theme;
		});
		// The BGM player loops, and the clip set to play on start is the first one played.
		Assert.True(audio._bgmPlayer.loop);

		audio.PlayBgm("Battle");
		audio.PlayBgm("Missing");
		audio.PlaySound("Click");
		audio.AddSound("Click", click);
		audio.AddBgm("Theme", "Sound/Stage");
		audio.AddSound("Alarm", "Sound/Alert_Error");
		audio.PlaySound("Alarm");

		// Only Theme and Battle played. Missing only logs, and the duplicate Theme added by path
		// is not played.
		Assert.Equal(new[] { theme, battle }, audio._bgmPlayer.played);
		// Alarm's clip is loaded from its path, so it carries the file's name, Alert_Error.
		Assert.Equal(new[] { "Click", "Alert_Error" }, audio._soundPlayer.played.Select(c => c.name));
		Assert.True(Logged("No exist bgm key : Missing"));
		Assert.True(Logged("Duplication Sound key1 : Click"));
		Assert.True(Logged("Duplication Bgm key2 : Theme"));
	}
	#endregion

	#region DLog
	[Fact]
	public void DLog_AfterTheMainScene_KeepsErrors_AndLogFileHoldsOnlyErrorsAndExceptions()
	{
		// A fresh id keeps lines from other tests in the shared error list or log file from
		// matching.
		string id = Guid.NewGuid().ToString("N");
		DLog.LogError("before {0}", id);
		MainScene.Build();

		DLog.Log("note {0}", id);
		DLog.LogWarning("warn {0}", id);
		DLog.LogError("boom {0}", id);
		Debug.LogException(new InvalidOperationException("crash " + id));
		DLog.MakeLogFile();

		// The error logged before the main scene was built is not kept.
		Assert.DoesNotContain(DLog.LogErrorList, e => e.Condition == "before " + id);
		Assert.Contains(DLog.LogErrorList, e => e.Condition == "boom " + id);
		// The log file under the cache's Log folder holds the error and the exception, but not the
		// plain log or the warning.
		string file = File.ReadAllText(Path.Combine(_cache, "Log", "Log.txt"));
		Assert.Contains("boom " + id, file);
		Assert.Contains("crash " + id, file);
		Assert.DoesNotContain("note " + id, file);
		Assert.DoesNotContain("warn " + id, file);
	}

	[Fact]
	public void DLog_LogColor_ByType()
	{
		Assert.Equal(Color.red, DLog.LogColor(LogType.Error));
		Assert.Equal(Color.yellow, DLog.LogColor(LogType.Warning));
		Assert.Equal(Color.magenta, DLog.LogColor(LogType.Exception));
		Assert.Equal(Color.white, DLog.LogColor(LogType.Log));
		Assert.Equal(Color.white, DLog.LogColor(LogType.Assert));
	}

	[Fact]
	public void DLog_FormatsOnlyWithArguments()
	{
		// The message goes through unchanged when no arguments are given. Formatting "plain
		// {braces}" would throw, since {braces} is not a valid placeholder.
		DLog.Log("plain {braces}");
		DLog.LogWarning("gold {0} of {1}", 5, 10);
		DLog.LogError("{0}!", "boom");

		Assert.Equal(new[] { "Log: plain {braces}", "Warning: gold 5 of 10", "Error: boom!" }, _log);
	}
	#endregion

	#region ParticleController, Billboard
	static ParticleController Effect(string name, bool destroy)
	{
		return Wired<ParticleController>(name, p =>
		{
			// A lifetime of 1 s, with the destroy flag chosen by the caller, and a particle system
			// child that the controller stops.
			p._lifeTime = 1f;
			p._isDestroyWhenEnd = destroy;
			Add<ParticleSystem>("Sparks", p.transform);
		});
	}

	[Fact]
	public void ParticleController_HidesOrDestroysOnceParticlesAreGoneAfterItsLifeTime()
	{
		ParticleController hit = Effect("Hit", false), boom = Effect("Boom", true);
		ParticleSystem sparks = hit.GetComponentInChildren<ParticleSystem>();

		Seconds(1.5f);
		// After 1.5 s the emission is off, but both objects remain while particles are still out.
		Assert.False(sparks.enableEmission);
		Assert.True(hit.gameObject.activeSelf && boom != null);

		Seconds(1f);
		// By 2.5 s the particles are gone: the first effect is hidden and the second destroyed.
		Assert.False(hit.gameObject.activeSelf);
		Assert.True(boom == null);

		hit.gameObject.SetActive(true);
		// Reactivating restarts the emission, and the lifetime counts again from there, so 1.5 s
		// later the effect is still shown.
		Assert.True(sparks.enableEmission);
		Seconds(1.5f);
		Assert.True(hit.gameObject.activeSelf);
	}

	[Fact]
	public void Billboard_TurnsToTheMainCameraOnTheVerticalAxisOnly()
	{
		// The camera is at (10, 5, 0) and the sign at the origin. The direction's x 10 and z 0
		// give a yaw of atan2(10, 0) = 90°, while its height is ignored, so x stays 0.
		Add<Camera>("Main Camera").transform.position = new Vector3(10f, 5f, 0f);
		Billboard board = Add<Billboard>("Sign");
		Frames(1);

		Vector3 euler = board.transform.rotation.eulerAngles;
		Assert.Equal(0f, euler.x);
		Assert.Equal(90f, euler.y, 3);
		Assert.Equal(0f, euler.z);
	}
	#endregion

	#region FSM
	[Fact]
	public void FSMObject_PassesEventsToTheProcessItRequires()
	{
		FSMObject fsm = Add<FSMObject>("Fsm");
		// Adding FSMObject adds the FSMEventProcess it requires, and EventProcess is that
		// component.
		Assert.Same(fsm.GetComponent<FSMEventProcess>(), fsm.EventProcess);

		fsm.OnEvent(new EventCharacterStatus { state = EventCharacterStatus.State.DIE });
		fsm.OnEvent(new EventGameState { state = EventGameState.State.PAUSE }, this);
		NullReferenceException e = Assert.Throws<NullReferenceException>(() => fsm.OnEvent(null));
		// A null event fails inside FSMEventProcess, not in FSMObject.
		Assert.Equal(typeof(FSMEventProcess), e.TargetSite.DeclaringType);

		Frames(1);
		// After a frame the process id is the object's instance id as text.
		Assert.Equal(fsm.GetInstanceID().ToString(), fsm.ProcessID);
	}

	[Fact]
	public void FSMStateRegister_RegistersDirectNestedStates_ByTypeAndByTypeName()
	{
		FSMStateRegister byType = Add<FSMStateRegister>("ByType"), byName = Add<FSMStateRegister>("ByName");
		byType.SetRegisterState(typeof(Brain));
		byName.SetRegisterState(typeof(Brain).AssemblyQualifiedName);

		// Registering by type and by assembly-qualified name gives the same nested state names.
		Assert.Equal(new[] { "PartsTests+Brain+Charge", "PartsTests+Brain+Guard" }, byType.States.OrderBy(s => s));
		Assert.Equal(byType.States, byName.States);
	}
	#endregion

	#region AnimationCtrl and the state scripts
	/// <summary>A character as the scene saves it: under its position, its animator's states named in the inspector.</summary>
	static Character Hero()
	{
		GameObject go = new GameObject("Hero");
		// Inactive while it is wired, so Character and AnimationCtrl see their fields set when
		// they wake.
		go.SetActive(false);
		go.transform.parent = new GameObject("HeroPos").transform;
		Character hero = go.AddComponent<Character>();
		hero._animator = go.AddComponent<AnimationCtrl>();
		RuntimeAnimatorController c = new RuntimeAnimatorController();
		c.AddState("Stand", 1f, "Stand", typeof(Stand));
		// Attack is given Stand to follow after its 0.5 s. Die and Shovel have nothing to follow
		// them.
		c.AddState("Attack", 0.5f, "Stand", typeof(Attack));
		c.AddState("Die", 1f, null, typeof(Die));
		c.AddState("Shovel", 1f, null, typeof(Shoveling));
		Animator animator = go.AddComponent<Animator>();
		animator.runtimeAnimatorController = c;
		// Each state's name is its script's type name, so the Shovel state's script is named
		// Shoveling.
		foreach (FiniteStateRoot state in animator.GetBehaviours<FiniteStateRoot>()) state._stateName = state.GetType().Name;
		go.SetActive(true);
		// OnInitialize runs after activation, and one frame lets Stand begin.
		hero._animator.OnInitialize();
		Frames(1);
		return hero;
	}

	[Fact]
	public void AnimationCtrl_GetState_ByNameTypeOrBoth()
	{
		AnimationCtrl ctrl = Hero()._animator;

		Assert.IsType<Attack>(ctrl.GetState("Attack"));
		Assert.Same(ctrl.GetState("Stand"), ctrl.GetState<Stand>());
		Assert.Same(ctrl.GetState("Die"), ctrl.GetState<Die>("Die"));
		// A state the animator does not have gives null, by name or by type.
		Assert.Null(ctrl.GetState("Run"));
		Assert.Null(ctrl.GetState<Run>());
	}

	[Fact]
	public void AnimationCtrl_Play_SkipsTheCurrentOrFixedStateUnlessForced_AndStatesDriveSpeedAndName()
	{
		Character hero = Hero();
		AnimationCtrl ctrl = hero._animator;
		Animator animator = hero.GetComponent<Animator>();
		Assert.True(ctrl.IsPlaying("Stand"));
		// Writing CurrAnimation alone does not change the animator, so after a frame Stand is
		// still playing.
		ctrl.CurrAnimation = "Walk";
		Frames(1);
		Assert.True(ctrl.IsPlaying("Stand"));

		hero._animationSpeed = 2f;
		// Playing the state that is already current is skipped, so PrevAnimation stays empty.
		ctrl.Play("Stand");
		Assert.Equal(string.Empty, ctrl.PrevAnimation);
		ctrl.Play("Attack");
		Assert.True(ctrl.IsPlaying("Attack"));
		Assert.Equal("Stand", ctrl.PrevAnimation);
		Frames(1);
		// During Attack the animator speed follows the character's animation speed.
		Assert.Equal(2f, animator.speed);

		ctrl._fixed.Add("Attack");
		// A fixed state ignores a plain Play. A forced Play restarts it and records it as its own
		// previous state.
		ctrl.Play("Stand");
		Assert.True(ctrl.IsPlaying("Attack"));
		ctrl.Play("Attack", true);
		Assert.Equal("Attack", ctrl.PrevAnimation);
		hero._animationSpeed = 3f;
		Frames(1);
		Assert.Equal(3f, animator.speed);

		// At speed 3, ten frames run 10 × 1/30 × 3 = 1 s of animation, past Attack's 0.5 s, so
		// Stand follows and puts the speed back to 1.
		Frames(10);
		Assert.True(ctrl.IsPlaying("Stand"));
		Assert.Equal(1f, animator.speed);

		ctrl.Play("Die", true);
		// Die has nothing after it, so two seconds later it is still playing.
		Seconds(2f);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Die"));
		Assert.True(ctrl.IsPlaying("Die"));

		ctrl.Play("Shovel", true);
		Frames(1);
		// A forced Stand right after Shovel records Shovel as the previous state.
		ctrl.Play("Stand", true);
		Assert.Equal("Shovel", ctrl.PrevAnimation);
		Frames(1);
		ctrl.Play("Shovel", true);
		Frames(1);
		// CrossFade records the previous state at once, but the animator reaches Stand only a
		// frame later.
		ctrl.CrossFade("Stand", 0.25f);
		Assert.Equal("Shovel", ctrl.PrevAnimation);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Shovel"));
		Frames(1);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Stand"));
		Assert.Equal("Stand", ctrl.CurrAnimation);

		// Stand on an animator without a Character skips its updates.
		RuntimeAnimatorController prop = new RuntimeAnimatorController();
		prop.AddState("Stand", 1f, "Stand", typeof(Stand));
		// A state script on an animator with no Character must run without logging an exception.
		new GameObject("Prop").AddComponent<Animator>().runtimeAnimatorController = prop;
		Frames(2);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void AnimationCtrl_PauseAndResume_StopAndRestartTheAnimator()
	{
		Character hero = Hero();
		Animator animator = hero.GetComponent<Animator>();
		// Pausing sets the speed to 0 and freezes the normalized time across five frames. Resume
		// brings back speed 1 and the time moves on.
		hero._animator.Pause();
		float at = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		Frames(5);

		Assert.Equal(0f, animator.speed);
		Assert.Equal(at, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
		hero._animator.Resume();
		Frames(5);
		Assert.Equal(1f, animator.speed);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).normalizedTime > at);
	}
	#endregion

	#region inventory examples
	static InvBaseItem Sword()
	{
		GameObject model = new GameObject("SwordModel");
		Host.RegisterPrefab("Items/SwordModel", model);
		// Id 7 in the weapon slot, with an item level between 3 and 5, and the registered model to
		// attach.
		InvBaseItem sword = new InvBaseItem { id16 = 7, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 3, maxItemLevel = 5, attachment = model };
		// The database is wired before its Awake, so the sword can be found by id 7.
		Wired<InvDatabase>("Database", db => db.items.Add(sword));
		return sword;
	}

	static Transform Hand(Transform owner)
	{
		InvAttachmentPoint point = Add<InvAttachmentPoint>("Hand", owner);
		point.slot = InvBaseItem.Slot.Weapon;
		// The point sits one unit above its owner.
		point.transform.localPosition = new Vector3(0f, 1f, 0f);
		return point.transform;
	}

	[Fact]
	public void EquipItems_EquipsItsListedItemsAtTheAttachmentPoint_ThenRemovesItself()
	{
		InvBaseItem sword = Sword();
		EquipItems equip = Wired<EquipItems>("Knight", e => e.itemIDs = new[] { 7, 99 });
		GameObject knight = equip.gameObject;
		// The knight at x 2 and the hand one unit up put the attached model at (2, 1, 0).
		knight.transform.position = new Vector3(2f, 0f, 0f);
		Transform hand = Hand(knight.transform);
		// One frame runs EquipItems. It equips what resolves, logs the unknown id 99, and removes
		// itself.
		Frames(1);

		InvGameItem item = knight.GetComponent<InvEquipment>().GetItem(InvBaseItem.Slot.Weapon);
		Assert.Same(sword, item.baseItem);
		Assert.InRange(item.itemLevel, 3, 5);
		Assert.Equal("SwordModel(Clone)", hand.GetChild(0).name);
		Assert.Equal(new Vector3(2f, 1f, 0f), hand.GetChild(0).position);
		Assert.Null(knight.GetComponent<EquipItems>());
		Assert.True(Logged("Can't resolve the item ID of 99"));
	}

	[Fact]
	public void EquipRandomItem_EquipsOnClickOnceItHasEquipment_KeepingTheSameModel()
	{
		Sword();
		InvEquipment equipment = Add<InvEquipment>("Knight");
		Transform hand = Hand(equipment.transform);
		EquipRandomItem button = Add<EquipRandomItem>("RandomButton");
		// Without equipment set, the click does nothing.
		Host.Click(button.gameObject);
		Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));

		button.equipment = equipment;
		Host.Click(button.gameObject);
		InvGameItem first = equipment.GetItem(InvBaseItem.Slot.Weapon);
		Transform model = hand.GetChild(0);
		Host.Click(button.gameObject);
		// The second click makes a new item but keeps the same model, and a frame passes before
		// the children are counted.
		Frames(1);

		Assert.Equal(0, first.id);
		Assert.NotSame(first, equipment.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Same(model, hand.GetChild(0));
		Assert.Equal(1, hand.childCount);
	}

	[Fact]
	public void ItemSlots_ClickSwapsTheItemInHand_WithStorageAndEquipment()
	{
		InvBaseItem sword = Sword();
		InvEquipment equipment = Add<InvEquipment>("Knight");
		Transform hand = Hand(equipment.transform);
		UIEquipmentSlot weaponSlot = Wired<UIEquipmentSlot>("WeaponSlot", s => { s.equipment = equipment; s.slot = InvBaseItem.Slot.Weapon; });
		UIStorageSlot bagSlot = Wired<UIStorageSlot>("BagSlot", s => { s.storage = Add<UIItemStorage>("Bag"); s.slot = 2; });
		InvGameItem held = UIItemSlot.itemInHand = new InvGameItem(7, sword);

		// Clicking a storage slot with an item in hand puts the item there and empties the hand.
		Host.Click(bagSlot.gameObject);
		Assert.Null(UIItemSlot.itemInHand);
		Assert.Same(held, bagSlot.storage.GetItem(2));

		// Clicking the filled slot picks the item up again, and clicking the weapon slot equips it
		// and attaches its model.
		Host.Click(bagSlot.gameObject);
		Host.Click(weaponSlot.gameObject);
		Assert.Null(UIItemSlot.itemInHand);
		Assert.Null(bagSlot.storage.GetItem(2));
		Assert.Same(held, equipment.GetItem(InvBaseItem.Slot.Weapon));
		Assert.Equal("SwordModel(Clone)", hand.GetChild(0).name);

		Host.Click(weaponSlot.gameObject);
		// Clicking the weapon slot again takes the item back into the hand. A frame passes before
		// the hand's children are counted, and by then the model is gone.
		Frames(1);
		Assert.Same(held, UIItemSlot.itemInHand);
		Assert.Equal(0, hand.childCount);
	}
	#endregion

	#region MasterDataDB and the Data* look-ups, MasterDataLoad
	static MasterDataDB Table(params string[] rows)
	{
		// Two leading lines, then the tab-separated column names the getters look up, then one
		// line for each row, so count is the number of rows.
		return new MasterDataDB(new[] { "title", "types", "Int\tFloat\tBool\tV2\tV3\tV4\tColor\tText\tInts\tFloats\tTexts\tKinds\tKey\tKeys" }.Concat(rows).ToArray());
	}

	[Fact]
	public void MasterDataDB_TypedReads_AndEmptyCells()
	{
		// Key columns are read through localization, so a language is loaded first.
		LocalizationSetting.Instance.SelectLanguage(SystemLanguage.English);
		MasterDataDB db = Table("7\t1.5\ttrue\t1.5,2\t1,2,3\t1,2,3,4\t255,0,0,255\thello\t1,,3\t0.5,2\ta,b\t1,2\tENEMY_1\tENEMY_1,,ENEMY_2",
			"\t\t\t\t\t\t0,0,0,0\t\t\t\t\t\t\t");

		Assert.Equal(2, db.count);
		Assert.Equal(7, db.GetIntData("Int", 0));
		Assert.Equal(1.5f, db.GetFloatData("Float", 0));
		Assert.True(db.GetBoolData("Bool", 0));
		Assert.Equal(new Vector2(1.5f, 2f), db.GetVector2Data("V2", 0));
		Assert.Equal(new Vector3(1f, 2f, 3f), db.GetVector3Data("V3", 0));
		Assert.Equal(new Vector4(1f, 2f, 3f, 4f), db.GetVector4Data("V4", 0));
		// Colour channels are given as 0–255 and scaled, so "255,0,0,255" reads as red.
		Assert.Equal(Color.red, db.GetColorData("Color", 0));
		Assert.Equal("hello", db.GetStringData("Text", 0));
		// An empty array element reads as 0.
		Assert.Equal(new[] { 1, 0, 3 }, db.GetIntArrayData("Ints", 0).Select(v => (int)v));
		Assert.Equal(new[] { 0.5f, 2f }, db.GetFloatArrayData("Floats", 0).Select(v => (float)v));
		Assert.Equal(new[] { "a", "b" }, db.GetStringArrayData("Texts", 0).Select(v => (string)v));
		// Enum arrays are read as numbers, so "1,2" gives the second and third values, Critical
		// and Defense.
		Assert.Equal(new[] { StatusType.Critical, StatusType.Defense }, db.GetEnumArrayData<StatusType>("Kinds", 0));
		Assert.Equal("Goblin", db.GetStringDataByKey("Key", 0));
		// Keys resolve to their localized text: ENEMY_1 gives Goblin, ENEMY_2 gives Orc, and an
		// empty key gives "".
		Assert.Equal(new[] { "Goblin", "", "Orc" }, db.GetStringArrayDataByKey("Keys", 0).Select(v => (string)v));

		Assert.Equal(0, db.GetIntData("Int", 1));
		Assert.Equal(0f, db.GetFloatData("Float", 1));
		Assert.False(db.GetBoolData("Bool", 1));
		Assert.Equal(new Vector2(), db.GetVector2Data("V2", 1));
		Assert.Equal(Vector3.zero, db.GetVector3Data("V3", 1));
		Assert.Equal(new Vector4(), db.GetVector4Data("V4", 1));
		Assert.Equal("", db.GetStringData("Text", 1));
		Assert.Equal("", db.GetStringDataByKey("Key", 1));
		// An empty array cell gives one default element rather than an empty array, so the empty
		// enum cell gives Attack, the enum's value 0.
		Assert.Equal(new[] { 0 }, db.GetIntArrayData("Ints", 1).Select(v => (int)v));
		Assert.Equal(new[] { 0f }, db.GetFloatArrayData("Floats", 1).Select(v => (float)v));
		Assert.Equal(new[] { StatusType.Attack }, db.GetEnumArrayData<StatusType>("Kinds", 1));
		Assert.Equal(new[] { "" }, db.GetStringArrayDataByKey("Keys", 1).Select(v => (string)v));
	}

	[Fact]
	public void MasterDataDB_MissingKeyGivesDefaults_BadInputIsEmptyOrThrows()
	{
		MasterDataDB db = Table("7\t1.5\ttrue\t1.5,2\t1,2,3\t1,2,3,4\t255,0,0,255\thello\t1\t1\ta\t1\tK\tK");

		Assert.Equal(0, db.GetIntData("Nope", 0));
		Assert.True(Logged("No exist key in GetIntData() ---> Nope"));
		// A missing column gives a default with a log line. For colour the default is white, for
		// text it is "", and for arrays it is null.
		Assert.Equal(Color.white, db.GetColorData("Nope", 0));
		Assert.Equal("", db.GetStringData("Nope", 0));
		Assert.Null(db.GetIntArrayData("Nope", 0));
		Assert.Null(db.GetEnumArrayData<StatusType>("Nope", 0));

		Assert.Equal(0, new MasterDataDB(null).count);
		Assert.True(Logged("No exist datas is null in MasterDataDB.Load()"));
		// A row with 2 cells against 14 columns throws while the table is built.
		Assert.Throws<IndexOutOfRangeException>(() => Table("7\t1.5"));
	}

	[Fact]
	public void MasterData_LookUpsFindTheShippedRows_AndALoadedManagerOnlyCallsBack()
	{
		MasterDataManager manager = MasterDataManager.Instance;
		manager.Clear();
		// The manager needs a live behaviour as its parent, and ten frames let the load finish.
		manager._parent = Add<Runner>("Runner");
		int done = 0;
		manager.Load(() => done++);
		Frames(10);

		Assert.Equal(3, DataCharacter.GetList().Count);
		Assert.Equal("Orc", (string)DataCharacter.GetData(2)._Name);
		Assert.Equal("Character/Enemy02", (string)DataCharacter.GetData(2)._ResourcePath);
		Assert.Null(DataCharacter.GetData(99));
		Assert.Equal(4, DataStore.GetList().Count);
		Assert.Equal("$0.99", (string)DataStore.GetData(1)._Cost);
		Assert.Equal(3000, (int)DataStore.GetDataByName("Bag of Gold")._Reward);
		Assert.Equal(2000, (int)DataStore.GetDataByKey_Market("Gold_8")._Bonus);
		Assert.Null(DataStore.GetDataByKey_Market("Gold_9"));
		Assert.Equal("ACH_CRITICAL_2", (string)DataAchieve.GetDataByStatus(StatusType.Critical)._StoreKey);
		Assert.Equal(new[] { 2, 5 }, DataAchieve.GetListByStatus(StatusType.health).Select(a => (int)a._Condition));
		Assert.Equal(500, (int)DataAchieve.GetData(8)._RewardGold);

		_log.Clear();
		// A second load on a loaded manager only calls back and does not log loading again.
		manager.Load(() => done++);
		Frames(2);
		Assert.Equal(2, done);
		Assert.False(Logged("Loaded Master Data"));

		// A missing table file leaves its list empty, and the load still calls back.
		string achieve = Path.Combine(Application.streamingAssetsPath, "MasterData", "Achieve.lhj");
		File.Move(achieve, achieve + ".off");
		try { manager.Clear(); manager.Load(() => done++); Frames(10); }
		finally { File.Move(achieve + ".off", achieve); manager.Clear(); }
		Assert.Equal(3, done);
		Assert.Empty(DataAchieve.GetList());
		// Only the missing file's list is empty, and the other tables load as before.
		Assert.Equal(3, DataCharacter.GetList().Count);
	}

	[Fact]
	public void SDataManager_ReadByAnotherAwakeFirst_StaysAndLoads()
	{
		Transform scene = new GameObject("Scene").transform;
		// The scene is inactive while both are added, so their Awake runs only when it is
		// activated.
		scene.gameObject.SetActive(false);
		Add<ReadsSaveOnAwake>("Reader", scene);
		SDataManager data = Add<SDataManager>("SDataManager", scene);
		scene.gameObject.SetActive(true);
		Frames(10);

		// The SDataManager placed in the scene is kept as the instance after being reached from
		// another script's Awake, and the game finishes initializing.
		Assert.True(data != null && SDataManager.Instance == data);
		Assert.True(Logged("Game is Initialized Complete"));
	}

	[Fact]
	public void CustomString_ReplaceInsertRemove_EditTheGivenString()
	{
		Assert.Equal("Lv.10", CustomString.Replace("Lv 10", " ", "."));
		Assert.Equal("Lv.10", CustomString.Insert("Lv10", 2, "."));
		// Remove(4, 1) drops the character at index 4, the final 0 of "Lv.10".
		Assert.Equal("Lv.1", CustomString.Remove("Lv.10", 4, 1));
	}

	[Fact]
	public void MasterDataLoad_Awake_LoadsTheMasterData()
	{
		MasterDataManager.Instance.Clear();
		// Clear first so that MasterDataLoad's own Awake does the load, which reads three
		// characters and eight achievements without errors.
		Add<MasterDataLoad>("MasterDataLoad");
		Frames(10);

		Assert.True(MasterDataManager.Instance.IsLoaded);
		Assert.True(Logged("Loaded Master Data -> 3"));
		Assert.Equal(8, DataAchieve.GetList().Count);
		Assert.False(Logged("Error"));
	}
	#endregion
}
