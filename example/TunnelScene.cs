// The game's scene, built in code as the scene file would hold it: named objects with their inspector values and
// blank placeholder art (textures, materials and clips that have only names).
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;
using VelnoLia.TunnelRush.SceneSetup;

public static class TunnelScene {
	/// <summary>
	/// Clip names, in the order of the clips array built at the end of Build; SoundManager looks
	/// clips up by these names, so a name passed to a play call must appear here.
	/// </summary>
	static readonly string[] clipNames = { "IntroLoop", "GameLoop", "ButtonPress", "Pause", "Explosion" };

	// Clears the scene, builds it anew and starts it, as a launch of the app does
	public static void Build() {
		EngineLoop.NewScene();

		GameObject normalRig = Go("NormalRig");
		// Both rigs carry a camera tagged MainCamera. The VR rig is created inactive, so at start
		// only the flat camera and menus run, and SetToModeVR switches which rig is active.
		Go("Main Camera", normalRig).AddComponent<Camera>().gameObject.tag = "MainCamera";
		MenuSystem menus = Menus<MenuSystem>("MenuSystem", normalRig);
		GameObject vrRig = Go("VRRig", null, false);
		Go("VR Camera", vrRig).AddComponent<Camera>().gameObject.tag = "MainCamera";
		MenuSystemVR vrMenus = Menus<MenuSystemVR>("MenuSystemVR", vrRig);

		GameManager game = Go("GameManager").AddComponent<GameManager>();
		game.menuSystem = menus;
		game.menuSystemVR = vrMenus;
		game.fbController = Go("FacebookController").AddComponent<FacebookController>();
		game.image = Tex("ShareImage");
		game.SoundOnImg = new Sprite { name = "SoundOn" };
		game.SoundOffImg = new Sprite { name = "SoundOff" };

		SetToModeVR modes = Go("SceneSetup").AddComponent<SetToModeVR>();
		modes.normalRig = normalRig;
		modes.vrRig = vrRig;

		// AutoClickButton fetches the Button on its own object once a gaze lasts its delay, so the
		// Button must sit on this same object.
		GameObject back = Label("VRBackButton", vrRig, "Back").gameObject;
		back.AddComponent<Button>().onClick.AddListener(game.BackFromVR);
		back.AddComponent<AutoClickButton>();

		// The flat menus' own screens
		GameObject main = AddScreen<MenuScreen>(menus, "MainMenu");
		game.VrOnButton = Label("VrOnButton", main, "VR: ON").gameObject;
		game.VrOffButton = Label("VrOffButton", main, "VR: OFF").gameObject;
		// Empty labels stay out of Program's look listing until some script gives them text.
		game.statusThemeMainText = Label("ThemeStatus", main, "");
		game.statusThemeMainText2 = Label("ThemeStatus2", main, "");
		game.SoundGO = Go("SoundButton", main).AddComponent<Image>();

		GameObject restart = AddScreen<MenuScreen>(menus, "RestartMenu");
		game.CreditTextUI = Label("CreditText", restart, "");
		game.UpgradeProWhenGOV = Label("UpgradeProPanel", restart, "Upgrade to Pro").gameObject;
		game.RewardUnityAdsGOV = Go("RewardPanel", restart);
		game.RewardButtons = new[] {
			Go("ContinueButton", game.RewardUnityAdsGOV).AddComponent<Image>().gameObject,
			Label("ContinueText", game.RewardUnityAdsGOV, "Continue with a video").gameObject
		};

		// Each menu system gets its own store screen, but only the flat one is kept in game.Store;
		// the VR store still refreshes its buttons whenever its menus show it.
		game.Store = Store(menus);
		Store(vrMenus);
		// Screen names need only be unique within one menu system, since GetScreen searches that
		// system's screens; both systems have a RestartMenu, a PauseMenu and a StoreMenu.
		GameObject vrRestart = AddScreen<MenuScreen>(vrMenus, "RestartMenu");
		game.CreditTextUIVRLeft = Label("CreditLeft", vrRestart, "");
		game.CreditTextUIVRRight = Label("CreditRight", vrRestart, "");

		// Settings: five tabs with their contents, the theme toggles and the skylight toggles
		SettingMenu settings = AddScreen<SettingMenu>(menus, "SettingMenu").GetComponent<SettingMenu>();
		settings.colorActive = new Color(1, 0.8f, 0);
		// Tabs[i] and TabContents[i] pair by index in this order; contents start inactive, and the
		// buy buttons below go into contents 1 to 4, so Classic has none.
		string[] tabs = { "Classic", "Scifi", "Matrix", "Soccer", "Skylight" };
		settings.Tabs = new GameObject[5];
		settings.TabContents = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			settings.Tabs[i] = Go("Tab" + tabs[i], settings.gameObject);
			settings.Tabs[i].AddComponent<Image>();
			settings.TabContents[i] = Go(tabs[i] + "Tab", settings.gameObject, false);
		}
		settings.ButtonBuyTheme1 = Label("BuyScifiPack", settings.TabContents[1], "Unlock Sci-fi").gameObject;
		settings.ButtonBuyTheme2 = Label("BuyMatrixPack", settings.TabContents[2], "Unlock Matrix").gameObject;
		settings.ButtonBuyTheme3 = Label("BuySoccerPack", settings.TabContents[3], "Unlock Soccer").gameObject;
		settings.ButtonBuySkylight = new[] { Label("BuySkylightPack", settings.TabContents[4], "Unlock Skylight").gameObject };

		ThemeManager themes = Go("ThemeManager").AddComponent<ThemeManager>();
		// The texture counts 3, 3, 2 and 2 set the row lengths of a new player's IndexThemeStatus,
		// which DataManager builds from these arrays.
		themes.DefaultThemes = Textures("Classic", 3);
		themes.Themes1 = Textures("Scifi", 3);
		themes.Themes2 = Textures("Matrix", 2);
		themes.Themes3 = Textures("Soccer", 2);
		// Toggles creates one toggle per texture, named after it (Classic0 to Classic2 here), so
		// toggle i matches texture i.
		themes.toogleDefaults = Toggles(themes.DefaultThemes, settings.TabContents[0]);
		themes.toogleTheme1 = Toggles(themes.Themes1, settings.TabContents[1]);
		themes.toogleTheme2 = Toggles(themes.Themes2, settings.TabContents[2]);
		themes.toogleTheme3 = Toggles(themes.Themes3, settings.TabContents[3]);

		SkylightManager skylights = Go("SkylightManager").AddComponent<SkylightManager>();
		skylights.SkyLights = new Material[3];
		skylights.tooglesSkylight = new Toggle[3];
		// Sky material i, toggle i and the click's index i line up; the toggle's change event
		// calls ChooseThisIndex on the component that holds its own index.
		for (int i = 0; i < 3; i++) {
			skylights.SkyLights[i] = new Material { name = "Sky" + i };
			skylights.tooglesSkylight[i] = Go("Sky" + i, settings.TabContents[4]).AddComponent<Toggle>();
			SkylightButtonClick click = skylights.tooglesSkylight[i].gameObject.AddComponent<SkylightButtonClick>();
			click.index = i;
			skylights.tooglesSkylight[i].onValueChanged.AddListener(click.ChooseThisIndex);
		}

		// The player sits under a root at the tunnel's axis; steering turns the root
		Go("Player", Go("PlayerRoot")).AddComponent<PlayerControl>().transform.localPosition = new Vector3(0, -3, 0);

		// The tunnel: three sections built from block prefabs, kept under an inactive holder
		GameObject prefabs = Go("Prefabs", null, false);
		// One material serves every block's tunnel renderer through sharedMaterial; a renderer
		// that reads material gets its own copy and leaves the others on this one.
		Material grid = new Material { name = "Tunnel", mainTexture = Tex("Grid") };
		Material metal = new Material { name = "Obstacle", mainTexture = Tex("Metal") };
		LevelBlock start = Block(prefabs, "StartBlock", grid);
		LevelBlock end = Block(prefabs, "EndBlock", grid);
		LevelBlock cube = Block(prefabs, "CubeBlock", grid);
		// The cube sits at the player's height of -3, 12 into its block, filling z 11 to 13; the
		// pillar below spans y -4 to 4, the tunnel's full height.
		Obstacle(cube.gameObject, "Cube", metal, new Vector3(0, -3, 12), new Vector3(2, 2, 2));
		GameObject pickup = Go("Pickup", cube.gameObject);
		pickup.layer = LayerMask.NameToLayer("Interactable");
		pickup.transform.localPosition = new Vector3(0, 3, 6);
		pickup.AddComponent<Collider>();
		pickup.AddComponent<Interactable>();
		LevelBlock pillar = Block(prefabs, "PillarBlock", grid);
		Obstacle(pillar.gameObject, "Pillar", metal, new Vector3(0, 0, 12), new Vector3(1.5f, 8, 1.5f));

		LevelManager level = Go("LevelManager").AddComponent<LevelManager>();
		// All three sections get sectionLength 6 and draw from the same two blocks; only the first
		// section also has a start and an end block.
		level.sections = new LevelSection[3];
		for (int i = 0; i < 3; i++) {
			level.sections[i] = Go("Section" + (i + 1), level.gameObject).AddComponent<LevelSection>();
			level.sections[i].sectionLength = 6;
			level.sections[i].blocks = new[] { cube, pillar };
		}
		level.sections[0].firstBlock = start;
		level.sections[0].lastBlock = end;
		// themes.levels is this same array object, so the theme manager reaches these very
		// sections.
		themes.levels = level.sections;

		SoundManager sound = Go("SoundManager").AddComponent<SoundManager>();
		sound.musicSource = Go("Music", sound.gameObject).AddComponent<AudioSource>();
		sound.sfxSource = Go("Sfx", sound.gameObject).AddComponent<AudioSource>();
		sound.clips = System.Array.ConvertAll(clipNames, clip => new AudioClip { name = clip });

		// The project's script execution order: GameManager first
		EngineLoop.Load(typeof(GameManager));
	}

	static GameObject Go(string name, GameObject parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform);
		go.SetActive(active);
		return go;
	}

	static Text Label(string name, GameObject parent, string text) {
		Text label = Go(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Texture2D Tex(string name) {
		return new Texture2D(1, 1) { name = name };
	}

	static Texture2D[] Textures(string theme, int count) {
		Texture2D[] textures = new Texture2D[count];
		for (int i = 0; i < count; i++)
			textures[i] = Tex(theme + i);
		return textures;
	}

	static Toggle[] Toggles(Texture2D[] textures, GameObject tab) {
		return System.Array.ConvertAll(textures, texture => Go(texture.name, tab).AddComponent<Toggle>());
	}

	// A menu system with the screens both displays have: pause and store, the fader, the flash, messages and the HUD
	static T Menus<T>(string name, GameObject rig) where T : MenuSystem, new() {
		// Screens start empty and grow as AddScreen appends, so PauseMenu is screen 0 of each
		// system. The fader starts opaque black and covers the view until faded out; flash,
		// message and HUD start hidden.
		T menus = Go(name, rig).AddComponent<T>();
		menus.screens = new MenuScreen[0];
		Label("PauseTitle", AddScreen<MenuScreen>(menus, "PauseMenu"), "PAUSED");
		menus.fader = Go("Fader", menus.gameObject).AddComponent<Image>();
		menus.fader.color = new Color(0, 0, 0, 1);
		menus.flash = Go("Flash", menus.gameObject, false).AddComponent<Image>();
		menus.message = Label("Message", menus.gameObject, "");
		menus.message.gameObject.SetActive(false);
		menus.HUD = Go("HUD", menus.gameObject, false).AddComponent<HUD>();
		menus.HUD.distanceText = Label("Distance", menus.HUD.gameObject, "");
		menus.HUD.newRecord = Label("NewRecord", menus.HUD.gameObject, "NEW RECORD").gameObject;
		return menus;
	}

	static GameObject AddScreen<T>(MenuSystem menus, string name) where T : MenuScreen, new() {
		T screen = Go(name, menus.gameObject, false).AddComponent<T>();
		// Builds a new array each time, keeping screens in the order they were added.
		menus.screens = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(menus.screens, screen));
		return screen.gameObject;
	}

	static StoreMenu2 Store(MenuSystem menus) {
		StoreMenu2 store = AddScreen<StoreMenu2>(menus, "StoreMenu").GetComponent<StoreMenu2>();
		store.ButtonBuyPro = Label("BuyPro", store.gameObject, "Pro: everything, no ads").gameObject;
		store.ButtonBuyNoAds = Label("BuyNoAds", store.gameObject, "No Ads").gameObject;
		store.ButtonBuySkylight = Label("BuySkylight", store.gameObject, "Skylight").gameObject;
		store.ButtonBuyTheme1 = Label("BuyScifi", store.gameObject, "Sci-fi pack").gameObject;
		store.ButtonBuyTheme2 = Label("BuyMatrix", store.gameObject, "Matrix pack").gameObject;
		return store;
	}

	// A block of tunnel 20 long, from its origin forward, with the tunnel material whose texture themes replace
	static LevelBlock Block(GameObject prefabs, string name, Material grid) {
		GameObject block = Go(name, prefabs);
		// The box is centred at z 10 with length 20, so the tunnel runs z 0 to 20 from the block's
		// origin and reaches 4 out on x and y. Obstacles stay inside it (the cube ends at z 13),
		// so CalcBounds gives every block a length of 20, which LevelManager adds to the tunnel's
		// end for each block laid.
		Mesh(Go("Tunnel", block), grid, new Vector3(0, 0, 10), new Vector3(8, 8, 20));
		return block.AddComponent<LevelBlock>();
	}

	static void Obstacle(GameObject block, string name, Material material, Vector3 position, Vector3 size) {
		GameObject obstacle = Go(name, block);
		obstacle.transform.localPosition = position;
		Mesh(obstacle, material, Vector3.zero, size);
		obstacle.AddComponent<Collider>().size = size;
	}

	static void Mesh(GameObject go, Material material, Vector3 center, Vector3 size) {
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = go.name, bounds = new Bounds(center, size) };
		go.AddComponent<Renderer>().sharedMaterial = material;
	}
}
