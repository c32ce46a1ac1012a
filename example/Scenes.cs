/*
 * Builds every game scene in code from GameObjects and components. Register maps a build index and
 * a name to a builder for each scene. Each builder stores its key objects in the static fields,
 * which every new build overwrites. The helpers Obj, Ui, Box and Look create objects with their
 * parent, collider, tag, layer and materials. The prefab builders make shots, ships, the boss and
 * towers through Host.Prefab, and Level hands these to the pool, the tower control and the waves.
 * ScreenPoint needs levelCamera, so it works only after a level scene was built. AnimationEvents
 * turns Animator triggers into SendMessage calls.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes the game loads, built in code as the scene files would hold them (blank art and sound).
/// The statics point at the objects of the scene built last.
/// </summary>
public static class Scenes
{
	public static GameStart gameStart;
	public static MainMenu mainMenu;
	public static Settings settings;
	public static Button levelsButton;
	public static LevelMenu levelMenu;
	public static LoadingScene loadingScene;
	/// <summary>
	/// Set by Level; ScreenPoint projects through it.
	/// </summary>
	public static Camera levelCamera;
	public static MovementBase movementBase;
	public static TowerBase towerBase;
	public static BuildingMenue buildingMenue;
	public static EndPanel endPanel;
	public static WaveController waveController;
	public static HealthManager coreLife;
	/// <summary>
	/// Two wall lives: index 0 is the wall at x = -2.5, index 1 the wall at x = 2.5.
	/// </summary>
	public static HealthManager[] walls;

	public static void Register()
	{
		Host.AddScene(0, "Start", StartUp);
		Host.AddScene(1, "Menu", Menu);
		Host.AddScene(2, "LevelSelect", LevelSelect);
		Host.AddScene(3, "Endless", () => Level(0));
		Host.AddScene(5, "Loading", Loading);
		// Ids run 11–16, then the step of 5 after a 6 gives 21–26, and so on up to 66; the next
		// step reaches 71 and ends the loop, so 36 level scenes are registered, all with build
		// index -1.
		for (int id = 11; id <= 66; id += id % 10 == 6 ? 5 : 1)
		{
			// A for loop's variable is shared by every iteration, so each lambda captures this
			// copy; capturing id would give every level the value 71 left after the loop.
			int levelId = id;
			Host.AddScene(-1, "Level" + id, () => Level(levelId));
		}
	}

	static GameObject Obj(string name, Transform parent, params Type[] types)
	{
		var g = new GameObject(name, types);
		// Assigning parent keeps the world position; the next two lines put the child at the
		// parent's origin, facing the parent's way.
		g.transform.parent = parent;
		g.transform.localPosition = Vector3.zero;
		g.transform.localRotation = Quaternion.identity;
		return g;
	}

	/// <summary>
	/// RectTransform is placed first in the component list, ahead of the UI components.
	/// </summary>
	static GameObject Ui(string name, Transform parent, params Type[] types) => Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray());

	static GameObject Off(GameObject g)
	{
		// Returns the same object, so a call can be wrapped around a creation and chained.
		g.SetActive(false);
		return g;
	}

	static Text Label(Transform parent, string name, string text = "")
	{
		var t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	static Button Btn(Transform parent, string name, UnityAction action = null)
	{
		var b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		// A button built without an action gets no listener here.
		if (action != null) b.onClick.AddListener(action);
		return b;
	}

	static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite(n)).ToArray();

	static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip(n, 1)).ToArray();

	static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, string tag = "Untagged", int layer = 0, bool trigger = false, params Type[] types)
	{
		// BoxCollider comes first, ahead of the listed components, and its size and trigger flag
		// are set after creation.
		var g = Obj(name, parent, types.Prepend(typeof(BoxCollider)).ToArray());
		g.transform.localPosition = position;
		g.tag = tag;
		g.layer = layer;
		var c = g.GetComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		return g;
	}

	static T Look<T>(GameObject g, params string[] materials) where T : Renderer
	{
		var r = g.AddComponent<T>();
		// One new material for each name, in order, so materials[0] is the first name given.
		r.materials = materials.Select(m => new Material(m)).ToArray();
		return r;
	}

	/// <summary>The screen point of a world point for the level camera, the inverse of Camera.ScreenPointToRay.</summary>
	public static Vector3 ScreenPoint(Vector3 world)
	{
		Transform c = levelCamera.transform;
		// d is the world offset expressed in camera axes: x right, y up, z along the view.
		Vector3 d = Quaternion.Inverse(c.rotation) * (world - c.position);
		float tan = (float)Math.Tan(levelCamera.fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
		// Dividing by d.z projects onto the plane at distance one, where the visible half-height
		// is tan and the half-width is tan × aspect. Adding 1 and scaling by half the screen maps
		// -1..1 to 0..width and 0..height. For the level camera at (0, 16, -12) pitched 53°, the
		// world origin gives d ≈ (0, -0.05, 20), just below the screen centre. d.z must be
		// positive.
		return new Vector3((d.x / d.z / (tan * aspect) + 1) * Screen.width / 2, (d.y / d.z / tan + 1) * Screen.height / 2, 0);
	}

	static void StartUp()
	{
		var g = Obj("GameStart", null, typeof(AndroidDialog), typeof(GameStart));
		GameStart start = gameStart = g.GetComponent<GameStart>();
		// Sets minTimeToShow to 1 on GameStart.
		start.minTimeToShow = 1;
		// The sign-in warning starts hidden; its Retry button calls AuthUser again.
		start.warning = Off(Ui("Warning", g.transform));
		Label(start.warning.transform, "Text", "Sign-in failed");
		Btn(start.warning.transform, "Retry", start.AuthUser);
	}

	static void MenuMusic()
	{
		var g = Obj("MainCameraMenu", null, typeof(AudioSource), typeof(MenuMusic));
		// Both Menu and LevelSelect build this object with the MainCameraMenu tag.
		g.tag = "MainCameraMenu";
		g.GetComponent<AudioSource>().clip = new AudioClip("MenuTheme", 120);
	}

	static void Menu()
	{
		MenuMusic();
		Transform canvas = Ui("Canvas", null).transform;
		var paralax = Ui("Background", canvas, typeof(Image), typeof(ParalaxGyro)).GetComponent<ParalaxGyro>();
		paralax.rect = true;
		paralax.intense = 10;
		paralax.moveSpeed = 5;
		Ui("Version", canvas, typeof(Text), typeof(VersionMark));

		var s = Ui("Settings", canvas, typeof(Animator), typeof(AudioSource), typeof(Settings), typeof(AnimationEvents));
		// Pairs of trigger and message: the Settings trigger sends ActivateSettings and the Menu
		// trigger sends deactivate; there is no "" pair, so nothing is sent at start.
		s.GetComponent<AnimationEvents>().events = new[] { "Settings", "ActivateSettings", "Menu", "deactivate" };
		Settings se = settings = s.GetComponent<Settings>();
		// Local helper: a hidden button under the settings object that runs the given action.
		GameObject Toggle(string name, UnityAction action) => Off(Btn(s.transform, name, action).gameObject);
		se.panel = Ui("Panel", s.transform);
		// The rumble and quality buttons pass the opposite of their own name, while the effect and
		// music buttons pass their own state.
		se.rumbleTrue = Toggle("RumbleOn", () => se.ChangeRumble(false));
		se.rumbleFalse = Toggle("RumbleOff", () => se.ChangeRumble(true));
		se.effectTrue = Toggle("EffectsOn", () => se.ChangeEffect(true));
		se.effectFalse = Toggle("EffectsOff", () => se.ChangeEffect(false));
		se.musicTrue = Toggle("MusicOn", () => se.ChangeMusic(true));
		se.musicFalse = Toggle("MusicOff", () => se.ChangeMusic(false));
		se.qualityHi = Toggle("QualityHigh", () => se.ChangeQuality(false));
		se.qualityLow = Toggle("QualityLow", () => se.ChangeQuality(true));
		se.backButton = Toggle("Back", se.Back);

		var m = Ui("MainMenu", canvas, typeof(AudioSource), typeof(MainMenu), typeof(Share));
		Transform t = m.transform;
		MainMenu mm = mainMenu = m.GetComponent<MainMenu>();
		mm.highscoreText = Label(t, "Highscore");
		mm.loggedOutGoogle = Off(Btn(t, "SignIn", mm.AuthUser).gameObject);
		mm.loggedOutIos = Off(Ui("SignInIos", t));
		mm.gameCenter = Off(Ui("GameCenter", t));
		mm.playServices = Off(Ui("PlayServices", t));
		// Built as child 0 of playServices; Program reads the player name from it.
		Label(mm.playServices.transform, "PlayerName");
		Btn(mm.playServices.transform, "Leaderboard", mm.ShowLeaderboard);
		Btn(mm.playServices.transform, "Achievements", mm.ShowAchievements);
		Btn(mm.playServices.transform, "CloudSaves", mm.ShowSelectUI);
		mm.cloudSavePanel = Off(Ui("CloudSavePanel", t));
		// Load gets no listener; Cancel calls loadingFilesComplete.
		Btn(mm.cloudSavePanel.transform, "Load");
		Btn(mm.cloudSavePanel.transform, "Cancel", mm.loadingFilesComplete);
		var tutorial = Off(Ui("Tutorial", t, typeof(Image), typeof(Tutorial), typeof(Button)));
		tutorial.GetComponent<Tutorial>().images = Sprites("Tutorial1", "Tutorial2");
		// Each click on the tutorial image calls Next.
		tutorial.GetComponent<Button>().onClick.AddListener(tutorial.GetComponent<Tutorial>().Next);
		mm.tutorial = tutorial;
		// Build index 3 is Endless and 2 is LevelSelect, as set in Register.
		Btn(t, "Endless", () => mm.loadLevel(3));
		levelsButton = Btn(t, "Levels", () => mm.loadLevel(2));
		Btn(t, "Settings", se.StartAnimation);
		Share share = m.GetComponent<Share>();
		Btn(t, "ShareGame", share.ShareGameText);
		Btn(t, "Website", share.OpenWebsite);
		Btn(t, "Facebook", share.OpenFacebook);
		Btn(t, "Twitter", share.OpenTwitter);
	}

	static void LevelSelect()
	{
		MenuMusic();
		Transform canvas = Ui("Canvas", null).transform;
		LevelMenu menu = levelMenu = Ui("LevelMenu", canvas, typeof(AudioSource), typeof(LevelMenu), typeof(LoadScene)).GetComponent<LevelMenu>();
		// Back goes to build index 1, the menu, through the LoadScene component.
		Btn(menu.transform, "Back", () => menu.GetComponent<LoadScene>().loadingScene(1));
		// The stages sit under Content, which is a child of the LevelScroller object.
		Transform content = Ui("Content", Ui("LevelScroller", canvas, typeof(LevelScroller)).transform).transform;
		menu.levels = new StageMenu[6];
		for (int s = 0; s < 6; s++)
		{
			var stage = Ui("Stage" + (s + 1), content, typeof(StageMenu));
			// Each stage is tagged ContentElement and placed 800 units further along x, so stage 3
			// sits at 1600.
			stage.tag = "ContentElement";
			((RectTransform)stage.transform).anchoredPosition = new Vector2(800 * s, 0);
			StageMenu sm = menu.levels[s] = stage.GetComponent<StageMenu>();
			sm.medals = Sprites("Bronze", "Silver", "Gold");
			sm.stagesButtons = new GameObject[6];
			for (int l = 0; l < 6; l++)
			{
				// s = 0, l = 0 gives 11; s = 5, l = 5 gives 66, the same ids Register creates.
				int id = (s + 1) * 10 + l + 1;
				var b = sm.stagesButtons[l] = Ui("Level" + id, stage.transform);
				// Lock is child 0; the hidden Open button with its hidden Medal is child 1, the
				// child Program checks and presses.
				Ui("Lock", b.transform, typeof(Image));
				// id is declared inside the loop body, so each Open button keeps its own level id.
				Off(Ui("Medal", Off(Btn(b.transform, "Open", () => sm.loadLevel(id)).gameObject).transform, typeof(Image)));
			}
		}
	}

	static void Loading()
	{
		var g = Ui("LoadingScene", null, typeof(LoadingScene));
		LoadingScene ls = loadingScene = g.GetComponent<LoadingScene>();
		ls.loadingSpeed = 5;
		// Seven texts, all hidden: Text0 reads "Endless", and Text1 to Text6 read "Stage 1" to
		// "Stage 6".
		ls.texts = Enumerable.Range(0, 7).Select(i => Off(Label(g.transform, "Text" + i, i == 0 ? "Endless" : "Stage " + i).gameObject)).ToArray();
		ls.startButton = Off(Btn(g.transform, "Start", ls.StartLevel).gameObject);
		ls.tapToStart = Off(Label(g.transform, "TapToStart", "Tap to start").gameObject);
		ls.loading = (RectTransform)Ui("Spinner", g.transform, typeof(Image)).transform;
	}

	static void Lights(GameObject g, int count)
	{
		var b = g.AddComponent<BaseLight>();
		// count lights are created as children Light0, Light1 and so on, all disabled until the
		// game turns them on.
		b.lights = Enumerable.Range(0, count).Select(i => Obj("Light" + i, g.transform, typeof(Light)).GetComponent<Light>()).ToArray();
		foreach (Light l in b.lights) l.enabled = false;
		// One Glow renderer is added on each light's own object, so glows[i] belongs to lights[i].
		b.glows = b.lights.Select(l => (Renderer)Look<MeshRenderer>(l.gameObject, "Glow")).ToArray();
		b.flickerTimes = 3;
		b.flickerTime = 0.1f;
	}

	/// <summary>Inactive broken pieces: ship fragments (Fragment: pieces, then dust) or wall fragments (WallFragments: dust, then pieces).</summary>
	static GameObject Broken(string name, Transform parent, bool wall)
	{
		// Starts inactive with an AudioSource; the child order built below depends on wall.
		var g = Off(Obj(name, parent, typeof(AudioSource)));
		if (wall) Obj("Dust", g.transform, typeof(ParticleSystem));
		Look<MeshRenderer>(Obj("Pieces", g.transform), wall ? new[] { "MainColorWall", "DarkBaseColorWall" } : new[] { "maincolourship", "basecolourship" });
		if (!wall) Obj("Dust", g.transform, typeof(ParticleSystem));
		// The two break materials are handed to whichever fragment component is added below.
		Material plain = new Material("breakBase"), colour = new Material("breakColor");
		if (wall)
		{
			var f = g.AddComponent<WallFragments>();
			f.breakMat = plain; f.breakMatColor = colour; f.fadeSpeed = 1; f.startFadeTime = 1;
		}
		else
		{
			var f = g.AddComponent<Fragment>();
			f.breakMat = plain; f.breakMatColor = colour; f.fadeSpeed = 1; f.startFadeTime = 1;
		}
		return g;
	}

	/// <summary>A shot prefab: a small trigger with a projectile (child 0, a beam's line) and an inactive explosion (child 1).</summary>
	static GameObject Projectile(string name, Type type, Type look)
	{
		// The root is a 0.3-unit trigger tagged Untagged, which is how Program finds flying
		// rockets.
		var g = Box(name, null, Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f), "Untagged", 0, true, type);
		GameObject projectile = Obj("Projectile", g.transform, look), explosion = Off(Obj("Explosion", g.transform, typeof(ParticleSystem)));
		// Sets the explosion's particle duration to 0.3.
		explosion.GetComponent<ParticleSystem>().duration = 0.3f;
		// A component that is a Shot gets the two children; otherwise the TowerShot on the object
		// gets them.
		if (g.GetComponent<Shot>() is Shot s) { s.projectile = projectile; s.explosion = explosion; }
		else { var t = g.GetComponent<TowerShot>(); t.projectile = projectile; t.explosion = explosion; }
		return Host.Prefab(g);
	}

	/// <summary>The Ship's gun, shot and values, the same for every ship and the boss.</summary>
	static Ship ShipParts(GameObject g, GameObject shot)
	{
		var s = g.GetComponent<Ship>();
		s.shotStartPos = Obj("Gun", g.transform).transform;
		// The gun sits one unit ahead of the ship along its local z.
		s.shotStartPos.localPosition = new Vector3(0, 0, 1);
		s.shipShot = shot;
		// Every ship and the boss share these numbers, so ship types differ only in body life and
		// shot.
		s.scoreMoney = 25; s.score = 100; s.speed = 2; s.direction = 1; s.sightRange = 2;
		s.rotationSpeed = 2; s.reloadTime = 1; s.breakSpeed = 5;
		return s;
	}

	static GameObject ShipPrefab(string name, GameObject shot, float life)
	{
		var g = Box(name, null, Vector3.zero, Vector3.one, "Ship", 0, true, typeof(Ship));
		// The Aim box is on layer 13 and Body is tagged ShipBody, so the hull, the aim layer and
		// the damage box are separate colliders.
		Box("Aim", g.transform, Vector3.zero, Vector3.one, "Untagged", 13);
		Box("Body", g.transform, Vector3.zero, new Vector3(2, 2, 2), "ShipBody", 0, false, typeof(HealthManager)).GetComponent<HealthManager>().life = life;
		Look<MeshRenderer>(Obj("Mesh", g.transform), "maincolourship", "basecolourship");
		// Three ship-style fragment sets (pieces first, then dust) hang under the ship, all
		// inactive.
		for (int i = 0; i < 3; i++) Broken("Fragment" + i, g.transform, false);
		// beam is true only when the shot prefab carries a ShipBeam; in Level that is the heavy
		// ship.
		ShipParts(g, shot).beam = shot.GetComponent<ShipBeam>() != null;
		return Host.Prefab(g);
	}

	/// <summary>A boss ship: a hull with two wings of colours 0 and 1 (Wing: aim, body, look), each a target until it dies.</summary>
	static GameObject BossPrefab(GameObject shot)
	{
		// The root stays Untagged; only the wings carry the BossShip tag.
		var g = Box("BossShip", null, Vector3.zero, new Vector3(4, 1, 1), "Untagged", 0, true, typeof(Ship));
		Look<MeshRenderer>(Obj("Hull", g.transform), "basecolourship");
		for (int c = 0; c < 2; c++)
		{
			// Wing 0 sits at x = -1.5 and wing 1 at x = 1.5.
			var w = Box("Wing" + c, g.transform, new Vector3(c == 0 ? -1.5f : 1.5f, 0, 0), Vector3.one, "BossShip", 0, false, typeof(Wing));
			w.GetComponent<Wing>().color = c;
			Box("Aim", w.transform, Vector3.zero, Vector3.one, "Untagged", 13);
			// Each wing's Body has 60 life and is tagged BossShipBody.
			Box("Body", w.transform, Vector3.zero, Vector3.one, "BossShipBody", 0, false, typeof(HealthManager)).GetComponent<HealthManager>().life = 60;
			Look<MeshRenderer>(Obj("Mesh", w.transform), "maincolourship", "basecolourship");
		}
		ShipParts(g, shot);
		return Host.Prefab(g);
	}

	/// <summary>A tower prefab: root, turret, Tower (range trigger, range mark child 0, barrel).</summary>
	static GameObject TowerPrefab(string name, GameObject shot, int cost, float reloadTime)
	{
		var root = Obj(name, null);
		// The Tower object sits at Root/Turret/Tower; its 20 × 4 × 20 trigger box is the range.
		var g = Box("Tower", Obj("Turret", root.transform).transform, Vector3.zero, new Vector3(20, 4, 20), "Untagged", 0, true, typeof(Animator), typeof(AudioSource), typeof(AnimationEvents));
		// The starting clip sends IsBuild; the Sell trigger sends DestroyTower.
		g.GetComponent<AnimationEvents>().events = new[] { "", "IsBuild", "Sell", "DestroyTower" };
		Look<MeshRenderer>(g, "MainColorTower", "BaseColorTower");
		// Range is child 0 and Barrel child 1.
		Obj("Range", g.transform, typeof(SpriteRenderer));
		var t = g.AddComponent<Tower>();
		t.startPositions = new[] { Obj("Barrel", g.transform).transform };
		t.startPositions[0].localPosition = new Vector3(0, 0, 0.8f);
		t.towerShot = shot;
		t.shotSound = new AudioClip("TowerShot", 0.3f);
		t.towerCosts = cost;
		// One entry per upgrade stage 0–3, with stage 0 at 0; for example, stage 2 costs 100 and
		// adds 10 shot damage.
		t.upgradeCosts = new[] { 0, 50, 100, 150 };
		t.upgradeShotDamageIncrease = new[] { 0, 5, 10, 15 };
		t.rotationSpeed = 10;
		t.reloadTime = reloadTime;
		return Host.Prefab(root);
	}

	static Wave Wave(params (GameObject ship, int color)[] ships)
	{
		var w = new Wave();
		// Each tuple becomes one WaveShip, in the order given.
		foreach (var (ship, color) in ships) w.ships.Add(new WaveShip { ship = ship, color = color });
		return w;
	}

	/// <summary>A level track: 4 seconds at 8000 samples a second of two tones, 93.75 Hz and 2976.5625 Hz, the spectrum's bins 4 and 127 (of 1024, 23.4375 Hz each) that Spectrum reads for its two core lights.</summary>
	static AudioClip Tones(string name, float low, float high) =>
		new AudioClip(name, Enumerable.Range(0, 4 * 8000).Select(n => (float)(low * Math.Sin(2 * Math.PI * 93.75 * n / 8000) + high * Math.Sin(2 * Math.PI * 2976.5625 * n / 8000))).ToArray(), 8000);

	/// <summary>A level: ships come along the x axis from both sides to the walls of the base and its core.</summary>
	static void Level(int levelId)
	{
		// Level id 0 is the endless scene, as Register builds it.
		bool endless = levelId == 0;
		var cam = Obj("Main Camera", null, typeof(Camera), typeof(Touch), typeof(CameraShake), typeof(Resolution));
		cam.tag = "MainCamera";
		// The camera sits at (0, 16, -12) pitched 53° down, so the world origin lies about 20
		// units ahead, close to the screen centre.
		cam.transform.position = new Vector3(0, 16, -12);
		cam.transform.rotation = Quaternion.Euler(53, 0, 0);
		levelCamera = cam.GetComponent<Camera>();
		cam.GetComponent<CameraShake>().duration = 0.2f;
		cam.GetComponent<CameraShake>().magnitude = 0.1f;

		var music = Obj("Music", null, typeof(AudioSource), typeof(Music), typeof(Playlist), typeof(Spectrum));
		// Two tone tracks, quiet (0.1, 0.15) and louder (0.2, 0.25), in the low and high tones.
		music.GetComponent<Playlist>().tracks = new[] { Tones("Track1", 0.1f, 0.15f), Tones("Track2", 0.2f, 0.25f) };

		var bas = Obj("Base", null, typeof(AudioSource), typeof(MovementBase));
		bas.tag = "Base";
		MovementBase mb = movementBase = bas.GetComponent<MovementBase>();
		// Sets turrets to 2, matching the two tower bases built below, and speed to 1.5.
		mb.turrets = 2;
		mb.speed = 1.5f;
		mb.flames = new[] { Obj("Flame", bas.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };

		walls = new HealthManager[2];
		for (int i = 0; i < 2; i++)
		{
			// Wall 0 at x = -2.5 and wall 1 at x = 2.5, on layer 15 with solid colliders tagged
			// Wall.
			var w = Box("Wall" + i, bas.transform, new Vector3(i == 0 ? -2.5f : 2.5f, 0, 0), new Vector3(1, 2, 3), "Wall", 15, false, typeof(HealthManager), typeof(AudioSource), typeof(Wall));
			Lights(w, 2);
			walls[i] = w.GetComponent<HealthManager>();
			walls[i].life = 100;
			w.GetComponent<AudioSource>().clip = new AudioClip("Repair", 1);
			var wall = w.GetComponent<Wall>();
			// Four smokes start hidden, and two wall-style fragment sets are added.
			wall.smokes = Enumerable.Range(0, 4).Select(k => Off(Obj("Smoke" + k, w.transform, typeof(ParticleSystem)))).ToArray();
			wall.fragments = Enumerable.Range(0, 2).Select(k => Broken("Fragments" + k, w.transform, true)).ToArray();
		}

		// The four shot prefabs are built before the ships and towers that take them.
		GameObject towerShot = Projectile("TowerShot", typeof(TowerShot), typeof(MeshRenderer)), rocketShot = Projectile("Rocket", typeof(Rocket), typeof(MeshRenderer));
		GameObject shipShot = Projectile("Shot", typeof(Shot), typeof(MeshRenderer)), beamShot = Projectile("ShipBeam", typeof(ShipBeam), typeof(LineRenderer));
		var ts = towerShot.GetComponent<TowerShot>();
		// Plain tower shot: speed 30, 10 damage, one-second life.
		ts.speed = 30; ts.startDamage = 10; ts.lifeTime = 1;
		var rocket = rocketShot.GetComponent<Rocket>();
		// The rocket hits harder and lives longer than the tower shot and steers at rotationSpeed
		// 8 after startRunsTime.
		rocket.speed = 10; rocket.startDamage = 30; rocket.lifeTime = 3; rocket.rotationSpeed = 8; rocket.startRunsTime = 0.2f;
		rocket.misileAnim = Off(Obj("Flame", rocketShot.transform, typeof(ParticleSystem)));
		var ss = shipShot.GetComponent<Shot>();
		ss.speed = 8; ss.damage = 5; ss.lifeTime = 3;
		var beam = beamShot.GetComponent<ShipBeam>();
		beam.speed = 8; beam.damage = 2; beam.dmgReloadTime = 0.5f;
		// Body lives 30, 50 and 70; only the heavy ship fires the beam.
		GameObject ship = ShipPrefab("LightShip", shipShot, 30), medium = ShipPrefab("MediumShip", shipShot, 50), heavy = ShipPrefab("HeavyShip", beamShot, 70);
		GameObject boss = BossPrefab(shipShot);

		var tc = Obj("TowerControll", bas.transform, typeof(TowerControll));
		tc.tag = "TowerControll";
		// Tower1 fires plain shots (cost 100, reload 0.5) and Tower2 fires rockets (cost 150,
		// reload 1.5).
		tc.GetComponent<TowerControll>().towers = new[] { TowerPrefab("Tower1", towerShot, 100, 0.5f), TowerPrefab("Tower2", rocketShot, 150, 1.5f) };
		for (int i = 0; i < 2; i++)
		{
			// The bases sit at z = -3 and z = 3 under TowerControll, on layer 8, tagged TowerBase.
			var b = Box("TowerBase" + i, tc.transform, new Vector3(0, 0, i == 0 ? -3 : 3), new Vector3(1.5f, 1, 1.5f), "TowerBase", 8, false, typeof(AudioSource));
			Lights(b, 1);
			Obj("Arrow", b.transform, typeof(SpriteRenderer));
			Off(Obj("ClickMark", b.transform, typeof(SpriteRenderer)));
			var u = Off(Obj("UpgradeUI", b.transform, typeof(UpgradeUI)));
			// Three upgrade slots, each with a hidden Mark.
			for (int k = 0; k < 3; k++) Off(Obj("Mark", Obj("Slot" + k, u.transform, typeof(SpriteRenderer)).transform, typeof(SpriteRenderer), typeof(Animator)));
			var tb = b.AddComponent<TowerBase>();
			tb.upgradeUi = u;
			// Base 0 takes wall 0 as its left and wall 1 as its right; base 1 takes them the other
			// way round.
			tb.wallLeft = walls[i].gameObject;
			tb.wallRight = walls[1 - i].gameObject;
			tb.upgradeSounds = Clips("Upgrade1", "Upgrade2", "Upgrade3");
			tb.buildDestroySounds = Clips("Build", "Sell");
			// Only base 0 is kept in the static; Program reaches base 1 through the shared parent.
			if (i == 0) towerBase = tb;
		}

		var coreObject = Box("Core", null, Vector3.zero, new Vector3(1.5f, 2, 1.5f), "Core", 0, false, typeof(core));
		// The core's broken pieces are a wall-style Broken made into a prefab.
		coreObject.GetComponent<core>().fragments = Host.Prefab(Broken("CoreFragments", null, true));
		// The life is kept on the CoreDmg child; Program and the health bar read coreLife.
		coreLife = Box("CoreDmg", coreObject.transform, Vector3.zero, new Vector3(1.5f, 2, 1.5f), "CoreDmg", 0, false, typeof(HealthManager)).GetComponent<HealthManager>();
		coreLife.life = 100;
		// The two core lights are tagged MusicLight and MusicLight2.
		Obj("CoreLight", coreObject.transform, typeof(Light)).tag = "MusicLight";
		Obj("CoreLight2", coreObject.transform, typeof(Light)).tag = "MusicLight2";

		var pool = Obj("ObjectPool", null, typeof(ObjectPool)).GetComponent<ObjectPool>();
		// Eight prefabs, with a buffer of 2 each.
		pool.objectPrefabs = new[] { ship, medium, heavy, boss, shipShot, beamShot, towerShot, rocketShot };
		pool.bufferAmount = 2;

		var spawns = Obj("SpawnPoints", null, typeof(DifficultController));
		spawns.GetComponent<DifficultController>().colors = new[] { true, true };
		var points = new SpawnPoint[2];
		for (int i = 0; i < 2; i++)
		{
			var p = Obj("SpawnPoint" + i, spawns.transform, typeof(SpawnPoint));
			// Spawn point 0 at x = 20 turns 270° and faces -x; point 1 at x = -20 turns 90° and
			// faces +x, so both face the base.
			p.transform.position = new Vector3(i == 0 ? 20 : -20, 0, 0);
			p.transform.rotation = Quaternion.Euler(0, i == 0 ? 270 : 90, 0);
			points[i] = p.GetComponent<SpawnPoint>();
			var warning = Obj("Warning", p.transform, typeof(SpriteRenderer), typeof(Warning)).GetComponent<Warning>();
			warning.GetComponent<SpriteRenderer>().enabled = false;
			// Six warning sprites; the renderer starts disabled.
			warning.warningSprites = Sprites("Orange", "Blue", "Yellow", "Pink", "Green", "Red");
			warning.durationFlick = 0.2f;
			warning.flickerTimes = 3;
		}

		var planet = Obj("Planet", null, typeof(PlanetColors));
		planet.transform.position = new Vector3(12, -10, 25);
		Look<MeshRenderer>(planet, "Planet");
		Look<MeshRenderer>(Obj("Ring", planet.transform), "Ring");
		planet.GetComponent<PlanetColors>().mainColor = new Color32(90, 40, 160, 255);
		planet.GetComponent<PlanetColors>().secondColor = new Color32(200, 180, 255, 255);
		var rock = Obj("Rock", null, typeof(MoveRocks)).GetComponent<MoveRocks>();
		rock.transform.position = new Vector3(-25, -5, 20);
		rock.dir = new Vector3(0.01f, 0, 0);
		rock.jumpOff = 30;
		rock.startAt = -30;

		Transform canvas = Ui("Canvas", null).transform;
		var money = Ui("Money", canvas, typeof(Text), typeof(MoneyController)).GetComponent<MoneyController>();
		money.moneyTextP = money.GetComponent<Text>();
		// Money starts at 300; the towers cost 100 and 150 by TowerPrefab.
		money.startMoney = 300;
		var score = Ui("Score", canvas, typeof(Text), typeof(ScoreController)).GetComponent<ScoreController>();
		score.scoreTextP = score.GetComponent<Text>();
		var bar = Ui("Healtbar", canvas, typeof(Slider), typeof(Healtbar)).GetComponent<Healtbar>();
		bar.coreHealth = coreLife;
		bar.fill = Ui("Fill", bar.transform, typeof(Image)).GetComponent<Image>();
		bar.warningColor = new Color(1, 0, 0);
		bar.fillSpeed = 1;
		var repair = Ui("WallRepair", canvas, typeof(WallRepairController)).GetComponent<WallRepairController>();
		// Wall repair costs 1000.
		repair.repairCost = 1000;
		repair.repairButton = Btn(repair.transform, "Repair", repair.Repair).gameObject;
		Label(repair.repairButton.transform, "Cost");

		var bm = Ui("BuildingMenue", canvas, typeof(BuildingMenue));
		bm.tag = "BuildingMenue";
		BuildingMenue menu = buildingMenue = bm.GetComponent<BuildingMenue>();
		menu.towerPart = Ui("Towers", bm.transform);
		menu.upgradePart = Ui("Upgrades", bm.transform);
		menu.towerColors = new[] { 0, 1, 0, 1 };
		menu.towerTypes = new[] { 1, 1, 2, 2 };
		// Button i takes type towerTypes[i] and colour towerColors[i]: 0 is Tower1Colour0, 1
		// Tower1Colour1, 2 Tower2Colour0, 3 Tower2Colour1.
		menu.towerButtons = menu.towerColors.Select((c, i) => Btn(menu.towerPart.transform, "Tower" + menu.towerTypes[i] + "Colour" + c)).ToArray();
		menu.upgradeButton = Btn(menu.upgradePart.transform, "Upgrade");
		menu.upgradePrice = Label(menu.upgradePart.transform, "Price");
		menu.sellButton = Btn(menu.upgradePart.transform, "Sell");
		menu.closeButton = Btn(bm.transform, "Close");

		var pp = Ui("PlayPause", canvas, typeof(PlayPause)).GetComponent<PlayPause>();
		Btn(pp.transform, "Pause", pp.pause);
		var ep = Ui("EndPanel", canvas, typeof(EndPanel), typeof(Share));
		EndPanel e = endPanel = ep.GetComponent<EndPanel>();
		pp.endPanel = ep;
		e.endlessPart = Ui("Endless", ep.transform);
		e.levelPart = Ui("Level", ep.transform);
		e.losePart = Ui("Lose", ep.transform);
		e.pausePart = Ui("Pause", ep.transform);
		e.scoreText = Label(ep.transform, "Score");
		e.newHighscoreMark = Off(Ui("NewHighscore", ep.transform, typeof(Image)));
		e.medal = Ui("Medal", e.levelPart.transform, typeof(Image)).GetComponent<Image>();
		// Next sits inside the level part, so it is active only when that part is shown.
		e.nextLevelButton = Btn(e.levelPart.transform, "Next", e.NextLevel).gameObject;
		e.pauseText = Label(e.pausePart.transform, "Text");
		Btn(e.pausePart.transform, "Play", pp.play);
		Btn(ep.transform, "Menu", e.Menu);
		Share share = ep.GetComponent<Share>();
		foreach (GameObject part in new[] { e.endlessPart, e.levelPart })
		{
			Btn(part.transform, "Facebook", share.ShareFb);
			Btn(part.transform, "Twitter", share.PostOnTwitter);
			Btn(part.transform, "Share", e.ShareScreen);
		}
		// The panel starts hidden; Program waits for it to become active as the end of a level.
		Off(ep);

		var gc = Obj("GameController", null, typeof(GameController), typeof(WaveController), typeof(MedalController));
		gc.tag = "GameController";
		var game = gc.GetComponent<GameController>();
		game.levelId = levelId;
		game.hexCore = coreObject;
		game.endPanel = ep;
		game.slowMoSpeed = 0.5f;
		WaveController wc = waveController = gc.GetComponent<WaveController>();
		// Only level id 0 sets endless.
		wc.endless = endless;
		wc.spawnPoints = points;
		// Wave 1: two light ships of colour 1. Wave 2: a medium ship of colour 0, a light ship of
		// colour 1 and the boss of colour 0.
		wc.waves = new[] { Wave((ship, 1), (ship, 1)), Wave((medium, 0), (ship, 1), (boss, 0)) };
		wc.timeBetweenWaves = 2;
		wc.startShips = 2;
		wc.shipsPerRound = 1;
		wc.colors = 2;
		wc.types = 3;
		var medals = gc.GetComponent<MedalController>();
		// Medal score thresholds are 100 for bronze, 200 for silver and 400 for gold.
		medals.bronzeScore = 100;
		medals.silverScore = 200;
		medals.goldScore = 400;
	}
}

/// <summary>
/// The host's animation clips: when the Animator got a trigger whose clip sends an event, the event is
/// sent (SendMessage). events holds pairs: trigger ("" for the clip the Animator starts with), message.
/// </summary>
public class AnimationEvents : MonoBehaviour
{
	public string[] events;
	/// <summary>
	/// -1 stands for the clip the Animator starts with, so the first Update looks up "" before any
	/// trigger.
	/// </summary>
	int seen = -1;

	void Update()
	{
		var triggers = GetComponent<Animator>().triggers;
		// Picks up where the last frame stopped, so each trigger is handled once; seen ends equal
		// to the trigger count.
		for (; seen < triggers.Count; seen++)
		{
			// A name not found gives -1, and -1 % 2 is -1 in C#, so no message is sent. A name
			// found at an odd index is a message, not a trigger, so it is skipped too. For Tower's
			// events, "" gives index 0 and sends IsBuild, and "Sell" gives index 2 and sends
			// DestroyTower.
			int i = Array.IndexOf(events, seen < 0 ? "" : triggers[seen]);
			if (i % 2 == 0) SendMessage(events[i + 1]);
		}
	}
}
