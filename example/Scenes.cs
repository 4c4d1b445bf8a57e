// The scenes of the game, built from the plainest objects the scripts look up, as the engine's
// scene files would hold them. Art is blank; sounds are named clips.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static builders that make every scene, and the endless-run segment prefabs, in code from bare
/// objects and components. Each builder wires its scripts to one another by direct field assignment
/// or by looking up object names.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Layer numbers for the player and the two kinds of platform. BuildPlayer sets PlayerLayer.
	/// Ground defaults to PlatformLayer, and the phase platforms in BuildLevel use
	/// PhasePlatformLayer.
	/// </summary>
	public const int PlayerLayer = 20, PlatformLayer = 29, PhasePlatformLayer = 30;

	/// <summary>Registers layers, scenes in build order and the endless-run segment prefabs.</summary>
	public static void Register()
	{
		Host.AddLayer("ezgui", 8);
		Host.AddLayer("AudioTrigger", 9);
		// Scenes are added in this order: MainMenu, Level1 to Level10, then EndlessRun. Each
		// builder is passed as a delegate, so nothing is built here; a scene is built only when
		// the host runs its delegate.
		Host.AddScene("MainMenu", BuildMainMenu);
		for (int i = 1; i <= 10; i++)
		{
			// Each lambda captures its own copy. Capturing i directly would make every level scene
			// build with i's value after the loop ends, which is 11.
			int level = i;
			Host.AddScene("Level" + level, () => BuildLevel(level));
		}
		Host.AddScene("EndlessRun", BuildEndlessRun);
		// GapSegment reuses the straight builder with the gap flag set. The corner builders take
		// -1 for a left turn and 1 for a right turn.
		Host.AddPrefab("EndlessSegments/StraightSegment", () => BuildStraightSegment("StraightSegment", false));
		Host.AddPrefab("EndlessSegments/GapSegment", () => BuildStraightSegment("GapSegment", true));
		Host.AddPrefab("EndlessSegments/LeftCorner", () => BuildCorner("LeftCorner", -1));
		Host.AddPrefab("EndlessSegments/RightCorner", () => BuildCorner("RightCorner", 1));
	}

	/// <summary>
	/// Reads a whole file from the Data folder beside the executable into a TextAsset. A missing
	/// file throws from File.ReadAllText while the scene is being built.
	/// </summary>
	public static TextAsset Data(string file)
	{
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
	}

	#region Helpers
	/// <summary>
	/// SetParent with false keeps local values rather than world position. Setting localPosition
	/// afterwards places the object relative to its parent, or in world space when there is no
	/// parent.
	/// </summary>
	public static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = position;
		return g;
	}

	/// <summary>
	/// Returns the new component; callers reach the object through .gameObject or .transform.
	/// </summary>
	public static T Add<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component
	{
		return Make(name, parent, position).AddComponent<T>();
	}

	static SpriteText Text(string name, Transform parent, string text)
	{
		SpriteText t = Add<SpriteText>(name, parent);
		t.Text = text;
		return t;
	}

	/// <summary>
	/// Also sets the layer of the whole object, defaulting to 0. So triggers built without a layer
	/// argument, such as DeathZone and Checkpoint, sit on layer 0.
	/// </summary>
	public static BoxCollider Box(GameObject g, Vector3 size, bool isTrigger, int layer = 0)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = isTrigger;
		g.layer = layer;
		return box;
	}

	/// <summary>
	/// playOnAwake is off, so these sources sound only when a script plays them.
	/// </summary>
	static AudioSource Sound(GameObject g, string clip)
	{
		AudioSource source = g.AddComponent<AudioSource>();
		source.clip = new AudioClip(clip);
		source.playOnAwake = false;
		return source;
	}

	/// <summary>
	/// A null label adds no text. Otherwise the label is a child of the panel, so
	/// Program.OnShownPanel drops it from VisibleTexts while the panel is not showing.
	/// </summary>
	static UIPanel Panel(string name, Transform manager, string label)
	{
		UIPanel panel = Add<UIPanel>(name, manager);
		if (label != null) Text(name + "Label", panel.transform, label);
		return panel;
	}

	static void MainCamera()
	{
		// Every scene builder calls this, so each scene gets a fresh camera tagged MainCamera.
		GameObject camera = Make("Main Camera", null, new Vector3(0, 3, -8));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
	}
	#endregion

	#region Kept across loads
	/// <summary>The UI camera with the one AudioListener, the fade and the HUD and its panels; made once and kept.</summary>
	public static GameObject KeptUICamera()
	{
		// If an object named UICamera already exists, it is returned unchanged. This lets every
		// scene builder call this method while the camera and HUD are made only once.
		GameObject existing = GameObject.Find("UICamera");
		if (existing) return existing;
		GameObject uiCamera = Make("UICamera", null, new Vector3(0, 0, -100));
		uiCamera.AddComponent<Camera>();
		// The only AudioListener this file adds.
		uiCamera.AddComponent<AudioListener>();
		uiCamera.AddComponent<CameraFade>();
		uiCamera.AddComponent<DontDestroyOnLoad>();

		GameObject holder = Make("HUDPlaceHolder", uiCamera.transform);
		UIPanelManager panels = holder.AddComponent<UIPanelManager>();
		// The HUD message starts with empty text and hidden.
		Text("HUDMessage", holder.transform, "").Hide(true);
		Panel("HUDPanel", holder.transform, null);
		UIPanel paused = Panel("PausedPanel", holder.transform, "Paused: Resume | Restart | Options | Menu");
		UIButton reset = Add<UIButton>("ResetButton", paused.transform);
		UIPanel options = Panel("OptionsPanel", holder.transform, "Options: Audio on/off | Back");
		UIPanel end = Panel("EndscreenPanel", holder.transform, "Level complete: Continue | Menu");
		PackedSprite background = Add<PackedSprite>("HUDBackground", holder.transform);
		background.gameObject.AddComponent<ButtonVisibilityController>().m_panelWidthSpeed = 4f;
		background.GetComponent<ButtonVisibilityController>().m_panelHeightSpeed = 4f;
		background.gameObject.AddComponent<MenuItemFadeIn>();
		// Zero scale makes Program.OnShownPanel treat everything under the background as not
		// shown.
		background.transform.localScale = Vector3.zero;

		HUD hud = holder.AddComponent<HUD>();
		// The collected-souls text sits on EndscreenPanel, and the audio toggle on OptionsPanel.
		// The HUD gets all of them directly instead of finding them by name.
		hud.m_collectedText = Text("CollectedText", end.transform, "");
		hud.m_resetButton = reset.gameObject;
		hud.m_hudBackground = background;
		hud.m_hudBackgroundSwipeRate = 2f;
		hud.m_audioToggle = Add<UIStateToggleBtn>("AudioToggle", options.transform);
		return uiCamera;
	}

	/// <summary>The save manager with its level timer; made once and kept.</summary>
	public static GameObject KeptSerialisationManager()
	{
		// The same find-or-create guard as KeptUICamera, keyed on the name SerialisationManager.
		GameObject existing = GameObject.Find("SerialisationManager");
		if (existing) return existing;
		GameObject manager = Make("SerialisationManager");
		// Timer and SerialisationManager share one object, so either can reach the other with
		// GetComponent.
		manager.AddComponent<Timer>();
		manager.AddComponent<SerialisationManager>();
		manager.AddComponent<DontDestroyOnLoad>();
		return manager;
	}
	#endregion

	#region Main menu
	public static void BuildMainMenu()
	{
		// The kept objects are made first. Menu's HUD lookup near the end of this method needs the
		// UICamera's HUD to exist.
		GameObject uiCamera = KeptUICamera();
		KeptSerialisationManager();
		MainCamera();
		Add<MATSampleScript>("Tracker");

		GameObject logo = Make("Logo");
		logo.AddComponent<EventProxy>();
		Animation logoAnimation = logo.AddComponent<Animation>();
		// The four logo clips and their lengths, given to the host's Animation.
		logoAnimation.AddClip("Spawn", 1.5f);
		logoAnimation.AddClip("Loading", 1.5f);
		logoAnimation.AddClip("Logo", 1.5f);
		logoAnimation.AddClip("End", 1f);
		MenuAnimation menuAnimation = logo.AddComponent<MenuAnimation>();
		menuAnimation.m_logoText = Text("LogoText", logo.transform, "");
		menuAnimation.m_logoText.Hide(true);
		menuAnimation.m_textBlinkRate = 0.25f;

		// Menu finds this object by the name SplashScreen later in this method, so the name must
		// stay as it is.
		Add<PackedSprite>("SplashScreen").gameObject.AddComponent<SplashScreen>();
		VisorController visor = Add<VisorController>("Visor", null, new Vector3(0, 10, 0));
		visor.m_dropSpeed = 10f;
		visor.m_upPosition = new Vector3(0, 10, 0);
		visor.m_visorSound = Sound(visor.gameObject, "visor");
		LoadingPanel loading = Add<LoadingPanel>("LoadingPanel");
		loading.m_widthSpeed = 4f;
		loading.m_heightSpeed = 4f;

		GameObject tapToStart = Make("TapAnywherePanel");
		GameObject tapText = Make("TapToStartText", tapToStart.transform);
		tapText.AddComponent<SpriteText>().Text = "Tap to start";
		tapText.AddComponent<MenuItemFadeAutoStart>();
		// The tap-to-start panel starts inactive. Menu receives it by reference because
		// GameObject.Find does not return inactive objects.
		tapToStart.SetActiveRecursively(false);

		GameObject menuPanels = Make("MenuPanels");
		// All menu panels are children of this one manager. Program.Show prints the manager's
		// CurrentPanel.
		UIPanelManager panelManager = menuPanels.AddComponent<UIPanelManager>();
		Panel("MainMenu", menuPanels.transform, "Story | Continue | Endless Run | Extras | Options | Leaderboards");
		Panel("ExtrasMenu", menuPanels.transform, "Extras: Credits | Other Games");
		Panel("OtherGames", menuPanels.transform, "Other Games: three store pages");
		UIPanel credits = Panel("CreditsPanel", menuPanels.transform, null);
		UIListItem creditsItem = Add<UIListItem>("CreditsText", credits.transform);
		// The credits are a UIListItem rather than a SpriteText. VisibleTexts lists it with only
		// the shown-panel check, not the hidden or colour checks.
		creditsItem.gameObject.AddComponent<CreditsTextLoader>().m_creditsText = Data("Credits.txt");
		UIPanel options = Panel("OptionsPanel", menuPanels.transform, "Options: Audio on/off");
		UIStateToggleBtn audioToggle = Add<UIStateToggleBtn>("MenuAudioToggle", options.transform);
		UIPanel levelSelectPanel = Panel("LevelSelectPanel", menuPanels.transform, null);

		GameObject levelSelect = Make("LevelSelect", levelSelectPanel.transform);
		LevelSelectScreen screen = levelSelect.AddComponent<LevelSelectScreen>();
		screen.m_levelNamesTxt = Data("LevelNames.txt");
		screen.m_levelTitleText = Text("LevelTitle", levelSelect.transform, "");
		screen.m_levelCollected = Text("LevelCollected", levelSelect.transform, "");
		screen.m_lockedText = Text("LockedText", levelSelect.transform, "Locked");
		// The Locked label starts hidden.
		screen.m_lockedText.Hide(true);
		screen.m_levelImage = Add<SuperSprite>("LevelImage", levelSelect.transform);
		Add<PackedSprite>("LevelImageSprite", screen.m_levelImage.transform);
		screen.m_resetLevelButton = Add<UIButton>("ResetLevelButton", levelSelect.transform);
		ButtonVisibilityController resetVisibility = screen.m_resetLevelButton.gameObject.AddComponent<ButtonVisibilityController>();
		resetVisibility.m_panelWidthSpeed = 4f;
		resetVisibility.m_panelHeightSpeed = 4f;
		// The reset button starts at zero scale, so OnShownPanel hides it from VisibleTexts.
		screen.m_resetLevelButton.transform.localScale = Vector3.zero;
		UIScrollList list = Add<UIScrollList>("LevelList", levelSelect.transform);
		// Ten list items, LevelItem1 to LevelItem10, one for each level scene registered above.
		for (int i = 0; i < 10; i++)
		{
			GameObject item = Make("LevelItem" + (i + 1), list.transform);
			item.AddComponent<UIListButton>();
			item.AddComponent<LevelSelectScrollListItem>();
		}
		levelSelect.AddComponent<GestureDetector>();
		// LeveSelectSwipe gets the scroll list, and a GestureDetector sits on the same object.
		levelSelect.AddComponent<LeveSelectSwipe>().m_scrollList = list;

		GameObject obb = Make("OBBDownloader");
		obb.AddComponent<DownloadObbExample>();
		BringInPanel obbPanel = obb.AddComponent<BringInPanel>();
		obbPanel.m_widthSpeed = 4f;
		obbPanel.m_heightSpeed = 4f;
		Text("OBBPrompt", obb.transform, "Download the game data now? Yes | No");
		// The download prompt starts at zero scale, so its text is left out of VisibleTexts.
		obb.transform.localScale = Vector3.zero;

		GameObject menuObject = Make("Menu");
		Menu menu = menuObject.AddComponent<Menu>();
		menu.splashScreen = GameObject.Find("SplashScreen").GetComponent<SplashScreen>();
		menu.cameraFade = uiCamera.GetComponent<CameraFade>();
		menu.menuMusic = Sound(menuObject, "menu theme");
		menu.tapToStartPanel = tapToStart;
		menu.m_levelSelect = screen;
		// GetComponentInChildren searches from UICamera down and finds the HUD on HUDPlaceHolder.
		menu.m_hud = uiCamera.GetComponentInChildren<HUD>();
		menu.obbDownloader = obb;
		menu.panelMgr = panelManager;
		menu.m_audioToggle = audioToggle;
		menu.m_forwardMenuSound = Sound(menuObject, "menu forward");
		menu.m_backMenuSound = Sound(menuObject, "menu back");
	}
	#endregion

	#region Levels
	/// <summary>
	/// Builds the runner at a world position. nextLevel goes into PlayerState.m_nextLevel, the
	/// scene that HUD loads on Continue.
	/// </summary>
	public static GameObject BuildPlayer(string nextLevel, Vector3 position)
	{
		GameObject player = Make("PlayerCharacter", null, position);
		player.layer = PlayerLayer;
		// The Player tag and PlayerLayer are set on the root object only; the shoulder children
		// keep the default layer.
		player.tag = "Player";
		player.AddComponent<CharacterController>();
		player.AddComponent<EventProxy>();
		player.AddComponent<PlayerState>().m_nextLevel = nextLevel;
		PlayerPhysics physics = player.AddComponent<PlayerPhysics>();
		physics.m_gravity = 9f;
		// The terminal velocity is negative because it caps downward speed.
		physics.m_terminalFallingVelocity = -12f;
		physics.m_jumpVelocityForwardPercentage = 0.5f;
		physics.m_jumpVelocityUpPercentage = 0.7f;
		physics.m_baseJumpAmount = 4f;
		physics.m_jumpModifier = 0.5f;
		physics.m_acceleration = 0.1f;
		physics.m_initialAcceleration = 0.5f;
		physics.m_accelerationChangePoint = 3f;
		physics.m_endRampAcceleration = 1f;
		physics.m_glideTime = 2f;
		player.AddComponent<PlayerInput>();
		player.AddComponent<GestureDetector>();
		Animation animation = player.AddComponent<Animation>();
		// Eleven animation clips, each given a length of 1.
		foreach (string clip in new[] { "idle", "run", "jump", "jump_v2WIP", "fall", "land", "glide", "slide", "slidestart", "phaseneg", "phasepos" })
		{
			animation.AddClip(clip, 1f);
		}
		PlayerAnimation playerAnimation = player.AddComponent<PlayerAnimation>();
		// Shoulder points 0.4 to either side and 0.6 up from the runner's origin.
		playerAnimation.m_rightShoulder = Make("RightShoulder", player.transform, new Vector3(0.4f, 0.6f, 0)).transform;
		playerAnimation.m_leftShoulder = Make("LeftShoulder", player.transform, new Vector3(-0.4f, 0.6f, 0)).transform;
		playerAnimation.m_runAnimationSpeedModifier = 1f;
		player.AddComponent<AudioSource>().playOnAwake = false;
		PlayerSound sound = player.AddComponent<PlayerSound>();
		sound.jumpClips = new[] { new AudioClip("jump") };
		sound.startGlideClips = new[] { new AudioClip("glide") };
		sound.landOnPlatformClips = new[] { new AudioClip("land") };
		sound.landOnPhaseClips = new[] { new AudioClip("land on phase") };
		// Dive and footstep clips are empty arrays rather than null.
		sound.diveClips = new AudioClip[0];
		sound.deathClip = new AudioClip("death");
		sound.fallDeathClip = new AudioClip("fall death");
		sound.checkpointClip = new AudioClip("checkpoint");
		sound.slideClip = new AudioClip("slide");
		sound.soulCollectedClip = new AudioClip("soul");
		sound.phaseOnClip = new AudioClip("phase on");
		sound.phaseOffClip = new AudioClip("phase off");
		sound.footstepClips = new AudioClip[0];
		sound.footstepPhaseClips = new AudioClip[0];
		player.AddComponent<PlayerSpline>().smoothness = 100f;
		return player;
	}

	/// <summary>
	/// A box 4 wide and 1 high running from fromZ to toZ, centred at y -0.5 so its top is at y 0.
	/// For example, from -5 to 18.5 gives centre z 6.75 and length 23.5.
	/// </summary>
	static GameObject Ground(string name, Transform parent, float fromZ, float toZ, int layer = PlatformLayer)
	{
		GameObject ground = Make(name, parent, new Vector3(0, -0.5f, (fromZ + toZ) / 2f));
		Box(ground, new Vector3(4, 1, toZ - fromZ), false, layer);
		ground.AddComponent<Platform>();
		return ground;
	}

	static void DeathZone()
	{
		// The death zone is one 2000 by 2000 trigger at y -15, below every platform in these
		// scenes.
		Box(Make("DeathZone", null, new Vector3(0, -15, 0)), new Vector3(2000, 1, 2000), true).gameObject.AddComponent<EndlessRunDeathZone>();
	}

	/// <summary>
	/// One track along +z: a soul, a checkpoint, a jump tutorial before a gap, phase platforms,
	/// a second gap to jump and the goal.
	/// </summary>
	public static void BuildLevel(int level)
	{
		MainCamera();
		// Level 1 to 9 continue to the next level; Level10 returns to MainMenu.
		GameObject player = BuildPlayer(level < 10 ? "Level" + (level + 1) : "MainMenu", new Vector3(0, 1.2f, 0));

		GameObject levelObject = Make("Level");
		GameObject platforms = Make("Platforms", levelObject.transform);
		GameObject ground = Make("Ground", platforms.transform);
		// Ground runs -5 to 18.5, 21 to 45, and 49 to 80. That leaves gaps of 2.5 (18.5 to 21) and
		// 4 (45 to 49).
		Ground("Start", ground.transform, -5, 18.5f);
		Ground("Middle", ground.transform, 21, 45);
		Ground("End", ground.transform, 49, 80);
		GameObject phase = Make("PhasePlatforms", platforms.transform);
		foreach (string name in new[] { "PhasePlatformPositive", "PhasePlatformNegative" })
		{
			// The positive platform is at x 4 and the negative at x -4, both at height 2 and z 30,
			// above the middle ground. Each has a laser child whose MeshRenderer is handed to
			// Phase.
			GameObject platform = Make(name, phase.transform, new Vector3(name.Contains("Positive") ? 4 : -4, 2, 30));
			Box(platform, new Vector3(2, 0.5f, 6), false, PhasePlatformLayer);
			platform.AddComponent<Platform>();
			GameObject laser = Make(name + "Laser", platform.transform, new Vector3(0, 1, 0));
			laser.AddComponent<MeshRenderer>();
			platform.AddComponent<Phase>().m_laser = laser;
		}
		// m_levelName matches the scene name registered for this level.
		levelObject.AddComponent<LevelScript>().m_levelName = "Level" + level;

		GameObject collectables = Make("Collectables", levelObject.transform);
		foreach (float z in new[] { 6f, 30f })
		{
			GameObject soul = Make("Soul", collectables.transform, new Vector3(0, 1, z));
			soul.AddComponent<SphereCollider>().isTrigger = true;
			soul.AddComponent<MeshRenderer>();
			// Each soul's ID is its z value, 6 or 30. The IDs differ within a level but repeat in
			// every level.
			soul.AddComponent<Collectable>().m_iD = (int)z;
		}

		// The checkpoint trigger at z 10 comes before the first gap.
		Box(Make("Checkpoint", null, new Vector3(0, 1, 10)), new Vector3(4, 4, 1), true).gameObject.AddComponent<Checkpoint>();
		// The tutorial zone at z 17 is a bare trigger with no script, just before the first gap at
		// 18.5.
		Box(Make("JumpTutorialZone", null, new Vector3(0, 1, 17)), new Vector3(4, 4, 1), true);
		JumpTutorial tutorial = Add<JumpTutorial>("JumpPrompt");
		tutorial.textSprite = Add<PackedSprite>("JumpPromptSprite", tutorial.transform);
		tutorial.m_text = Text("JumpPromptText", tutorial.transform, "Swipe up to jump");
		tutorial.tutorialSprite = Add<PackedSprite>("JumpPromptHand", tutorial.transform);
		tutorial.m_arrow = Add<PackedSprite>("JumpPromptArrow", tutorial.transform);
		tutorial.viewportPosition = new Vector3(0.5f, 0.7f, 10f);
		// The goal is a bare trigger at z 70 on the last ground.
		Box(Make("GoalPrefab", null, new Vector3(0, 1, 70)), new Vector3(4, 4, 1), true);
		DeathZone();

		LevelTitleController title = Add<LevelTitleController>("LevelTitle");
		title.m_levelNamesSource = Data("LevelNames.txt");
		title.m_sprite = Add<PackedSprite>("LevelTitleBanner", title.transform);
		title.m_text = Text("LevelTitleText", title.transform, "");
		// Alpha starts at 0, so VisibleTexts, which needs alpha above 0.01, leaves the title out
		// until its colour changes.
		title.m_text.SetColor(new Color(1, 1, 1, 0));
		Text("SoulCounter", null, "0").gameObject.AddComponent<CollectedSoulsText>();
		PauseButtonVisibilityControl pause = Add<PauseButtonVisibilityControl>("PauseButton");
		pause.gameObject.AddComponent<UIButton>();
		pause.m_panelWidthSpeed = 4f;
		pause.m_panelHeightSpeed = 4f;
		// The pause button starts at zero scale.
		pause.transform.localScale = Vector3.zero;
	}
	#endregion

	#region Endless run
	public static void BuildEndlessRun()
	{
		MainCamera();
		// The endless run's next scene is MainMenu.
		BuildPlayer("MainMenu", new Vector3(0, 1.2f, 0));
		GameObject platforms = Make("Platforms");

		// The landing piece runs from -5 to 30. Its connections sit at the two ends, it has no
		// scenery, and it has leaving triggers at z 3, 10 and 17.
		GameObject landing = Make("LevelLanding", platforms.transform);
		EndlessRunnerSegment landingSegment = landing.AddComponent<EndlessRunnerSegmentLandingPlatform>();
		Ground("Ground", landing.transform, -5, 30);
		landingSegment.m_startConnection = Make("StartConnection", landing.transform, new Vector3(0, 0, -5)).transform;
		landingSegment.m_endConnection = Make("EndConnection", landing.transform, new Vector3(0, 0, 30)).transform;
		landingSegment.m_sceneryPieces = new EndlessScenerySegment[0];
		foreach (float z in new[] { 3f, 10f, 17f })
		{
			Box(Make("LeavingTrigger", landing.transform, new Vector3(0, 1, z)), new Vector3(4, 4, 1), true).gameObject.AddComponent<EndlessSegmentLeaveTrigger>();
		}

		// The score panel is parked at y -1000, which equals m_offscreen. Its labels then have a
		// position magnitude of 1000, above VisibleTexts' limit of 500, so they are not listed
		// until the panel moves to m_onscreen at the origin.
		EndlessRunScorePanel score = Add<EndlessRunScorePanel>("ScorePanel", null, new Vector3(0, -1000, 0));
		score.m_offscreen = new Vector3(0, -1000, 0);
		score.m_onscreen = Vector3.zero;
		score.m_lastRunLabel = Text("LastRun", score.transform, "");
		score.m_bestRunLabel = Text("BestRun", score.transform, "");
		GameObject newBest = Make("NewBestRun", score.transform);
		newBest.AddComponent<SpriteText>().Text = "New best run!";
		score.m_newHighScoreLabel = newBest.AddComponent<MenuItemFadeIn>();
		// The new-best text starts fully transparent.
		newBest.GetComponent<SpriteText>().SetColor(new Color(1, 1, 1, 0));

		EndlessLevelGenerator generator = Add<EndlessLevelGenerator>("EndlessLevelGenerator");
		generator.m_segmentTypes = Data("EndlessSegments.txt");
		generator.m_scorePanel = score;
		// Segment types come from EndlessSegments.txt, with at least 5 between corners.
		generator.m_minTimeBetweenCorners = 5f;
		Text("Soul Count", null, "0:0");
		Add<TapToStartLabel>("TapToStart").gameObject.AddComponent<SpriteText>().Text = "Tap to start";
		DeathZone();
	}

	static T Segment<T>(string name, out GameObject root) where T : EndlessRunnerSegment
	{
		// The caller gets both the new root through out and the segment component T added to it.
		root = Make(name);
		return root.AddComponent<T>();
	}

	/// <summary>A straight piece 20 long, with a gap in its middle if asked, two scenery pieces and a leaving trigger at its end.</summary>
	static GameObject BuildStraightSegment(string name, bool withGap)
	{
		GameObject root;
		EndlessRunnerSegment segment = Segment<EndlessRunnerSegment>(name, out root);
		// The gap version has ground from 0 to 8 and from 12 to 20, leaving a gap 4 long in the
		// middle. The plain version is one piece from 0 to 20.
		if (withGap)
		{
			Ground("GroundBefore", root.transform, 0, 8);
			Ground("GroundAfter", root.transform, 12, 20);
		}
		else
		{
			Ground("Ground", root.transform, 0, 20);
		}
		// The end connection at z 20 matches the segment's length.
		Finish(segment, new Vector3(0, 0, 20));
		// The leaving trigger sits at z 19.5, half a unit before the end connection.
		Box(Make("LeavingTrigger", root.transform, new Vector3(0, 1, 19.5f)), new Vector3(4, 4, 1), true).gameObject.AddComponent<EndlessSegmentLeaveTrigger>();
		return root;
	}

	/// <summary>A square corner turning left (side -1) or right (side 1), with a spline that turns the runner.</summary>
	static GameObject BuildCorner(string name, int side)
	{
		GameObject root;
		// The cast gives both branches of the conditional one type, EndlessRunnerSegment.
		EndlessRunnerSegment segment = side < 0 ? (EndlessRunnerSegment)Segment<EndlessRunnerSegmentLeftCorner>(name, out root) : Segment<EndlessRunnerSegmentRightCorner>(name, out root);
		// The floor is 6 by 6, centred at x equal to side and z 3. For a right turn it covers x -2
		// to 4 and z 0 to 6, with its top at y 0.
		GameObject floor = Make("Ground", root.transform, new Vector3(side, -0.5f, 3));
		Box(floor, new Vector3(6, 1, 6), false, PlatformLayer);
		// The exit at (4 times side, 0, 4) leaves sideways along x instead of along z.
		Finish(segment, new Vector3(side * 4, 0, 4));

		Spline spline = Add<Spline>("Spline", root.transform);
		// Five points run forward from z 0.5 to 2, then curve to x 4 times side at z 4, the same x
		// and z as the end connection.
		foreach (Vector3 p in new[] { new Vector3(0, 1, 0.5f), new Vector3(0, 1, 2), new Vector3(side * 0.6f, 1, 3.4f), new Vector3(side * 2, 1, 4), new Vector3(side * 4, 1, 4) })
		{
			Make("Point", spline.transform, p);
		}
		// The attaching trigger sits on the spline's first point. The detaching trigger, at x 3.5
		// times side, is thin along x so that it lies across the sideways exit, and sets
		// m_removeSpline.
		NewSplineTrigger attach = Box(Make("SplineStart", root.transform, new Vector3(0, 1, 0.5f)), new Vector3(4, 4, 1), true).gameObject.AddComponent<NewSplineTrigger>();
		attach.m_newSpline = spline;
		NewSplineTrigger detach = Box(Make("SplineEnd", root.transform, new Vector3(side * 3.5f, 1, 4)), new Vector3(1, 4, 4), true).gameObject.AddComponent<NewSplineTrigger>();
		detach.m_newSpline = spline;
		detach.m_removeSpline = true;
		// The leaving trigger has the same position and size as SplineEnd.
		Box(Make("LeavingTrigger", root.transform, new Vector3(side * 3.5f, 1, 4)), new Vector3(1, 4, 4), true).gameObject.AddComponent<EndlessSegmentLeaveTrigger>();
		return root;
	}

	static void Finish(EndlessRunnerSegment segment, Vector3 end)
	{
		// The start connection sits at the segment's local origin because Make's default position
		// is zero.
		segment.m_startConnection = Make("StartConnection", segment.transform).transform;
		segment.m_endConnection = Make("EndConnection", segment.transform, end).transform;
		// One scenery piece on each side, at x -6 and 6 and z 10. Each piece's
		// m_baseTargetPosition equals the local position it starts at.
		segment.m_sceneryPieces = new[] { -1, 1 }.Select(side =>
		{
			EndlessScenerySegment piece = Add<EndlessScenerySegment>("Scenery", segment.transform, new Vector3(side * 6, 0, 10));
			piece.gameObject.AddComponent<MeshRenderer>();
			piece.m_baseTargetPosition = new Vector3(side * 6, 0, 10);
			return piece;
		}).ToArray();
	}
	#endregion
}
