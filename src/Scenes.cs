/*
 * Builds each menu, event and tool scene in code. Register maps scene names to builder methods on
 * Host, and each builder creates GameObjects with Make, attaches components and sets their fields
 * through the helpers Button, Text, Panel, Mask and Sound. The loader scene builds the character
 * database from statTable through Character and Variant, parks it on a CharDBHolder, and hands on
 * to AfterLoader. The tool scenes read that database through CharDBHolder.Instance, so the loader
 * must run before them. Scenario builds chapter data from the parallel stages and enemies arrays
 * for every scene that needs it.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scenes of the game, written as code: the plainest stand-in for the scene files, creating only
/// the objects, components and values the scripts look up. Art and sound are blank named placeholders.
/// </summary>
public static partial class Scenes
{
	public const string TitleLogo = "TitleLogo";

	/// <summary>
	/// The scene the loader goes on to: the logos, or a tool scene named as the start's first argument.
	/// </summary>
	public static string AfterLoader = TitleLogo;

	/// <summary>
	/// Register must run before any scene is loaded by name. The battle scenes come from
	/// RegisterBattle in the other part of this class, and the event scene is registered after
	/// them.
	/// </summary>
	public static void Register()
	{
		// Script execution order: these lists are built in their own Start, before others fill them.
		Host.ExecutionOrder["ChapterScrollList"] = -100;
		Host.ExecutionOrder["DeckScrolllist"] = -100;
		// The database loader is registered under CharDBHolder.SceneName, so the scene name is
		// defined in one place only.
		Host.RegisterScene(CharDBHolder.SceneName, CharDBLoader);
		Host.RegisterScene(TitleLogo, TitleLogoScene);
		Host.RegisterScene("TitleMenu", TitleMenu);
		Host.RegisterScene("ConfigMenu", ConfigMenu);
		Host.RegisterScene("ChapterSelect", ChapterSelect);
		Host.RegisterScene("DeckSelect", DeckSelect);
		Host.RegisterScene("PreBattleEvent", PreBattleEvent);
		Host.RegisterScene("SaveDataTweaker", SaveDataTweakerScene);
		Host.RegisterScene("CharDBTester", CharDBTesterScene);
		Host.RegisterScene("AnimationTester", AnimationTesterScene);
		Host.RegisterScene("SpecaTester", SpecaTesterScene);
		Host.RegisterScene("GaugeTest", GaugeTestScene);
		Host.RegisterScene("CharViewCamera", CharViewCameraScene);
		Host.RegisterScene("TweenSamples", TweenSamplesScene);
		RegisterBattle();
		Host.RegisterScene("event", EventScene);
	}

	//---------------------------------------------------
	// Helpers
	//---------------------------------------------------
	public static GameObject Make(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		// The parent is optional; with null, the object stays at the scene root.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static Texture2D Texture(string name)
	{
		// Every texture made here is 64 by 64, and only its name tells it apart from the others.
		return new Texture2D(name, 64, 64);
	}

	/// <summary>
	/// A data file shipped beside the game (src/Data).
	/// </summary>
	public static TextAsset Data(string file)
	{
		// The path is resolved against the program's base directory, so Data("NameFont.fnt") reads
		// Data/NameFont.fnt beside the executable. File.ReadAllText throws if the file is absent.
		string path = System.IO.Path.Combine(AppContext.BaseDirectory, "Data", file);
		return new TextAsset(file, System.IO.File.ReadAllText(path));
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip(name);
	}

	public static UIButton Button(string name, string text, GameObject parent = null)
	{
		var button = Make(name, parent).AddComponent<UIButton>();
		button.Text = text;
		button.gameObject.AddComponent<Collider>();
		return button;
	}

	public static SpriteText Text(string name, string text, GameObject parent = null)
	{
		var sprite = Make(name, parent).AddComponent<SpriteText>();
		sprite.Text = text;
		return sprite;
	}

	/// <summary>
	/// The full-screen button behind a window that keeps clicks from the menu; hidden until a window opens.
	/// </summary>
	public static UIButton Mask(string name = "Mask")
	{
		var mask = Button(name, string.Empty);
		mask.Hide(true);
		return mask;
	}

	public static SoundManager Sound(string bgm)
	{
		var sound = Make("SoundManager").AddComponent<SoundManager>();
		// A null bgm, as in TitleLogoScene and Stage, leaves defaultBGM null and creates no clip.
		// The three sound effects are always set.
		sound.defaultBGM = bgm == null ? null : Clip(bgm);
		sound.decideSe = Clip("decide");
		sound.cancelSe = Clip("cancel");
		sound.noticeSe = Clip("notice");
		return sound;
	}

	//---------------------------------------------------
	// Character database: one model per CharType, in enum order, with as many variants as
	// CharDataList names for it.
	//---------------------------------------------------
	public static CharDB CharacterDatabase(GameObject go)
	{
		var db = go.AddComponent<CharDB>();
		// Enum.GetValues returns the CharType values in ascending order, so db.data holds exactly
		// one entry per type, in that order.
		db.data = Enum.GetValues(typeof(CharType)).Cast<CharType>().Select(t => Character(t)).ToList();
		return db;
	}

	static BaseCharData Character(CharType type)
	{
		var data = new BaseCharData();
		data.name = type.ToString();
		data.ruby = type.ToString();
		data.namePlate = Texture(type + " Name Plate");
		data.model = Host.Prefab(type + " Model", go =>
		{
			// The model gets one Animation with five clips. Wait and move loop; the three attack
			// clips play once, the third lasting 1.0 s against 0.8 s for the others.
			go.AddComponent<Animation>().clips = new AnimationClip[]
			{
				new AnimationClip("wait", 1.0f, WrapMode.Loop),
				new AnimationClip("move", 1.0f, WrapMode.Loop),
				new AnimationClip("atack1", 0.8f, WrapMode.Once),
				new AnimationClip("atack2", 0.8f, WrapMode.Once),
				new AnimationClip("atack3", 1.0f, WrapMode.Once),
			};
			// The skinned mesh sits on a Body child, not on the model root.
			Make("Body", go).AddComponent<SkinnedMeshRenderer>();
		});
		// Each type gets one variant per entry CharDataList has for it, and never fewer than one.
		// The grunts, whose stats Variant finds outside CharDataList, therefore still get a
		// status. A type listed twice gets variants 0 and 1.
		int variants = Math.Max(1, CharDataList.data.Count(id => id.type == type));
		data.charStatus = Enumerable.Range(0, variants).Select(i => Variant(type, i)).ToList();
		return data;
	}

	// Each variant's cost, hp, attack, defense, intellect, range and speed: the characters in
	// CharDataList order, then the grunts.
	static readonly float[,] statTable =
	{
		{ 20, 500, 50, 55, 80, 3, 3 }, { 24, 520, 55, 65, 85, 3, 3 }, // Reimu
		{ 20, 450, 60, 45, 75, 4, 3 }, { 24, 470, 70, 45, 80, 4, 4 }, // Marisa
		{ 14, 420, 45, 40, 40, 3, 3 }, // Rumia
		{ 12, 380, 30, 40, 55, 3, 3 }, // Daiyousei
		{ 14, 420, 50, 40, 30, 3, 4 }, { 17, 440, 55, 45, 35, 3, 4 }, // Cirno
		{ 16, 600, 55, 65, 30, 2, 3 }, { 20, 640, 65, 70, 35, 2, 3 }, // Meirin
		{ 12, 380, 35, 40, 50, 3, 3 }, // Koakuma
		{ 20, 380, 40, 35, 75, 5, 2 }, { 25, 400, 45, 40, 90, 5, 2 }, // Patchouli
		{ 20, 480, 55, 50, 50, 4, 4 }, { 25, 500, 65, 55, 60, 4, 4 }, // Sakuya
		{ 24, 550, 70, 55, 55, 3, 4 }, { 30, 580, 85, 60, 65, 3, 4 }, // Remilia
		{ 28, 520, 90, 40, 45, 3, 4 }, { 30, 540, 95, 45, 50, 3, 5 }, // Frandre
		{ 15, 480, 45, 55, 40, 3, 2 }, // Letty
		{ 13, 420, 45, 40, 35, 3, 5 }, { 16, 440, 50, 45, 40, 3, 5 }, // Tyen
		{ 18, 450, 45, 50, 65, 4, 3 }, { 22, 470, 50, 55, 75, 4, 3 }, // Alice
		{ 12, 380, 35, 35, 45, 3, 4 }, // Lilywhite
		{ 14, 420, 45, 45, 45, 4, 3 }, // Runasa
		{ 14, 420, 50, 40, 45, 4, 3 }, // Meruran
		{ 14, 420, 40, 45, 50, 4, 3 }, // Ririka
		{ 20, 480, 70, 50, 40, 2, 4 }, { 24, 500, 80, 55, 45, 2, 5 }, // Youmu
		{ 25, 520, 55, 60, 75, 4, 2 }, { 29, 540, 60, 65, 85, 4, 2 }, // Yuyuko
		{ 22, 500, 60, 55, 70, 3, 4 }, { 26, 520, 65, 60, 75, 3, 4 }, // Ran
		{ 28, 540, 60, 60, 85, 5, 3 }, { 30, 560, 65, 65, 95, 5, 3 }, // Yukari
		{ 26, 600, 80, 60, 40, 2, 3 }, // Suika
		{ 10, 300, 35, 30, 25, 3, 3 }, // ZakoBlue
		{ 10, 300, 30, 35, 25, 3, 3 }, // ZakoGreen
		{ 12, 320, 40, 30, 25, 3, 3 }, // ZakoRed
	};

	static CharStatus Variant(CharType type, int ex)
	{
		var status = new CharStatus();
		// Any type at or after ZakoBlue is treated as a grunt, so the grunts must stay last and
		// consecutive in CharType. Their rows follow the character rows: ZakoBlue reads row
		// CharDataList.Length, ZakoGreen Length + 1, ZakoRed Length + 2. The table holds 37
		// character rows, so this lines up only while CharDataList.Length is 37. Other types take
		// the row that CharDataList.IndexOf gives for the type and variant ex.
		int row = type >= CharType.ZakoBlue ? CharDataList.Length + type - CharType.ZakoBlue : CharDataList.IndexOf(type, ex);
		// Columns are read in table order: cost, hp, attack, defense, intellect, range, speed. The
		// row { 20, 500, 50, 55, 80, 3, 3 } gives cost 20, hp 500, attack 50, defense 55,
		// intellect 80, range 3 and speed 3.
		status.cost = statTable[row, 0];
		status.hp = statTable[row, 1];
		status.attack = statTable[row, 2];
		status.defense = statTable[row, 3];
		status.intellect = statTable[row, 4];
		status.range = statTable[row, 5];
		status.speed = statTable[row, 6];
		status.paperdoll = Texture(type + " Paperdoll " + ex);
		// Each variant gets seven face icons, numbered 0 to 6.
		status.faceIcon = Enumerable.Range(0, 7).Select(i => Texture(type + " Face " + i)).ToArray();
		status.charDescTexture = Texture(type + " Detail " + ex);
		// Grunts get no skill. Every other type gets exactly one, numbered (int)type % 8 + 1,
		// which always falls in 1 to 8; a type with value 9 gets SkillType 2.
		status.skill = type >= CharType.ZakoBlue ? new SkillType[0] : new SkillType[] { (SkillType)((int)type % 8 + 1) };
		// Each variant gets two bullet prefabs, named by type only.
		status.bulletType = new GameObject[] { Bullet(type + " Bullet 1"), Bullet(type + " Bullet 2") };
		// The special-attack prefab comes from Speca in the other part of this class, which picks
		// its effect by variant.
		status.speca = Speca(type, ex);
		return status;
	}

	//---------------------------------------------------
	// Scenes
	//---------------------------------------------------
	static void CharDBLoader()
	{
		var holder = Make("CharDB");
		var db = CharacterDatabase(holder);
		// The holder keeps the database reachable for later scenes, which read it as
		// CharDBHolder.Instance.database.
		holder.AddComponent<CharDBHolder>().database = db;

		var loader = Make("Loading");
		loader.AddComponent<GUIText>();
		// LoadLevel receives AfterLoader's value when this scene is built, so AfterLoader must
		// already be set by then.
		loader.AddComponent<LoadLevel>().nextLevel = AfterLoader;
	}

	static void TitleLogoScene()
	{
		Make("FadeManager").AddComponent<FadeManager>();
		Sound(null);
		var task = Make("TitleLogoTask").AddComponent<TitleLogoTask>();
		// The team logo comes before the title logo. LogoProp gives each a 0.5 s fade-in, a wait
		// of 1 to 3 s and a 0.5 s fade-out.
		task.props = new TitleLogoTask.Prop[]
		{
			LogoProp("Team Logo"),
			LogoProp("Title Logo"),
		};
	}

	static TitleLogoTask.Prop LogoProp(string name)
	{
		var prop = new TitleLogoTask.Prop();
		prop.name = name;
		prop.texture = Texture(name);
		prop.fadeinTime = 0.5f;
		prop.minWaitTime = 1.0f;
		prop.maxWaitTime = 3.0f;
		prop.fadeoutTime = 0.5f;
		return prop;
	}

	static void TitleMenu()
	{
		Sound("title");
		Mask();
		var task = Make("TitleMenuTask").AddComponent<TitleMenuTask>();
		task.scenarioButton = Button("Story", "ストーリー");
		task.onlineButton = Button("Online", "通信対戦");
		task.configButton = Button("Config", "設定");
		task.exitButton = Button("Exit", "終了");
		task.version = Make("Version").AddComponent<GUIText>();
		// The network manager is a prefab, and its component gets a new GUISkin.
		task.networkManager = Host.Prefab("NetworkManager", go => go.AddComponent<NetworkManager>().skin = new GUISkin());
	}

	static void ConfigMenu()
	{
		Sound("config");
		var nameInput = Make("NameInput").AddComponent<NameInput>();
		// The name window and the volume window each get their own mask but share one Font object.
		// fontInfo is read from Data/NameFont.fnt while the scene is built.
		nameInput.mask = Mask("Name Mask");
		nameInput.font = new Font("NameFont");
		nameInput.fontInfo = Data("NameFont.fnt");
		var volume = Make("VolumeControl").AddComponent<VolumeControl>();
		volume.mask = Mask("Volume Mask");
		volume.font = nameInput.font;

		var task = Make("ConfigMenuTask").AddComponent<ConfigMenuTask>();
		task.renameButton = Button("Rename", "名前変更");
		task.volumeButton = Button("Volume", "音量調節");
		task.returnButton = Button("Return", "戻る");
		task.nameInput = nameInput;
		task.volumeControler = volume;
	}

	//---------------------------------------------------
	// Scenario 0: one chapter for each chapter EventData knows. The enemy team is the cast of the
	// chapter's events other than the player's members, with grunts filling the parties the chapter's
	// triggers name; the stages follow the story's places.
	//---------------------------------------------------
	static readonly string[] stages = { "Hakurei", "Hakurei", "FoggyLake", "FoggyLake", "Koumakan", "Koumakan", "Koumakan Hall", "Koumakan Hall" };
	/// <summary>
	/// Runs parallel to stages: entry i is the enemy team of chapter i + 1. Element 0 gives the
	/// team its name, and any members past the sixth are ignored.
	/// </summary>
	static readonly CharType[][] enemies =
	{
		new[] { CharType.Rumia, CharType.ZakoBlue },
		new[] { CharType.Cirno, CharType.Daiyousei },
		new[] { CharType.Meirin, CharType.Rumia, CharType.ZakoBlue, CharType.ZakoGreen },
		new[] { CharType.Koakuma, CharType.Patchouli, CharType.ZakoBlue, CharType.ZakoGreen, CharType.ZakoRed, CharType.ZakoBlue },
		new[] { CharType.Remilia, CharType.Sakuya, CharType.Patchouli, CharType.Koakuma, CharType.ZakoBlue, CharType.ZakoGreen },
		new[] { CharType.Frandre, CharType.ZakoRed, CharType.ZakoBlue, CharType.ZakoGreen, CharType.ZakoRed, CharType.ZakoBlue },
		new[] { CharType.Frandre, CharType.ZakoGreen, CharType.ZakoRed, CharType.ZakoBlue, CharType.ZakoGreen, CharType.ZakoRed },
		new[] { CharType.Remilia, CharType.Frandre, CharType.Sakuya, CharType.Patchouli, CharType.Koakuma, CharType.Meirin },
	};

	static ScenarioData Scenario()
	{
		var data = Make("ScenarioData").AddComponent<ScenarioData>();
		var scenario = new ScenarioData.Scenario();
		scenario.name = "シナリオ1";
		// The loop runs over stages, so enemies needs at least as many entries; both hold eight.
		for (int i = 0; i < stages.Length; i++)
		{
			var chapter = new ChapterData();
			// For i = 2 this gives the title "Chapter1-3" and the description "Chapter1-3
			// FoggyLake".
			chapter.title = string.Format("Chapter1-{0}", i + 1);
			chapter.description = string.Format("Chapter1-{0} {1}", i + 1, stages[i]);
			// The team name is the first enemy's CharType followed by 軍, so the first chapter's
			// team is "Rumia軍".
			chapter.teamName = enemies[i][0] + "軍";
			chapter.sceneName = stages[i];
			// The team always has six slots, each variant 0. The first chapter lists two enemies,
			// so slots 0 and 1 hold Rumia and ZakoBlue, and slots 2 to 5 are null.
			chapter.team = Enumerable.Range(0, 6).Select(k => k < enemies[i].Length ? new PermanentCharID(enemies[i][k], 0) : null).ToArray();
			int n = i + 1;
			// chapter is declared inside the loop, so each prefab callback captures its own
			// chapter and title, not the last one.
			chapter.chapterPanel = Host.Prefab("Chapter " + n, go =>
			{
				go.AddComponent<UIButton>().Text = chapter.title;
				go.AddComponent<Collider>();
			});
			scenario.chapters.Add(chapter);
		}
		// A single scenario holds all eight chapters. Each call to Scenario builds a new
		// ScenarioData object, so ChapterSelect, PreBattleEvent and SaveDataTweaker each get their
		// own.
		data.scenarios = new[] { scenario };
		return data;
	}

	static void ChapterSelect()
	{
		Sound("chapter");
		var list = Make("ChapterScrollList").AddComponent<ChapterScrollList>();
		list.UpButton = Button("Up", "▲");
		list.DownButton = Button("Down", "▼");
		// The Rolling Table is a child of the list, while the Scroll List Angle object stays at
		// the root.
		list.RollingTable = Make("Rolling Table", list.gameObject);
		list.ScrollListAngle = Make("Scroll List Angle");

		var achivement = Make("ChapterAchivement").AddComponent<ChapterAchivement>();
		achivement.AchivementRatioText = Text("Achivement Ratio", string.Empty, achivement.gameObject);
		// Builds ten achievement panels, each with opened and closed textures and a button child,
		// followed by four face icons.
		achivement.AchivementPanels = Enumerable.Range(1, 10).Select(i =>
		{
			var panel = Panel("Achivement " + i, achivement.gameObject).gameObject.AddComponent<AchivementPanel>();
			panel.openedTexture = Texture("Achivement Opened");
			panel.closedTexture = Texture("Achivement Closed");
			Button("Achivement Button " + i, string.Empty, panel.gameObject);
			return panel;
		}).ToArray();
		achivement.Cursor = Panel("Cursor", achivement.gameObject).gameObject;
		achivement.FaceIcons = Enumerable.Range(1, 4).Select(i =>
			Panel("Face Icon " + i, achivement.gameObject).gameObject.AddComponent<DeckDisplayIcon>()).ToArray();

		var task = Make("ChapterSelectTask").AddComponent<ChapterSelectTask>();
		task.goButton = Button("Go", "出撃");
		task.backButton = Button("Back", "戻る");
		task.scrollList = list;
		task.scenarioName = Text("Scenario Name", string.Empty).gameObject.AddComponent<DeckDisplayText>();
		task.descriotion = Text("Description", string.Empty).gameObject.AddComponent<TypeText>();
		task.chapterAchivement = achivement;
		task.scenarioData = Scenario();
	}

	static DeckDisplay Display(string name, DeckDisplay.DisplayType type, GameObject parent)
	{
		var display = Text(name, string.Empty, parent).gameObject.AddComponent<DeckDisplay>();
		// This sets the field, not the Type property, so Apply does not run. The text stays empty
		// until a Status is assigned.
		display.type = type;
		return display;
	}

	static DeckDisplayValue Value(string name, GameObject parent = null)
	{
		return Text(name, string.Empty, parent).gameObject.AddComponent<DeckDisplayValue>();
	}

	static DisplaySpecialIcons SpecialIcons(GameObject parent)
	{
		var icons = Make("Special Icons", parent).AddComponent<DisplaySpecialIcons>();
		// Three locators hold the icons, drawn from twelve passive, four active and one
		// composition texture.
		icons.Locators = Enumerable.Range(1, 3).Select(i => Make("Icon Locator " + i, icons.gameObject).transform).ToArray();
		icons.PassiveTexs = Enumerable.Range(1, 12).Select(i => (Texture)Texture("Passive Skill " + i)).ToArray();
		icons.ActiveTexs = Enumerable.Range(1, 4).Select(i => (Texture)Texture("Active Skill " + i)).ToArray();
		icons.CompositionTexs = new Texture[] { Texture("Composition Skill 1") };
		icons.PanelPrefab = Host.Prefab("Skill Icon", go => go.AddComponent<MeshRenderer>());
		return icons;
	}

	/// <summary>
	/// A draggable deck card or slot: an EZ list item with a collider, so it can be dropped on.
	/// </summary>
	static UIListItem Card(GameObject go)
	{
		var item = go.AddComponent<UIListItem>();
		item.IsDraggable = true;
		go.AddComponent<Collider>();
		return item;
	}

	/// <summary>
	/// The camera the menu is seen through; what lies outside its view is off screen.
	/// </summary>
	static Camera MenuCamera()
	{
		var camera = Make("Main Camera").AddComponent<Camera>();
		camera.gameObject.tag = "MainCamera";
		camera.orthographic = true;
		// Orthographic size 100 shows 200 units from top to bottom, y from -100 to 100 around the
		// origin. At 16:9 the width spans x from about -178 to 178, so the save slot list at x 200
		// and the dummy root at y 1000 start outside the view.
		camera.orthographicSize = 100;
		camera.transform.position = new Vector3(0, 0, -10);
		return camera;
	}

	static void DeckSelect()
	{
		MenuCamera();
		Sound("deck");
		var task = Make("DeckSelectTask").AddComponent<DeckSelectTask>();
		task.gameObject.AddComponent<AudioSource>();
		task.panelPutSE = Clip("panel put");
		task.mask = Mask();
		// The task receives the buttons in this order: Load, Save, Back, Ok.
		task.buttons = new UIButton[] { Button("Load", "ロード"), Button("Save", "セーブ"), Button("Back", "戻る"), Button("Ok", "決定") };

		var list = Make("Card List").AddComponent<DeckScrolllist>();
		list.gameObject.AddComponent<UIScrollList>();
		list.gameObject.AddComponent<AudioSource>();
		list.sortButtonSE = Clip("sort");
		list.sortByCostButton = Button("Sort Cost", "コスト順");
		list.sortByNameButton = Button("Sort Name", "名前順");
		list.sortAscButton = Button("Asc", "昇順");
		list.sortDescButton = Button("Desc", "降順");
		list.sortResetButton = Button("Reset", "リセット");
		list.sortByValueButton = Make("Sort Value").AddComponent<UIStateToggleBtn>();
		// The toggle's six states name the stats other than cost and name. Each card's variable
		// value starts on Attack.
		list.sortByValueButton.states = new[] { "Attack", "Defense", "Intellect", "Hp", "Range", "Speed" };
		list.sortByValueButton.Text = "能力順";
		list.listBase = Button("List Base", string.Empty);
		// Each card's root carries the SpriteText and a DeckDisplay left at the default Name type.
		// Cost and the variable value are child displays.
		list.scrollItemPrefab = Host.Prefab("Card", go =>
		{
			Card(go);
			go.AddComponent<SpriteText>();
			var item = go.AddComponent<DeckScrolllistItem>();
			var name = go.AddComponent<DeckDisplay>();
			item.deckDisplays = new DeckDisplay[] { name, Display("Cost", DeckDisplay.DisplayType.Cost, go) };
			item.variableValue = Display("Value", DeckDisplay.DisplayType.Attack, go);
		});
		task.scrollList = list;

		var current = Make("Current Member").AddComponent<DeckCurrentMember>();
		current.specialIcons = SpecialIcons(current.gameObject);
		// One display per DisplayType, in enum order, so the current member panel shows all eight
		// values.
		current.deckDisplays = Enum.GetValues(typeof(DeckDisplay.DisplayType)).Cast<DeckDisplay.DisplayType>()
			.Select(t => Display("Current " + t, t, current.gameObject)).ToArray();
		task.currentMember = current;

		// Six member slots, each a draggable card showing one name display, feed the three party
		// displays built next.
		task.memberSlot = Enumerable.Range(1, 6).Select(i =>
		{
			var go = Make("Member " + i);
			Card(go);
			go.AddComponent<SpriteText>();
			var member = go.AddComponent<DeckMember>();
			member.deckDisplays = new DeckDisplay[] { go.AddComponent<DeckDisplay>() };
			return member;
		}).ToArray();
		task.partySlot = Enumerable.Range(1, 3).Select(i =>
		{
			var party = Make("Party Display " + i).AddComponent<DeckDisplayParty>();
			party.hp = Value("Party " + i + " Hp", party.gameObject);
			party.attack = Value("Party " + i + " Attack", party.gameObject);
			party.defense = Value("Party " + i + " Defense", party.gameObject);
			party.intellect = Value("Party " + i + " Intellect", party.gameObject);
			party.specialIcons = SpecialIcons(party.gameObject);
			return party;
		}).ToArray();

		task.totalCost = new DeckSelectTask.TotalCost();
		task.totalCost.displayTotal = Value("Total Cost");
		task.totalCost.displayMax = Value("Max Cost");
		task.totalCost.colorSafe = Color.white;
		task.totalCost.colorOver = Color.red;
		// With a cap of 120, six members of cost 20 reach it exactly. colorOver is red and
		// colorSafe is white.
		task.totalCost.max = 120;

		var slots = Make("Save Slots").AddComponent<SaveSlotList>();
		Make("Save Slot List", slots.gameObject).AddComponent<UIScrollList>();
		// Empty slots park their member guides here, out of view.
		slots.dummyRoot = Make("Dummy Root");
		slots.dummyRoot.transform.position = new Vector3(0, 1000, 0);
		slots.labels = Enumerable.Range(1, 10).Select(i => Text("Slot Label " + i, "Slot " + i).gameObject).ToArray();
		slots.scrollItemPrefab = Host.Prefab("Slot Row", go =>
		{
			go.AddComponent<UIListItem>();
			var select = Button("Select", "選択", go);
			select.gameObject.AddComponent<SelectSaveSlot>();
			// Delete is a child of Select and calls OnClick on its own DeleteSlot component.
			var delete = Button("Delete", "削除", select.gameObject);
			delete.scriptWithMethodToInvoke = delete.gameObject.AddComponent<DeleteSlot>();
			delete.methodToInvoke = "OnClick";
			var guide = Make("Members", select.gameObject);
			for (int i = 1; i <= 6; i++)
			{
				var member = Text("Member" + i, string.Empty, guide).gameObject;
				member.AddComponent<UIListItem>();
				member.AddComponent<DeckMember>().deckDisplays = new DeckDisplay[] { member.AddComponent<DeckDisplay>() };
			}
			// SlotMemberGuide is added after its six members are built, so they are already its
			// children when it is attached.
			guide.AddComponent<SlotMemberGuide>();
		});
		var close = Button("Slot List Close", "閉じる", slots.gameObject);
		// The close button calls Close on the slot list by name.
		close.scriptWithMethodToInvoke = slots;
		close.methodToInvoke = "Close";
		task.saveSlotList = slots;
		// The list waits off screen until Load opens it.
		slots.transform.localPosition = new Vector3(200, 0, 0);

		var dialogs = Make("DeckDialogs").AddComponent<DeckDialogs>();
		dialogs.panel = Make("Dialog", dialogs.gameObject);
		dialogs.message = Text("Dialog Message", string.Empty, dialogs.panel);
		dialogs.okButton = Button("Dialog Ok", "OK", dialogs.panel);

		var detail = Make("Detail").AddComponent<DeckDetailTask>();
		// The detail page reads the same DeckCurrentMember that the main panel shows.
		detail.currentMember = current;
		detail.page = Make("Detail Page", detail.gameObject);
		detail.picture = Panel("Detail Picture", detail.page);
		detail.nameText = Text("Detail Name", string.Empty, detail.page);
		detail.descriptionText = Text("Detail Description", string.Empty, detail.page);
		detail.spellcardText = Text("Detail Spellcard", string.Empty, detail.page);
		detail.closeButton = Button("Detail Close", "閉じる", detail.page);
	}

	static void PreBattleEvent()
	{
		// The pre-battle scene builds its own scenario data, and the chapter title text starts
		// empty.
		Scenario();
		var task = Make("PreBattleEventTask").AddComponent<PreBattleEventTask>();
		task.titleText = Text("Chapter Title", string.Empty);
	}

	/// <summary>
	/// A flat textured part: a renderer with a material of its own.
	/// </summary>
	static Renderer Panel(string name, GameObject parent = null)
	{
		var renderer = Make(name, parent).AddComponent<MeshRenderer>();
		// Each panel gets a new Material named after it, not a shared one.
		renderer.sharedMaterial = new Material(name);
		return renderer;
	}

	/// <summary>
	/// The event stage, loaded additively: everything is a child of the director, which is destroyed
	/// when the event ends.
	/// </summary>
	static void EventScene()
	{
		var root = Make("EventDirector");
		var director = root.AddComponent<EventDirector>();
		var camera = Make("EventCamera", root).AddComponent<Camera>();
		camera.orthographic = true;
		// Orthographic size 3.84 shows 7.68 units from top to bottom.
		camera.orthographicSize = 3.84f;
		director.EventCamera = camera;

		director.prefabEventCastPanel = Host.Prefab("Event Cast", go =>
		{
			var cast = go.AddComponent<EventCast>();
			// The cast prefab's panel is a child object carrying the EventCastPanel.
			cast.Panel = Panel("Panel", go).gameObject.AddComponent<EventCastPanel>();
		});

		var props = new EventProps();
		props.director = director;
		var subtitle = Text("Subtitle", string.Empty, root);
		props.subtitle = subtitle.gameObject.AddComponent<TypeText>();
		props.window = Panel("Subtitle Window", root).gameObject.AddComponent<EventSubtitleWindow>();
		props.enterIcon = Panel("Enter Icon", root).gameObject.AddComponent<EventEnterIcon>();
		// The enter icon starts fully transparent.
		props.enterIcon.renderer.material.color = Color.clear;
		props.skipButton = Button("Skip", "SKIP", root);
		props.letterBoxTop = Panel("Letterbox Top", root).gameObject;
		props.letterBoxBottom = Panel("Letterbox Bottom", root).gameObject;
		props.front = Make("Front", root);
		props.back = Panel("Back", root).gameObject;
		director.props = props;

		director.triggerConditionPrefab = Host.Prefab("Trigger Condition", go => go.AddComponent<MeshRenderer>());
		// Three locators for the trigger conditions, all children of the director.
		director.triggerConditionLocators = Enumerable.Range(0, 3).Select(i => Make("Condition Locator " + i, root).transform).ToArray();
		// One condition texture per EventTrigger.Condition name, in the enum's value order.
		director.triggerConditionTexs = Enum.GetNames(typeof(EventTrigger.Condition)).Select(n => (Texture)Texture("Condition " + n)).ToArray();
	}

	//---------------------------------------------------
	// Tool scenes, reached by naming them as the start's first argument
	//---------------------------------------------------
	static void SaveDataTweakerScene()
	{
		var tweaker = Make("SaveDataTweaker").AddComponent<SaveDataTweaker>();
		// All three full-open switches are on, and this scene builds its own scenario data too.
		tweaker.ChapterFullOpen = true;
		tweaker.CharFullOpen = true;
		tweaker.AchivementFullOpen = true;
		tweaker.scenarioData = Scenario();
	}

	static void CharDBTesterScene()
	{
		// This reads CharDBHolder.Instance, so the loader scene must have run first. The animation
		// and camera test scenes have the same requirement.
		Make("CharDBTester").AddComponent<CharDBTester>().database = CharDBHolder.Instance.database;
	}

	static void AnimationTesterScene()
	{
		CharDBHolder.Instance.database.InstantiateChar(0, 0);
		Make("AnimationTester").AddComponent<AnimationTester>();
	}

	static void GaugeTestScene()
	{
		var gauge = Make("Gauge");
		gauge.AddComponent<UIProgressBar>();
		gauge.AddComponent<GaugeTest>();
	}

	/// <summary>
	/// A free camera over a character whose name label follows it.
	/// </summary>
	static void CharViewCameraScene()
	{
		FieldCamera(new Vector3(0, 1, -5)).AddComponent<CharViewCamera>();
		// The model at index 1, variant 0, is named Marisa. Its label is a child, so the label
		// moves with it.
		var model = CharDBHolder.Instance.database.InstantiateChar(1, 0);
		model.name = "Marisa";
		var label = Make("Name", model);
		label.AddComponent<GUIText>();
		label.AddComponent<CharNameBehaviour>();
	}

	static void TweenSamplesScene()
	{
		Make("SampleInfo").AddComponent<SampleInfo>();
		Make("Move Sample").AddComponent<MoveSample>();
		Make("Rotate Sample").AddComponent<RotateSample>();
		Make("Bouncer").AddComponent<PingPongBehaviour>();
		Make("Spinner").AddComponent<RotationBehaviour>();
		var tinted = Panel("Tinted");
		var changer = tinted.gameObject.AddComponent<MaterialColorChanger>();
		changer.colorValue = Color.red;
	}

	/// <summary>
	/// Two parties face each other before their forts; a Spell Card plays the speca placed in the scene,
	/// cast by the first party.
	/// </summary>
	static void SpecaTesterScene()
	{
		FieldCamera(new Vector3(0, 20, -10)).AddComponent<SpecaAreaRenderer>().lineMaterial = new Material("Line Material");
		var damage = Host.Prefab("Damage Indicator", go => go.AddComponent<DamageIndicator>().number = Number("Damage", go));
		// The two forts stand 24 units apart on the x axis, team 0's at -12 and team 1's at 12.
		// Neither has a parent.
		var homes = new[] { Fort("Outpost 1", 0, new Vector3(-12, 0, 0), damage, null), Fort("Outpost 4", 1, new Vector3(12, 0, 0), damage, null) };
		var heal = Bullet("Heal Effect");
		var upper = Bullet("Upper Effect");
		for (int team = 0; team < 2; team++)
		{
			// Parties are numbered team * 3 + 1, giving Party 1 and Party 4, the same numbering
			// the stages use.
			var party = Make("Party " + (team * 3 + 1)).AddComponent<PartyBehaviour>();
			party.teamID = team;
			party.home = homes[team];
			// A y rotation of 90 turns team 0 toward +x and -90 turns team 1 toward -x, so the two
			// parties face each other.
			party.startRotation = new Vector3(0, team == 0 ? 90 : -90, 0);
			party.healEffect = heal;
			party.upperEffect = upper;
			party.damageIndicator = damage;
			// Reimu leads with Marisa for team 0, and Rumia with Cirno for team 1, all variant 0.
			party.leaderID = new CharDB.ID((int)(team == 0 ? CharType.Reimu : CharType.Rumia), 0);
			party.fellowID = new CharDB.ID((int)(team == 0 ? CharType.Marisa : CharType.Cirno), 0);
		}
		// A copy of Reimu's variant 0 speca prefab is placed in the scene.
		UnityEngine.Object.Instantiate(CharDBHolder.GetStatus(CharType.Reimu, 0).speca);
		var tester = Make("SpecaTester").AddComponent<SpecaTester>();
		tester.specaSE = Clip("spell card");
	}
}
