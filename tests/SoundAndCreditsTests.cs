/*
 * Tests sound settings, event sounds, the credits screen and leaving a scene with saving.
 * SoundManager writes three volumes into an AudioMixer that Volumes reads back: -80 when muted, 0
 * when on. Restart and SavedMoney reset IoCContainer, so the services that follow are built again,
 * and the tests rely on them reading what the game saved before. Credits builds the credits scene
 * from Swamp_01 and returns its two text lines.
 */
using System.Linq;
using CakewalkIoC;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SoundAndCreditsTests : GameTest
{
	static AudioMixer StartSoundManager()
	{
		// A fresh mixer is handed to the SoundManager before its first frame and returned so the
		// test can read its volumes.
		AudioMixer mixer = new AudioMixer();
		Make<SoundManager>("SoundManager").MasterMixer = mixer;
		Frames();
		return mixer;
	}

	static float[] Volumes(AudioMixer mixer)
	{
		// Returns the music, Sound1 and Sound2 volumes in that order.
		return new[] { "MusicVolume", "Sound1Volume", "Sound2Volume" }.Select(k => { float v; mixer.GetFloat(k, out v); return v; }).ToArray();
	}

	// Leaves the settings page (null: quits the game on it), then tears the game down and starts it again.
	static AudioMixer Restart(SettingsScreen settings)
	{
		// With null, the game quits from the settings page. Otherwise the page is closed and the
		// Quit scene loaded for a frame; either way the frame loop and container are then reset
		// and a new sound manager started.
		if (settings == null)
			FrameLoop.Quit();
		else
		{
			settings.gameObject.SetActive(false);
			SceneManager.LoadScene("Quit");
			Frames();
		}
		FrameLoop.Reset();
		IoCContainer.Reset();
		return StartSoundManager();
	}

	// The settings page with its music and sounds switches side by side before the eyes.
	static SoundSettingsButton[] SettingsPage()
	{
		// The page stays inactive until both buttons exist. Music sits at x 0 and Sounds at x 50,
		// each 20 ahead with a 40-by-40 collider.
		GameObject page = new GameObject("Settings");
		page.SetActive(false);
		page.AddComponent<SettingsScreen>();
		SoundSettingsButton[] buttons = new[] { true, false }.Select(music =>
		{
			GameObject node = new GameObject(music ? "Music" : "Sounds");
			node.transform.SetParent(page.transform);
			SoundSettingsButton button = node.AddComponent<SoundSettingsButton>();
			button.transform.localPosition = new Vector3(music ? 0f : 50f, 0f, 20f);
			button.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
			button.musicBtn = music;
			button.selectedGlow = new GameObject("Glow").AddComponent<Image>();
			button.selectedGlow.transform.SetParent(button.transform);
			return button;
		}).ToArray();
		page.SetActive(true);
		return buttons;
	}

	static bool[] Glows(SoundSettingsButton[] page)
	{
		return page.Select(b => b.selectedGlow.gameObject.activeSelf).ToArray();
	}

	[Fact]
	public void SettingsSwitchesMuteAndUnmuteMusicAndSoundsKeptOverARestart()
	{
		AudioMixer mixer = StartSoundManager();
		SoundSettingsButton[] page = SettingsPage();
		// Both switches start on.
		Assert.Equal(new[] { true, true }, Glows(page));
		Select(page[0]);
		Select(page[1]);
		// Muting music and then sounds sets all three volumes to -80. Selecting sounds again
		// brings both sound volumes back to 0, so the sounds button drives Sound1 and Sound2
		// together.
		Assert.Equal(new[] { -80f, -80f, -80f }, Volumes(mixer));
		Select(page[1]);
		Assert.Equal(new[] { -80f, 0f, 0f }, Volumes(mixer));
		Assert.Equal(new[] { false, true }, Glows(page));

		mixer = Restart(page[0].GetComponentInParent<SettingsScreen>());
		// The muted music survives leaving the page and restarting.
		Assert.Equal(new[] { -80f, 0f, 0f }, Volumes(mixer));
		page = SettingsPage();
		Assert.Equal(new[] { false, true }, Glows(page));
		Select(page[0]);
		Select(page[1]);
		Assert.Equal(new[] { true, false }, Glows(page));
		mixer = Restart(null);
		// Swapping both switches, music on and sounds off, also survives quitting.
		Assert.Equal(new[] { 0f, -80f, -80f }, Volumes(mixer));
	}

	[Fact]
	public void GameEventsPlayTheirSounds()
	{
		// A new game's first state calls; the phone's call notification starts before the sound manager.
		Service<Quest>().InitializeQuest(null);
		// The phone exists before the sound manager starts.
		Transform phone = Make<FishODexCallNotification>("Phone").transform;
		phone.position = new Vector3(1, 2, 3);
		StartSoundManager();
		// Both recordings are cleared so only the sounds from the next frame and the dispatches
		// below are checked.
		MasterAudio.Played.Clear();
		MasterAudio.FadedOut.Clear();
		Frames();
		Service<FishODexEvent>().Dispatch(FishODexEventType.Open, phone);
		FishODex.SoundSignal.Dispatch(FishODexSoundEventType.Close);
		FishODexSpawner.FishODexSpawnSignal.Dispatch(FishODexSpawnContent.Map);
		CatchDisplay.CatchDisplaySignal.Dispatch(CatchDisplayEventType.Star3);
		Assert.Equal(new[] { "RingTone", "UiSoundPowerOn", "UiSoundstatic", "Uidecline", "ScoreBoardStar03", "ScoreBoardChimes", "TestBoardEventHighScoreMusic" }, MasterAudio.Played.Select(s => s.Name));
		// The second sound, UiSoundPowerOn, plays at the phone's position, and only RingTone is
		// faded out.
		Assert.Equal(phone.position, MasterAudio.Played[1].Position);
		Assert.Equal(new[] { "RingTone" }, MasterAudio.FadedOut);
	}

	// Credits left from Swamp_01: line A starts visible, line B below the lower bound.
	Text[] Credits()
	{
		SceneManager.LoadScene("Swamp_01");
		Frames();
		Select(Make<CreditsButton>("CreditsButton"));
		Assert.Equal("Credits", SceneManager.GetActiveScene().name);
		GameObject frame = new GameObject("Frame");
		// LowerBounds is never moved and stays at y 0, while UpperBounds is at y 2. Line A at y 1
		// is between them; line B at y -1 is below.
		GameObject upper = new GameObject("UpperBounds"), lower = new GameObject("LowerBounds"), lines = new GameObject("Lines");
		upper.transform.SetParent(frame.transform);
		lower.transform.SetParent(frame.transform);
		lines.transform.SetParent(frame.transform);
		upper.transform.position = new Vector3(0, 2, 0);
		Text[] text = new[] { 1f, -1f }.Select(y =>
		{
			Text t = new GameObject("Line").AddComponent<Text>();
			t.transform.SetParent(lines.transform);
			t.transform.position = new Vector3(0, y, 0);
			return t;
		}).ToArray();
		lines.AddComponent<CreditsScreen>();
		Make<InputManager>("Input");
		Frames();
		return text;
	}

	[Fact]
	public void CreditsScrollFadeAndGoBackToTheSceneBefore()
	{
		Text[] lines = Credits();
		// Line B starts inactive and fully transparent.
		Assert.Equal((true, false, 0f), (lines[0].gameObject.activeSelf, lines[1].gameObject.activeSelf, lines[1].color.a));

		// After 2.5 seconds (25 frames of 0.1) line B is fully shown and line A has faded out,
		// while the credits scene is still open.
		Frames(25, 0.1f);
		Assert.True(lines[1].gameObject.activeSelf);
		Assert.Equal(1f, lines[1].color.a, 2);
		Assert.Equal(0f, lines[0].color.a, 2);
		Assert.Equal("Credits", SceneManager.GetActiveScene().name);

		Frames(25, 0.1f);
		// After another 2.5 seconds the credits return to Swamp_01, the scene they were opened
		// from.
		Assert.Equal("Swamp_01", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void KeyLeavesTheCreditsEarly()
	{
		// Opened while the button is held: its release does not leave.
		Input.SetButton("Interact", true);
		Credits();
		Input.SetButton("Interact", false);
		Frames();
		Assert.Equal("Credits", SceneManager.GetActiveScene().name);
		// A press made after the credits opened, released over 2 frames, goes back to Swamp_01.
		Input.SetButton("Interact", true);
		Frames();
		Input.SetButton("Interact", false);
		Frames(2);
		Assert.Equal("Swamp_01", SceneManager.GetActiveScene().name);
	}

	static int SavedMoney(int sessionId)
	{
		// Resets the container so GameSession is read again. Returns -1 when no session with that
		// id was saved.
		IoCContainer.Reset();
		Session saved = Service<GameSession>().Sessions.FirstOrDefault(s => s.Id == sessionId);
		return saved == null ? -1 : saved.Inventory.Money;
	}

	[Theory]
	[InlineData("Swamp_01", 1, true, false)]
	[InlineData("Credits", 2, false, false)]
	[InlineData("TheDocks01", 3, true, true)]
	public void BackKeySavesThenGoesToTheDocksOrQuits(string scene, int sessionId, bool saves, bool quits)
	{
		// For example, Swamp_01 saves the 77 coins and goes to TheDocks01; Credits goes there
		// without saving; TheDocks01 saves and quits while staying on TheDocks01.
		Service<GameSession>().StartSession(sessionId);
		SceneManager.LoadScene(scene);
		Frames();
		Service<InventoryManager>().Inventory.Money = 77;
		Make<ApplicationEvent>("ApplicationEvent");
		Make<FishingGameBackButtonBehavior>("BackButton");
		Make<DayDreamApplicationExit>("Exit");
		Frames();
		// Escape is set for two frames and is not released within the test.
		Input.SetKey(KeyCode.Escape, true);
		Frames(2);
		Assert.Equal(quits, FrameLoop.HasQuit);
		Assert.Equal("TheDocks01", SceneManager.GetActiveScene().name);
		Assert.Equal(saves ? 77 : -1, SavedMoney(sessionId));
	}

	[Fact]
	public void ReturnToDocksButtonSavesAndLoadsTheDocks()
	{
		Service<GameSession>().StartSession(4);
		Frames();
		Service<InventoryManager>().Inventory.Money = 55;
		// Selecting the button both saves the 55 coins of session 4 and loads TheDocks01.
		Select(Make<ReturnToDocksButton>("ReturnToDocks"));
		Assert.Equal("TheDocks01", SceneManager.GetActiveScene().name);
		Assert.Equal(55, SavedMoney(4));
	}
}
