using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CatchDisplayEventType;

// J9: the catch display that a CatchDisplayHolder spawns, told of a catch by CatchFishSignal.
public class CatchDisplayTests : FishingScene
{
	readonly List<CatchDisplayEventType> shown = new List<CatchDisplayEventType>();
	CatchDisplay panel;

	Inventory Inventory { get { return Service<InventoryManager>().Inventory; } }

	Quest Scene(string state = "Tutorial02")
	{
		Quest quest = Game(state);
		Display(root);
		Transform canvas = root.GetComponentInChildren<CatchDisplayHolder>().CatchDisplayPrefab.transform.Find("Canvas");
		// These are set on the prefab before the frames in which the holder spawns its copy, so
		// the spawned panel's two buttons sit apart at these spots.
		canvas.Find("ButtonKeep").localPosition = new Vector3(-1f, -1f, 0f);
		canvas.Find("MissionProgress/MissionLogButton").localPosition = new Vector3(1f, -1f, 0f);
		Frames(2, Dt);
		panel = root.GetComponentInChildren<CatchDisplay>(true);
		// The listener is added only after the panel exists, so `shown` holds just the events of
		// the catches made in each test.
		CatchDisplay.CatchDisplaySignal.AddListener(shown.Add);
		return quest;
	}

	// A TinyWhite (0.1-0.6 kg; two stars above 0.4, three above 0.55, worth 5) of the given weight.
	void Catch(float weight)
	{
		Fish fish = Object.Instantiate(FishRegistry.Instance.GetFishPrefab(FishType.TinyWhite)).GetComponent<Fish>();
		fish.FishData = FishRegistry.Instance.GetFishDatabyType(FishType.TinyWhite);
		Frames(1, Dt);
		fish.weight = weight;
		SinkerCasting.CatchFishSignal.Dispatch(fish);
	}

	string Text(string path) { return panel.transform.Find("Canvas/" + path).GetComponent<Text>().text; }

	string Weight(float kilograms) { return Service<Localization>().FormatWeight(kilograms); }

	/// <summary>
	/// A key release jumps the reveal to its end; the tests that call this read the final stars and
	/// texts straight after.
	/// </summary>
	static void Skip() { InputManager.InputSignal.Dispatch(InputType.KeyUp); }

	[Fact]
	public void J9_ACatchIsCreditedRecordedStarredAndShownUntilKeepClosesIt()
	{
		Quest quest = Scene();
		Catch(0.5f);
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal(5, Inventory.Money);
		Assert.Equal(0.5f, Inventory.FishRecords[FishType.TinyWhite]);
		Assert.Equal("Tiny White", Text("TextFishName"));
		Assert.Equal("5", Text("TextBalance"));
		Assert.Equal("Catch any fish 1/1", Text("MissionProgress/MissionCardBottom/Label"));
		Assert.True(panel.transform.Find("Canvas/MissionProgress/MissionCardBottom/Done").gameObject.activeSelf);
		ButtonEffect keep = panel.transform.Find("Canvas/ButtonKeep").GetComponent<ButtonEffect>();
		// The first press comes while the reveal is running and leaves the panel open. The 250
		// frames then let the reveal finish.
		Select(keep);
		Assert.True(panel.gameObject.activeSelf);
		Frames(250, Dt);
		// 0.5 kg is above the 0.4 two-star limit but not above 0.55, so the reveal stops at Star2
		// and Shine2. Record follows because this is the species' first catch.
		Assert.Equal(new[] { Show, StartCountUp, Star1, Star2, Shine2, CatchDisplayEventType.Record }, shown);
		Assert.Equal(Weight(0.5f), Text("TextWeight"));
		Assert.Equal("New fish!", Text("TextNewRecord"));
		Assert.Equal("Tutorial02", quest.CurrentState.Id);
		Select(keep);
		Assert.False(panel.gameObject.activeSelf);
		// Skip(6) drops the six reveal events, so only what the closing press adds is compared.
		Assert.Equal(new[] { Hide, KeepButton }, shown.Skip(6));
		// The quest moves on only when Keep closes the panel, not at the catch itself.
		Assert.Equal("Tutorial03", quest.CurrentState.Id);
		// The 5 was credited at the catch, and closing with Keep adds nothing more.
		Assert.Equal(5, Inventory.Money);
	}

	[Fact]
	public void TheMissionLogButtonClosesThePanelAndOpensThePhonesMissionLog()
	{
		Scene("SaveMoney01");
		List<FishODexSpawnContent> opened = new List<FishODexSpawnContent>();
		FishODexSpawner.FishODexSpawnSignal.AddListener(opened.Add);
		Catch(0.5f);
		Skip();
		Assert.Equal("Coins 5/200", Text("MissionProgress/MissionCardBottom/Label"));
		ButtonEffect missionLog = panel.transform.Find("Canvas/MissionProgress/MissionLogButton").GetComponent<ButtonEffect>();
		Assert.True(missionLog.gameObject.activeInHierarchy);
		Select(missionLog);
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(new[] { FishODexSpawnContent.MissionLog }, opened);
	}

	// A second catch while the first is still being revealed shows its own stars and shine alone.
	[Fact]
	public void ASecondCatchWhileThePanelRevealsTheFirstShowsOnlyItsOwn()
	{
		Scene();
		Catch(0.56f);
		Frames(10, Dt);
		// Ten frames into the first reveal, its events are cleared so only the second catch's
		// events remain.
		shown.Clear();
		Catch(0.40f);
		Frames(400, Dt);
		// 0.40 kg is not above 0.4, so one star shows, although the first fish had three.
		Assert.Equal(new[] { Show, StartCountUp, Star1, Shine1 }, shown);
		Assert.Equal(1, Enumerable.Range(1, 3).Count(i => panel.transform.Find("Star" + i).localScale != Vector3.zero));
	}

	[Theory]
	[InlineData(0.40f, 1)]
	[InlineData(0.41f, 2)]
	[InlineData(0.55f, 2)]
	[InlineData(0.56f, 3)]
	public void StarsFollowTheSpeciesWeightLimits(float weight, int stars)
	{
		Scene();
		Catch(weight);
		Skip();
		Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => panel.transform.Find("Star" + i).localScale != Vector3.zero));
		Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => panel.transform.Find("Canvas/RecordStar" + i).gameObject.activeSelf));
		Assert.Equal(Weight(weight), Text("TextWeight"));
	}

	[Theory]
	[InlineData(0.3f, 0.5f, true, "Previous record", 0.3f, 0.5f)]
	[InlineData(0.5f, 0.3f, false, "Record", 0.5f, 0.5f)]
	public void TheRecordPerSpeciesKeepsTheHeaviestCatch(float first, float second, bool newRecord, string headline, float shownRecord, float kept)
	{
		Scene();
		Catch(first);
		Catch(second);
		Skip();
		Assert.Equal(kept, Inventory.FishRecords[FishType.TinyWhite]);
		// Both catches are one species, so only one new fish is counted, and 10 is two catches at
		// 5.
		Assert.Equal(1, Inventory.NumberOfNewFishes);
		Assert.Equal(10, Inventory.Money);
		Assert.Equal(headline, Text("HeadlineRecord"));
		Assert.Equal(Weight(shownRecord), Text("TextRecordWeight"));
		Assert.Equal(newRecord, panel.transform.Find("Canvas/TextNewRecord").gameObject.activeSelf);
		// When the catch is not a record, the text is emptied as well as hidden.
		Assert.Equal(newRecord ? "New record!" : "", Text("TextNewRecord"));
	}
}
