/*
 * Builds the phone prefab's pages by hand and drives them through the gaze. The tests cover the
 * FishODex grid with its paging and fish details, the lake map with licensing, buying and travel,
 * and the catch display's button that opens the mission log. The spawner copies the prefab at
 * every opening, so tests set up the prefab's parts and then use Shown to find the same part in
 * the open copy by its path of names. Registry makes a bare fish prefab per type, and Caught
 * instantiates one with its data and weight, as input to the inventory's fish record or to the
 * catch signal.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PhoneAndMapTests : GameTest
{
	/// <summary>
	/// Holds the prefab, not the open copy; use Shown to reach what is on screen.
	/// </summary>
	FishODex phone;
	FishODexSpawner spawner;

	/// <summary>
	/// Unlike GameTest.Child, this always makes a new object, even beside one of the same name, and
	/// keeps local coordinates.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] types)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		foreach (Type t in types)
			g.AddComponent(t);
		return g;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name, typeof(T)).GetComponent<T>();
	}

	// The phone prefab, which the spawner copies at each opening.
	void Phone()
	{
		spawner = PhoneSpawner();
		phone = spawner.fishODex;
		phone.missionLogContent = Page("MissionLog");
	}

	/// <summary>
	/// Pages start hidden, so only the one a tab or button opens is shown.
	/// </summary>
	GameObject Page(string name)
	{
		GameObject page = Child(phone.gameObject, name);
		page.SetActive(false);
		return page;
	}

	// The open phone's copy of a part of the phone prefab.
	static T Shown<T>(T part) where T : Component
	{
		// Collects the names from the part up to, but not including, its topmost ancestor:
		// Template under Content under the FishGrid page gives "FishGrid/Content/Template", which
		// Find resolves under the open FishODex. The part must have a parent.
		string path = part.name;
		for (Transform t = part.transform.parent; t.parent != null; t = t.parent)
			path = t.name + "/" + path;
		return Object.FindObjectOfType<FishODex>().transform.Find(path).GetComponent<T>();
	}

	static GameObject Shown(GameObject part)
	{
		return Shown(part.transform).gameObject;
	}

	static void Registry(params FishType[] types)
	{
		Make<FishRegistry>("FishRegistry").fishPrefabs = types.Select(t =>
		{
			GameObject prefab = FrameLoop.Prefab(t.ToString());
			prefab.AddComponent<Animation>().AddClip(null, "Swim");
			prefab.AddComponent<Fish>().flatImage = new Sprite();
			Child(prefab, "Body", typeof(MeshRenderer));
			return new FishRegistry.PrefabInfo { fishType = t, prefab = prefab };
		}).ToArray();
	}

	static Fish Caught(FishType type, float weight)
	{
		// Copies the registered prefab and fills in its data and weight; the copy is what the
		// inventory records or the catch signal carries.
		Fish fish = Object.Instantiate(FishRegistry.Instance.GetFishPrefab(type)).GetComponent<Fish>();
		fish.FishData = FishRegistry.Instance.GetFishDatabyType(type);
		fish.weight = weight;
		return fish;
	}

	[Fact]
	public void FishODexShowsEveryFishOnPagesAndTheDetailsOfACaughtOne()
	{
		Registry(FishType.PunkPike, FishType.SkullBass);
		Service<InventoryManager>().InitializeInventory(null);
		Inventory inventory = Service<InventoryManager>().Inventory;
		// Caught before the phone exists, so the pike counts as new at the first opening.
		inventory.AddToFishRecord(Caught(FishType.PunkPike, 2.5f));
		Phone();

		GameObject gridPage = Page("FishGrid");
		FishGrid grid = gridPage.AddComponent<FishGrid>();
		SelectFishButton selectFish = gridPage.AddComponent<SelectFishButton>();
		GameObject content = Child(gridPage, "Content", typeof(RectTransform));
		grid.scrollingContent = (RectTransform)content.transform;
		grid.itemTemplate = Child(content, "Template", typeof(RectTransform));
		Child(grid.itemTemplate, "FishImage", typeof(Image));
		GameObject stars = Child(grid.itemTemplate, "Stars");
		for (int i = 0; i < 3; i++)
			Child(stars, "Star");
		Child(grid.itemTemplate, "FishNameText", typeof(Text));
		Child(grid.itemTemplate, "NewFishIcon");
		grid.nextPageButton = Child<FlipPageButton>(gridPage, "Next");
		grid.nextPageButton.transform.localPosition = new Vector3(80f, -80f, 0f);
		grid.previousPageButton = Child<FlipPageButton>(gridPage, "Previous");
		grid.previousPageButton.transform.localPosition = new Vector3(-80f, -80f, 0f);
		grid.pageNumberText = Child<Text>(gridPage, "PageNumber");
		grid.unknownFishImage = new Sprite();

		GameObject detailsPage = Page("FishDetails");
		FishDetails details = phone.fishDetails = detailsPage.AddComponent<FishDetails>();
		details.fishDisplay = Child<FishDisplay>(detailsPage, "Display");
		details.star1 = Child(detailsPage, "Star1");
		details.star2 = Child(detailsPage, "Star2");
		details.star3 = Child(detailsPage, "Star3");
		Text info = Child(detailsPage, "Info", typeof(TextTemplate)).GetComponent<Text>();
		info.text = "{{name}}: {{record}} ({{limit2}}, {{limit3+}})";
		FishODexMenuButton tab = Child<FishODexMenuButton>(phone.gameObject, "FishTab");
		tab.content = gridPage;
		tab.transform.localPosition = new Vector3(0f, 80f, 0f);
		FishODexCloseButton close = Child<FishODexCloseButton>(phone.gameObject, "Close");
		close.transform.localPosition = new Vector3(80f, 80f, 0f);

		Select(spawner);
		Select(Shown(tab));
		Frames(2);

		// Entries are read from the open copy of Content by their names Entry0, Entry1 and so on,
		// in the order of FishRegistry.Instance.Fishes.
		Func<int, GameObject> entry = i => Shown(content).transform.Find("Entry" + i).gameObject;
		Func<int, string> label = i => entry(i).transform.Find("FishNameText").GetComponent<Text>().text;
		Func<int, int> starCount = i => entry(i).transform.Find("Stars").Cast<Transform>().Count(s => s.gameObject.activeSelf);
		Func<int, bool> isNew = i => entry(i).transform.Find("NewFishIcon").gameObject.activeSelf;
		// Ten entries per page, rounded up: 11 fishes give (11 + 9) / 10 = 2 pages.
		int pages = (FishRegistry.Instance.Fishes.Count + 9) / 10;
		// Content holds one entry per fish plus the template, hence the minus one.
		Assert.Equal(FishRegistry.Instance.Fishes.Count, Shown(content).transform.childCount - 1);
		// A weight of 2.5 earns two stars here; the pike is still marked new even though the count
		// of new fishes below is already zero.
		Assert.Equal(("Punk Pike", 2, true), (label(0), starCount(0), isNew(0)));
		Assert.Equal(("---", 0, false), (label(1), starCount(1), isNew(1)));
		Assert.Same(FishRegistry.Instance.GetFishPrefab(FishType.PunkPike).GetComponent<Fish>().flatImage, entry(0).transform.Find("FishImage").GetComponent<Image>().sprite);
		Assert.Equal(0, inventory.NumberOfNewFishes);
		Assert.Equal("1/" + pages, Shown(grid).pageNumberText.text);
		Assert.False(Shown(grid).previousPageButton.gameObject.activeSelf);
		// Entry 10 is the first of page two, so the registry must hold at least eleven fishes for
		// this check.
		Assert.False(entry(10).activeSelf);

		Select(Shown(grid).nextPageButton);
		// Ten steps of 0.1 s give the page flip a second before the checks.
		Frames(10, 0.1f);
		Assert.Equal("2/" + pages, Shown(grid).pageNumberText.text);
		Assert.True(Shown(grid).previousPageButton.gameObject.activeSelf);
		Assert.True(entry(10).activeSelf);
		Assert.False(entry(0).activeSelf);
		Select(Shown(grid).previousPageButton);
		Frames(10, 0.1f);

		// An uncaught fish can't be opened; a caught one opens its details.
		Select(Shown(selectFish), entry(1).transform.Find("FishImage").gameObject);
		Assert.False(Shown(detailsPage).activeSelf);
		Select(Shown(selectFish), entry(0).transform.Find("FishImage").gameObject);
		Frames(2);
		Assert.True(Shown(detailsPage).activeSelf);
		Assert.False(Shown(gridPage).activeSelf);
		Localization loc = Service<Localization>();
		FishData pike = FishRegistry.Instance.GetFishDatabyType(FishType.PunkPike);
		// The TextTemplate fills {{name}}, {{record}} and the two- and three-star limits; the
		// literal plus after the last one stays.
		Assert.Equal("Punk Pike: " + loc.FormatWeight(2.5f) + " (" + loc.FormatWeight(pike.TwoStarWeight) + ", " + loc.FormatWeight(pike.ThreeStarWeight) + "+)", Shown(info).text);
		Assert.Equal((true, true, false), (Shown(details).star1.activeSelf, Shown(details).star2.activeSelf, Shown(details).star3.activeSelf));
		Assert.NotNull(Shown(details).fishDisplay.GetComponentInChildren<Fish>());
		// Opening the details removes the pike from the unopened fishes and clears its new mark.
		Assert.False(inventory.UnopenedFishes.ContainsKey(FishType.PunkPike));
		Assert.False(isNew(0));

		Select(Shown(tab));
		Assert.True(Shown(gridPage).activeSelf);
		Assert.False(Shown(detailsPage).activeSelf);

		// A fish caught while the phone is closed shows as new at the next opening, and opens.
		Select(Shown(close));
		inventory.AddToFishRecord(Caught(FishType.SkullBass, 0.5f));
		Select(spawner);
		Select(Shown(tab));
		Frames(2);
		// Entry indices follow FishRegistry.Instance.Fishes, so the bass entry is found by its
		// index there.
		int bass = FishRegistry.Instance.Fishes.FindIndex(f => f.fishType == FishType.SkullBass);
		// At a weight of 0.5 the bass earns one star.
		Assert.Equal(("Skull Bass", 1, true), (label(bass), starCount(bass), isNew(bass)));
		Assert.Equal(0, inventory.NumberOfNewFishes);
		Select(Shown(selectFish), entry(bass).transform.Find("FishImage").gameObject);
		Frames(2);
		Assert.True(Shown(detailsPage).activeSelf);
		Assert.StartsWith("Skull Bass: ", Shown(info).text);
	}

	/// <summary>
	/// The parts of an opened map that the tests touch, all taken from the open copy.
	/// </summary>
	class Map
	{
		public GameObject page, buyPage, swampLabel;
		public Collider swamp, river;
		public MapGazeEventButton swampButton;
		public FishODexIAPGazeEventButton cave;
		public BuyLakeGUI buyLake;
		public BuyLakeButton buy;
	}

	// The phone opened on a map with a licensed Swamp, a locked River and a Cave for sale.
	Map OpenMap(string questState, int money)
	{
		Quest quest = Service<Quest>();
		// Quest and inventory both start from this session, which has Beach and Swamp licensed but
		// not Cave or River.
		Session session = new Session { QuestState = quest.GetStateFromId(questState), Inventory = new Inventory() };
		session.Inventory.Licenses.Add(Location.Beach);
		session.Inventory.Licenses.Add(Location.Swamp);
		session.Inventory.FishRecords[FishType.GhostPerch] = 1f;
		session.Inventory.Money = money;
		quest.InitializeQuest(session);
		Service<InventoryManager>().InitializeInventory(session);
		Phone();

		Map m = new Map { page = phone.mapContent };
		// Cave maps to the scene Cave01, which the travel check expects to become active.
		m.page.AddComponent<MapContentScript>().locationToSceneMapping = new[] {
			new LocationSceneMapping { location = Location.Beach, sceneName = "OceanLake01" },
			new LocationSceneMapping { location = Location.Swamp, sceneName = "Swamp_01" },
			new LocationSceneMapping { location = Location.Cave, sceneName = "Cave01" },
			new LocationSceneMapping { location = Location.River, sceneName = "River" } };
		foreach (Location location in new[] { Location.Swamp, Location.River })
		{
			GameObject button = Child(m.page, location.ToString(), typeof(MapGazeEventButton), typeof(BoxCollider));
			button.GetComponent<MapGazeEventButton>().location = location;
			// Swamp, River and Cave sit at separate spots (x -50, x 50, y 50), so the gaze hits
			// one at a time.
			button.transform.localPosition = new Vector3(location == Location.Swamp ? -50f : 50f, 0f, 0f);
			button.AddComponent<MapLabelButton>();
			Child(button, "Label");
		}
		m.swampButton = m.page.transform.Find("Swamp").GetComponent<MapGazeEventButton>();
		m.swamp = m.swampButton.GetComponent<Collider>();
		m.swampLabel = m.swampButton.transform.Find("Label").gameObject;
		m.river = m.page.transform.Find("River").GetComponent<Collider>();

		m.buyPage = Page("BuyLake");
		m.buyLake = m.buyPage.AddComponent<BuyLakeGUI>();
		m.buy = Child<BuyLakeButton>(m.buyPage, "BuyButton");
		Child(m.buy.gameObject, "ButtonImage", typeof(Image));
		Child(m.buy.gameObject, "TextButtonInfo", typeof(Text));
		Child(m.buyPage, "InfoText", typeof(Text));
		GameObject tag = Child(m.buyPage, "PriceTag");
		Child(tag, "TextPrice", typeof(Text));
		Child(tag, "TextPriceShadow", typeof(Text));
		Child(Child(m.buyPage, "Balance"), "TextBalance", typeof(Text));

		m.cave = Child<FishODexIAPGazeEventButton>(m.page, "Cave");
		m.cave.location = Location.Cave;
		m.cave.transform.localPosition = new Vector3(0f, 50f, 0f);
		m.cave.content = m.buyPage;
		m.cave.itemID = "cave";
		// No quest state disables or wobbles the Cave here; the travel test sets
		// disabledQuestStates on the open copy itself.
		m.cave.disabledQuestStates = m.cave.wobblingQuestStates = new string[0];
		foreach (string n in new[] { "Label", "PriceLabel", "CatchLabel" })
			Child(m.cave.gameObject, n, typeof(Text));
		Child(Child(m.cave.gameObject, "InfoBackground", typeof(Image)), "InfoLabel", typeof(Text));
		foreach (string n in new[] { "Coin", "Pin", "Line" })
			Child(m.cave.gameObject, n);

		// Opening the spawner shows the map page; the returned Map holds the open copy's parts,
		// with swampButton left unset.
		Select(spawner);
		Frames(2);
		return new Map { page = Shown(m.page), buyPage = Shown(m.buyPage), swampLabel = Shown(m.swampLabel), swamp = Shown(m.swamp), river = Shown(m.river),
			cave = Shown(m.cave), buyLake = Shown(m.buyLake), buy = Shown(m.buy) };
	}

	/// <summary>
	/// Find takes a slash path relative to the parent; the part must exist and hold a Text.
	/// </summary>
	static string Text(Component parent, string path)
	{
		return parent.transform.Find(path).GetComponent<Text>().text;
	}

	[Fact]
	public void MapEnablesLicensedLakesSellsALockedOneAndTravels()
	{
		// 350 coins against the 300 price, so buying leaves 50.
		Map map = OpenMap("GoToCave01", 350);
		Inventory inventory = Service<InventoryManager>().Inventory;
		Assert.True(map.page.activeSelf);
		Assert.True(map.swamp.enabled && map.swampLabel.activeSelf);
		// River has no licence, so its collider is off and the gaze can't hit it.
		Assert.False(map.river.enabled);
		Assert.Equal("300", Text(map.cave, "PriceLabel"));

		Select(map.cave);
		Frames(2);
		Assert.True(map.buyPage.activeSelf);
		Assert.False(map.page.activeSelf);
		Assert.Equal(Location.Cave, map.buyLake.mapLocation);
		Assert.Equal(("300", "350"), (Text(map.buyLake, "PriceTag/TextPrice"), Text(map.buyLake, "Balance/TextBalance")));

		// Buying takes the price, adds the licence and returns from the buy page to the map.
		Select(map.buy);
		Assert.Equal(50, inventory.Money);
		Assert.Contains(Location.Cave, inventory.Licenses);
		Assert.True(map.page.activeSelf);
		Assert.False(map.buyPage.activeSelf);
		Frames(2);
		Assert.Equal("1/10", Text(map.cave, "CatchLabel"));
		Assert.False(map.cave.transform.Find("PriceLabel").gameObject.activeSelf);

		// The bought lake takes the player there, and the quest moves on to a state the closed
		// phone's lake buttons would be disabled in.
		map.cave.disabledQuestStates = new[] { "CatchCave01" };
		// Selecting the bought lake loads Cave01 through the location-to-scene mapping.
		Select(map.cave);
		Assert.Equal("Cave01", SceneManager.GetActiveScene().name);
		// The quest state is checked after EnterGamePlayScene is made in the loaded scene.
		Make<EnterGamePlayScene>("EnterGamePlayScene");
		Assert.Equal("CatchCave01", Service<Quest>().CurrentState.Id);
	}

	/// <summary>
	/// One case has too little money (299 for a 300 price); the other has a quest state in which
	/// the Cave isn't sold yet, despite 1000 coins. Both leave money and licences unchanged and the
	/// buy page open.
	/// </summary>
	[Theory]
	[InlineData("GoToCave01", 299, "Not enough coins")]
	[InlineData("CatchSwamp01", 1000, "Not available yet")]
	public void LakeLicenceIsRefusedWhenUnaffordableOrNotYetAvailable(string questState, int money, string reason)
	{
		Map map = OpenMap(questState, money);
		Select(map.cave);
		Frames(2);
		Assert.Equal(reason, Text(map.buy, "TextButtonInfo"));

		Select(map.buy);
		Inventory inventory = Service<InventoryManager>().Inventory;
		Assert.Equal(money, inventory.Money);
		Assert.DoesNotContain(Location.Cave, inventory.Licenses);
		Assert.True(map.buyPage.activeSelf);
	}

	[Fact]
	public void CatchDisplayMissionLogButtonOpensThePhonesMissionLog()
	{
		Registry(FishType.PunkPike);
		Service<Quest>().InitializeQuest(null);
		Service<InventoryManager>().InitializeInventory(null);
		Phone();
		GameObject root = new GameObject("CatchDisplay");
		// The display is built inactive and switched on only once every part, and the CatchDisplay
		// itself, exists.
		root.SetActive(false);
		GameObject canvas = Child(root, "Canvas", typeof(Canvas));
		GameObject progress = Child(canvas, "MissionProgress", typeof(CatchDisplayMissionProgress));
		foreach (string card in new[] { "MissionCardTop", "MissionCardBottom" })
		{
			GameObject c = Child(progress, card, typeof(CatchDisplayMissionCard));
			Child(c, "Headline", typeof(Text));
			Child(c, "Label", typeof(Text));
			Child(c, "Done");
		}
		ButtonEffect missionButton = Child<ButtonEffect>(progress, "MissionLogButton");
		// Splitting on spaces gives one Text child per name.
		foreach (string n in "TextFishName TextFishNameShadow HeadlineRecord TextRecordWeight TextWeight TextValue TextNewRecord TextBalance".Split(' '))
			Child(canvas, n, typeof(Text));
		Child(canvas, "Shine", typeof(Image), typeof(CatchDisplayBgRays));
		Child(canvas, "ButtonKeep", typeof(ButtonEffect));
		for (int i = 1; i <= 3; i++)
		{
			Child(canvas, "RecordStar" + i);
			Child(root, "StarOutline" + i);
			Child(root, "Star" + i, typeof(CatchDisplayStar));
			Child(root, "ParticleStar" + i, typeof(ParticleSystem));
		}
		Child(root, "FishHolder", typeof(FishDisplay));
		Child(root, "StarExplosion", typeof(ParticleSystem));
		root.AddComponent<CatchDisplay>().centerCamera = Make<Camera>("Camera");
		root.SetActive(true);
		Frames();

		// The catch is dispatched on SinkerCasting's static signal, which the display hears.
		SinkerCasting.CatchFishSignal.Dispatch(Caught(FishType.PunkPike, 1f));
		Assert.True(root.activeSelf && missionButton.gameObject.activeInHierarchy);
		// A press right after the catch opens no phone.
		Select(missionButton);
		Assert.Null(Object.FindObjectOfType<FishODex>());

		// After five seconds of frames (50 × 0.1 s), the same press opens the phone on its mission
		// log and hides the catch display.
		Frames(50, 0.1f);
		Select(missionButton);
		Assert.True(Shown(phone.missionLogContent).activeSelf);
		Assert.False(Shown(phone.mapContent).activeSelf);
		Assert.False(root.activeSelf);
	}
}
