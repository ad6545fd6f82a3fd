/*
 * Checks, each on the fresh world GameTest builds, that injected components share one instance per
 * service and signal, that a listener's effects are seen during a dispatch, that CSV tables and
 * localization load and fall back as the game expects, and that child lookups follow
 * slash-separated paths.
 */
using System;
using System.IO;
using System.Linq;
using CakewalkIoC.Injection;
using DarkTonic.MasterAudio;
using RGCommon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests : GameTest
{
	/// <summary>
	/// Set by the listener-removal test and read by HidePhone, which that test adds to a static
	/// signal before the phone exists.
	/// </summary>
	FishODex phone;

	[Fact]
	public void ComponentsShareTheServicesAndHearEachOthersSignals()
	{
		GameObject rig = new GameObject("Rig");
		// The rig stays inactive and both components are injected by hand, so the instances
		// compared below come from Inject.
		rig.SetActive(false);
		SinkerCasting casting = rig.AddComponent<SinkerCasting>();
		TensionMeter meter = rig.AddComponent<TensionMeter>();
		casting.Inject();
		meter.Inject();
		Assert.Same(casting.Quest, meter.Quest);
		Assert.Same(casting.FishingRodSignal, meter.FishingRodSignal);

		// RodSwosh's [Dependency] is private; it whooshes only while the rod is visible.
		RodSwosh swosh = Make<RodSwosh>("Rod");
		// Counting from here, and skipping this many at the end, keeps sounds played before the
		// swings out of both checks.
		int played = MasterAudio.Played.Count;
		casting.FishingRodSignal.Dispatch(FishingRodEventType.HideRod);
		// Each swing moves the rod 40 units, one unit per frame at the default step of 1/60 s.
		Action swing = () => { for (int i = 0; i < 40; i++) { swosh.transform.position += Vector3.right; Frames(); } };
		swing();
		Assert.Equal(played, MasterAudio.Played.Count);
		casting.FishingRodSignal.Dispatch(FishingRodEventType.VisibleRod);
		swing();
		Assert.Contains(MasterAudio.Played.Skip(played), s => s.Name == "WhooshCastReel2");
	}

	[Fact]
	public void APropertyDeclaredInASubclassIsFilled()
	{
		// Both members are declared on the subclasses themselves; each must be the container's one
		// instance of its type.
		Assert.Same(Service<UIDisplayEvent>(), Make<LaunchShopGUIButton>("Shop").UIDisplaySignal);
		Assert.Same(Service<GameSession>(), Make<ReturnToDocksButton>("Back").gameSession);
	}

	void HidePhone()
	{
		phone.gameObject.SetActive(false);
	}

	[Fact]
	public void AListenerRemovedDuringADispatchIsNotCalled()
	{
		// Added before the phone is made, so it sits ahead of the phone's own listener on this
		// signal.
		FishODexCloseButton.SelectSignal.AddListener(HidePhone);
		phone = Make<FishODex>("Phone");
		int removes = 0;
		// Counts any UIDisplayEvent dispatch; a count of zero shows the phone's Close never ran.
		Service<UIDisplayEvent>().AddListener(e => removes++);
		// HidePhone runs first: the phone's OnDisable takes its Close off the signal being dispatched.
		FishODexCloseButton.SelectSignal.Dispatch();
		Assert.False(phone.gameObject.activeSelf);
		Assert.Equal(0, removes);
	}

	[Fact]
	public void CSVTableReadsQuotedCommasEmptyCellsAndHeaders()
	{
		CSVTable strings = new CSVTable();
		strings.LoadFromResources("Strings/en/Strings");
		// Single throws when the key is missing or appears twice, so the row is known to be
		// unique.
		CSVTable.Row endGame = Enumerable.Range(0, strings.NumRows).Select(strings.GetRow).Single(r => r.GetColumn(0) == "GUI_EndGameText");
		Assert.Equal("You caught {0} of {1} kinds of fish, and {2} of your records have three stars!", endGame.GetColumn(1));

		CSVTable quest = new CSVTable();
		quest.LoadFromResources("Quest/QuestLine");
		CSVTable.Row intro = quest.GetRow(0);
		Assert.Equal("Tutorial01", intro.GetColumn("NextId"));
		Assert.Equal(0, intro.GetColumnInt("Count"));
		Assert.False(intro.HasValue(2));
		Assert.False(intro.NotEmpty("LicenseReward"));
		// An unknown column reads as empty here, while GetColumn below throws for it.
		Assert.False(intro.NotEmpty("NoSuchColumn"));
		Assert.True(intro.GetColumnBool("Notification"));
		Assert.Throws<ArgumentException>(() => intro.GetColumn("NoSuchColumn"));
	}

	[Fact]
	public void AMissingTableThrowsAndLocalizationFallsBackToEnglish()
	{
		Assert.Throws<FileNotFoundException>(() => new CSVTable().LoadFromResources("Strings/xx/Strings"));
		Localization localization = Service<Localization>();
		// The failed load above shows there is no "xx" table, so SetLanguage falls back to
		// English.
		localization.SetLanguage("xx");
		Assert.Equal("en", localization.CurrentLanguangId);
		Assert.Equal("Next up", localization.GetString("GUI_NextMissionTitle"));
	}

	[Fact]
	public void FindFollowsAChildPath()
	{
		GameObject root = new GameObject("Root"), a = new GameObject("a"), b = new GameObject("b");
		a.transform.SetParent(root.transform, false);
		b.transform.SetParent(a.transform, false);
		Text text = b.AddComponent<Text>();
		Image holder = root.AddComponent<Image>();
		// Paths are taken relative to the holder's object; a missing step, or a component absent
		// from the end object, gives null.
		Assert.Same(text, Find.ComponentOnChild<Text>(holder, "a/b"));
		Assert.Same(b, Find.ChildByName(holder, "a/b"));
		Assert.Null(Find.ComponentOnChild<Text>(holder, "a/c"));
		Assert.Null(Find.ComponentOnChild<Image>(holder, "a/b"));
	}
}
