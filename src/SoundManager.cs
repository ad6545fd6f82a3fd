/*
 * Routes gameplay and UI signals to MasterAudio cues and keeps the master mixer's mute state.
 * Start injects the two dependency signals, restores the saved mute flags into the mixer,
 * subscribes a handler to each signal and moves to the default snapshot; OnDestroy removes the
 * same set of listeners. Fish events set capturedFish and fishOnAndStruggling, which rod events
 * and the per-frame pitch ramp then read. Settings-screen signals mute or unmute through the mixer
 * and save or reload the flags from PlayerPrefs, and the static flags let other code read the
 * current state.
 */
using UnityEngine.Audio;
using UnityEngine;
using CakewalkIoC.Injection;
using DarkTonic.MasterAudio;

public class SoundManager : MonoBehaviour {

    [Dependency]
    public FishingRodEvent FishingRodSignal { get; set; }
    [Dependency]
    public FishODexEvent FishODexSignal { get; set; }

    //Persistant sound settings that can be set and loaded at run time
    public static bool MusicMuted { get; private set; }
    /// <summary>
    /// Like MusicMuted, this is assigned only by its setter method, so it matches what was last
    /// written to the mixer; being static, it reflects whichever SoundManager set it last.
    /// </summary>
    public static bool SoundsMuted { get; private set; }
    /// <summary>
    /// These PlayerPrefs keys hold 1 for muted and 0 for unmuted; renaming them makes earlier saved
    /// settings unreadable, and loading then falls back to unmuted.
    /// </summary>
    const string PERSIST_KEY_MUSIC_MUTED = "MusicMuted";
    const string PERSIST_KEY_SOUND_MUTED = "SoundMuted";

    /// <summary>
    /// These are names of exposed parameters on MasterMixer and must match the mixer asset's
    /// exposed names, or SetFloat changes nothing.
    /// </summary>
    const string MIXER_KEY_MUSIC = "MusicVolume";
    const string MIXER_KEY_SOUND1 = "Sound1Volume";
    const string MIXER_KEY_SOUND2 = "Sound2Volume";

    /// <summary>
    /// The default snapshot is applied at Start and again when the FishODex closes; UIMixerSnapshot
    /// is applied while it is open.
    /// </summary>
    public AudioMixerSnapshot mixerSnapshot;
    public AudioMixerSnapshot UIMixerSnapshot;
	public AudioMixer MasterMixer;
    /// <summary>
    /// Set on CaptureBegin and cleared on CaptureEnd, so StartReelInWithFish can attach the surface
    /// sound to the fish currently hooked.
    /// </summary>
    private Fish capturedFish;

    /// <summary>
    /// True from CaptureStruggle until CaptureFatigue, PullUpFromWater or EscapeHook;
    /// UpdateStrugglePitch reads it every frame to pick which way to ramp.
    /// </summary>
    bool fishOnAndStruggling;

    /// <summary>
    /// The current pitches start at 0 and are clamped into range on the first Update. Steps are per
    /// frame, not scaled by time, so the ramps run faster at higher frame rates. While struggling,
    /// the fight pitch climbs from 1.0 by 0.06 a frame and reaches the 2.0 cap after 17 frames (1.0
    /// + 17 × 0.06 = 2.02, clamped).
    /// </summary>
    float 
        struggleCurrentPitch, 
        reelInCurrentPitch,
        strugglePitchIncrease = 0.06f, 
        struggleDefaultPitch = 1.0f, 
        struggleMaxPitch = 2.0f, 
        reelInPitchChange = 0.4f, 
        reelInDefaultPitch = 1.0f, 
        reelInMinPitch = 0.8f;

    void Start()
    {
		// This must run first, because FishingRodSignal and FishODexSignal are filled by injection
		// and are dereferenced below.
		this.Inject();

        // Restores the mute flags into MasterMixer before any cue plays, so MasterMixer must be
        // assigned in the scene.
        LoadPersistantSettings();

        //Set up subscribes to signals
        FishingRodSignal.AddListener(OnFishingRodSignal);
        // Each listener added here has a matching RemoveListener in OnDestroy; keep the two lists
        // in step when adding or removing a signal.
        FishBehavior.FishSignal.AddListener(OnFishSignal);
        CatchDisplay.CatchDisplaySignal.AddListener(OnCatchDisplay);
        FishingLine.ReelInDoneSignal.AddListener(OnReelInDone);
        Bobber.bobberHitWaterSignal.AddListener(OnBobberHitWaterSignal);
        TensionMeter.TensionMeterSignal.AddListener(OnTensionmeterSingal);
        FishODexSignal.AddListener(OnFishODexSignal);
        WaterDropper.HitWaterSignal.AddListener(OnDropHitWater);
        BuyableItem.BuyableItemSignal.AddListener(OnBuyableItemInteraction);
        FishODexCallNotification.CallSignal.AddListener(OnFishODexCall);
        FishODex.SoundSignal.AddListener(OnFishOPedia);
        SettingsScreen.SoundSettingsSignal.AddListener(OnSoundManagerSignal);
        SinkerCasting.ReenableBaitNotification.AddListener(OnReenableBait);
        EndGamePopup.ShowNotification.AddListener(OnEndGamePopupNotification);
        SinkerCasting.FishingRodSoundSignal.AddListener(OnFishingRodSoundSignal);


        //intial state
        fishOnAndStruggling = false;
        
        // Set the initial state of the mixer
        if (mixerSnapshot != null)
        {
            // A near-instant 0.01 s transition so the scene starts from the default mix.
            mixerSnapshot.TransitionTo(0.01f);
        }
        else
        {
            Debug.LogWarning("No mixer AudioMixerSnapshot set in scene!");
        }
    }

    /// <summary>
    /// Only Select and Close have cues; other FishODexSoundEventType values play nothing.
    /// </summary>
    private void OnFishOPedia(FishODexSoundEventType e)
    {
        switch (e)
        {
            case FishODexSoundEventType.Select:
                PlaySound("UiSoundKlick");
                break;
            case FishODexSoundEventType.Close:
                PlaySound("Uidecline");
                break;
        }
    }

    /// <summary>
    /// Starts the ring when a call begins, and fades every playing RingTone over 0.3 s when it
    /// ends.
    /// </summary>
    private void OnFishODexCall(Transform trans, bool calling)
    {
        if (calling)
        {
            PlaySound("RingTone");
        }
        else
        {
            FadeOutSound("RingTone", 0.3f);
        }
    }

    /// <summary>
    /// Handles shop events for every item, unlike BaitJar, which filters by id. ShowItem plays a
    /// per-type select cue, ItemPurchased plays Buy plus a per-type cue, and PutBackItem plays
    /// Uidecline plus a per-type cue. Bait shares the bobber cues, and item types outside the four
    /// listed add nothing.
    /// </summary>
    private void OnBuyableItemInteraction(string itemId, BuyableItemEventType eventType, BuyableItem.ItemType itemType)
    {
        switch (eventType)
        {
            case BuyableItemEventType.ShowItem:
                if (itemType == BuyableItem.ItemType.Rod)
                {
                    PlaySound("RodSelect");
                }
                else if (itemType == BuyableItem.ItemType.Reel)
                {
                    PlaySound("ReelSelect");
                }
                else if (itemType == BuyableItem.ItemType.Bobber)
                {
                    PlaySound("BobberSelect");
                }
                else if (itemType == BuyableItem.ItemType.Bait)
                {
                    PlaySound("BobberSelect");
                }
                break;
            case BuyableItemEventType.ItemPurchased:
                PlaySound("Buy");

                if (itemType == BuyableItem.ItemType.Rod)
                {
                    PlaySound("RodDecline");
                }
                else if (itemType == BuyableItem.ItemType.Reel)
                {
                    PlaySound("ReelDecline");
                }
                else if (itemType == BuyableItem.ItemType.Bobber)
                {
                    PlaySound("BobberSelect");
                }
                else if (itemType == BuyableItem.ItemType.Bait)
                {
                    PlaySound("BobberSelect");
                }
                break;
            case BuyableItemEventType.PutBackItem:

                PlaySound("Uidecline");

                if (itemType == BuyableItem.ItemType.Rod)
                {
                    PlaySound("RodDecline");
                }
                else if (itemType == BuyableItem.ItemType.Reel)
                {
                    PlaySound("ReelDecline");
                }
                else if (itemType == BuyableItem.ItemType.Bobber)
                {
                    PlaySound("BobberDecline");
                }
                else if (itemType == BuyableItem.ItemType.Bait)
                {
                    PlaySound("BobberDecline");
                }
                break;
        }
    }

    /// <summary>
    /// The parameter shadows the component's own transform, so the drip plays at the drop's
    /// position, not at the manager's.
    /// </summary>
    void OnDropHitWater(Transform transform)
    {
        MasterAudio.PlaySound3DAtTransform("WaterDripCave", transform);
    }

    void OnReenableBait()
    {
        PlaySound("BaitDrop");
    }

	// Update is called once per frame
	void Update () {
        UpdateStrugglePitch();
	}

    /// <summary>
    /// While a fish struggles, the fight pitch rises toward 2.0 and the reel-with-fish pitch falls
    /// by 0.4 a frame, so from 1.0 it hits the 0.8 floor in one frame (0.6 clamped up). Otherwise
    /// the fight pitch snaps back to 1.0 and the reel-in pitch climbs back, 0.8 to 1.0 in one
    /// frame.
    /// </summary>
    void UpdateStrugglePitch()
    {
        if (fishOnAndStruggling)
        {
            struggleCurrentPitch = Mathf.Clamp(struggleCurrentPitch + strugglePitchIncrease, struggleDefaultPitch, struggleMaxPitch);
            reelInCurrentPitch = Mathf.Clamp(reelInCurrentPitch - reelInPitchChange, reelInMinPitch, reelInDefaultPitch);
        }else
        {
            struggleCurrentPitch = struggleDefaultPitch;
            reelInCurrentPitch = Mathf.Clamp(reelInCurrentPitch + reelInPitchChange, reelInMinPitch, reelInDefaultPitch);
        }
        
        // Pitch is pushed every frame even when neither sound is playing; the true flag with an
        // empty variation name targets all variations of the group.
        MasterAudio.ChangeVariationPitch("ReelInFishFight", true, string.Empty, struggleCurrentPitch);
        MasterAudio.ChangeVariationPitch("ReelInWithFish", true, string.Empty, reelInCurrentPitch);
    }

    /// <summary>
    /// Closes out any reel-in: fades both reel loops and both fish sounds, then plays the latch.
    /// </summary>
    private void OnReelInDone(bool fishOnHook)
    {
        FadeOutSound("ReelIn", 0.1f);
        FadeOutSound("ReelInWithFish", 0.1f);
        FadeOutSound("FishSound", 0.3f);
        FadeOutSound("FishOnSurface", 0.1f);
        PlaySound("LatchReelInDone");
    }

    /// <summary>
    /// Skip fades the board cues that may still be sounding; KeepButton and the Shine events are
    /// silent.
    /// </summary>
    private void OnCatchDisplay(CatchDisplayEventType type)
    {
        switch (type)
        {
            case CatchDisplayEventType.Show:
                PlaySound("ScoreBoardWhoosh02");
                PlaySound("WoodBoardImpact");
                break;
            case CatchDisplayEventType.StartCountUp:
                PlaySound("ScoreBoardCounter");
                break;
            case CatchDisplayEventType.Record:
                PlaySound("TestBoardEventNewHighScore");
                break;
            case CatchDisplayEventType.Star1:
                PlaySound("ScoreBoardStar");
                PlaySound("ScoreBoardChimes");
                break;
            case CatchDisplayEventType.Star2:
                PlaySound("ScoreBoardStar02");
                PlaySound("ScoreBoardChimes");
                break;
            case CatchDisplayEventType.Star3:
                PlaySound("ScoreBoardStar03");
                PlaySound("ScoreBoardChimes");
                PlaySound("TestBoardEventHighScoreMusic");
                break;
            case CatchDisplayEventType.Skip:
                FadeOutSound("WoodBoardImpact", 0.3f);
                FadeOutSound("ScoreBoardWhoosh01", 0.3f);
                FadeOutSound("ScoreBoardWhoosh02", 0.3f);
                FadeOutSound("ScoreBoardCounter", 0.3f);
                FadeOutSound("TestBoardEventNewHighScore", 0.3f);
                break;
            case CatchDisplayEventType.KeepButton:
                break;
            case CatchDisplayEventType.DiscardButton:
                PlaySound("Uidecline");
                break;
            case CatchDisplayEventType.Hide:
                PlaySound("UiSoundPowerOff");
                break;
            case CatchDisplayEventType.Shine1:
                break;
            case CatchDisplayEventType.Shine2:
                break;
            case CatchDisplayEventType.Shine3:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// fish is dereferenced before the switch, so every event, CaptureEnd included, must carry a
    /// non-null fish.
    /// </summary>
    private void OnFishSignal(FishEventType type, Fish fish)
    {
        Transform fishTransform = fish.gameObject.transform;

        switch (type)
        {
            
            case FishEventType.Nibble:
                MasterAudio.PlaySound3DAtTransform("Nibble", fishTransform);
                break;
            case FishEventType.Hook:
                MasterAudio.PlaySound3DAtTransform("FishHook", fishTransform);
                MasterAudio.PlaySound3DAtTransform("FishSplashHook", fishTransform);
                break;
            case FishEventType.CaptureBegin:
                capturedFish = fish;
                break;
            case FishEventType.CaptureStruggle:
                // Turns on the pitch ramp and swaps the surface sound for the fight loop plus a
                // fish sound.
                fishOnAndStruggling = true;

                PlaySound("ReelInFishFight");
                // PlaySound3DAtTransform places a cue where the fish is at that moment, while
                // PlaySound3DFollowTransform keeps tracking the fish as it moves.
                MasterAudio.PlaySound3DFollowTransform("FishSound", fishTransform);
                FadeOutSound("FishOnSurface", 0.3f);
                break;
            case FishEventType.CaptureFatigue:
                // Stops the ramp so UpdateStrugglePitch eases the pitches back to default, and
                // fades the fight sounds.
                fishOnAndStruggling = false;
                FadeOutSound("FishSound", 0.3f);
                FadeOutSound("ReelInFishFight", 0.3f);
                break;
            case FishEventType.PullUpFromWater:
                fishOnAndStruggling = false;
                MasterAudio.PlaySound3DAtTransform("Splash01", fishTransform);
                FadeOutSound("FishSound", 0.3f);
                FadeOutSound("FishOnSurface", 0.3f);
                PlaySound("FishShake");
                break;
            case FishEventType.CaptureEnd:
                // Cleared so a later StartReelInWithFish with no new capture skips the surface
                // sound.
                capturedFish = null;
                break;
            // A lost fish resets the ramp and fades every fish-related loop after the snap cues.
            case FishEventType.EscapeHook:
                fishOnAndStruggling = false;
                PlaySound("latch");
                PlaySound("string_snap");

                FadeOutSound("FishSound", 0.3f);
                FadeOutSound("ReelInFishFight", 0.3f);
                FadeOutSound("FishOnSurface", 0.3f);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// StartCasting and ReleaseLine are silent here; cast sounds come from OnFishingRodSoundSignal
    /// instead.
    /// </summary>
    private void OnFishingRodSignal(FishingRodEventType type )
    {

        switch (type) { 
            case FishingRodEventType.StartCasting:

                break;
            case FishingRodEventType.ReleaseLine:


                break;
            case FishingRodEventType.StartReelInWithFish:
                // capturedFish is null before any CaptureBegin and after CaptureEnd; the reel loop
                // still plays either way.
                if (capturedFish != null)
                {
                    MasterAudio.PlaySound3DFollowTransform("FishOnSurface", capturedFish.transform);
                }
                PlaySound("ReelInWithFish");
                break;
            case FishingRodEventType.StartReelInWithoutFish:
                PlaySound("ReelIn");
                // Fades any lingering fight loop, since reeling without a fish means there is no
                // fight.
                FadeOutSound("ReelInFishFight", 0.3f);
                break;
            case FishingRodEventType.StartAutoReelIn:
                // Auto reel-in fades the fish-related reel sounds but leaves ReelIn and FishSound
                // playing.
                FadeOutSound("ReelInWithFish", 0.1f);
                FadeOutSound("FishOnSurface", 0.3f);
                FadeOutSound("ReelInFishFight", 0.3f);
                break;
            case FishingRodEventType.StopReelIn:
                // StopReelIn fades the reel loops and the surface sound but not FishSound or the
                // fight loop, which fish events control.
                FadeOutSound("ReelIn", 0.1f);
                FadeOutSound("ReelInWithFish", 0.1f);
                FadeOutSound("FishOnSurface", 0.3f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every cast stage plays the latch click. The simple and advanced casts add line-out sounds,
    /// which OnBobberHitWaterSignal fades when the bobber lands.
    /// </summary>
    private void OnFishingRodSoundSignal(FishingRodSoundEventType type)
    {

        switch (type)
        {
            case FishingRodSoundEventType.StartPreCasting:
                PlaySound("LatchReelInDone");

                break;
            case FishingRodSoundEventType.StartCastingSimple:
                PlaySound("WhooshCastReel2");
                PlaySound("CastReelOut");
                PlaySound("LatchReelInDone");
                break;

            case FishingRodSoundEventType.ReleaseLineAdvanded:
                PlaySound("LatchReelInDone");
                PlaySound("CastReelOutAdvanced");

                break;
            case FishingRodSoundEventType.AbortCasting:
                PlaySound("LatchReelInDone");

                break;      

            default:
                break;
        }
    }
    /// <summary>
    /// The creak loops from StartCreeking until StopCreeking; Full plays nothing.
    /// </summary>
    private void OnTensionmeterSingal(TensionMeter.TensionMeterEventType type)
    {
        switch (type)
        {
            case TensionMeter.TensionMeterEventType.StartCreeking:
                PlaySound("Creak_test_02");
                break;
            case TensionMeter.TensionMeterEventType.StopCreeking:
                 FadeOutSound("Creak_test_02", 0.3f);
                break;
            case TensionMeter.TensionMeterEventType.Full:

                break;
            default:
                break;
        }
        
    }
    
    /// <summary>
    /// Ends both line-out sounds started by casting, then splashes at the bobber's position.
    /// </summary>
    private void OnBobberHitWaterSignal(GameObject bobber)
    {
        FadeOutSound("CastReelOut", 0.1f);
        FadeOutSound("CastReelOutAdvanced", 0.1f);
        MasterAudio.PlaySound3DAtTransform("BobberHitWater", bobber.transform);
    }

    /// <summary>
    /// Open and Close bracket the FishODex. Open starts the static loop and switches to the UI
    /// snapshot over 0.2 s, and Close fades the static and returns to the default snapshot over 0.4
    /// s. The one-shots play at the given transform's position at volume scale 1.
    /// </summary>
    private void OnFishODexSignal(FishODexEventType eventType, Transform transform)
    {
        switch (eventType)
        {
            case FishODexEventType.Open:
                MasterAudio.PlaySound3DAtVector3AndForget("UiSoundPowerOn", transform.position, 1f, null);
                MasterAudio.PlaySound3DAtVector3AndForget("UiSoundstatic", transform.position, 1f, null);

                // Set the UI mixer snapshot
                if (UIMixerSnapshot != null)
                {
                    UIMixerSnapshot.TransitionTo(0.2f);
                }
                else
                {
                    Debug.LogWarning("No UIMixer AudioMixerSnapshot set in scene!");
                }
                break;
            case FishODexEventType.Close:

                MasterAudio.PlaySound3DAtVector3AndForget("UiSoundPowerOff", transform.position, 1f, null);
                FadeOutSound("UiSoundstatic", 0.3f);
                
                // Set the main mixer snapshot
                if (mixerSnapshot != null)
                {
                    mixerSnapshot.TransitionTo(0.4f);
                }
                else
                {
                    Debug.LogWarning("No mixer AudioMixerSnapshot set in scene!");
                }
                break;
            case FishODexEventType.ItemHover:
                MasterAudio.PlaySound3DAtVector3AndForget("UiSoundHoover", transform.position, 1f, null);

                break;
            case FishODexEventType.ItemSelect:
                MasterAudio.PlaySound3DAtVector3AndForget("UiSoundKlick", transform.position, 1f, null);


                break;
            case FishODexEventType.GoBack:
                PlaySound("Uidecline");
                break;
            case FishODexEventType.Scroll:
                PlaySound("WhooshCastReel2");

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only showing the popup plays cues; hiding it is silent.
    /// </summary>
    private void OnEndGamePopupNotification(bool show)
    {
        if (show)
        {
            PlaySound("Winning_game_music_stinger");
            PlaySound("test_board_event_new_high_score");
        }
    }

    /// <summary>
    /// Names passed here and to FadeOutSound are MasterAudio sound group names; they are plain
    /// strings, so a mistyped name is not caught at compile time.
    /// </summary>
    private void PlaySound(string name)
    {
        MasterAudio.PlaySound(name);
    }

    /// <summary>
    /// Fades every playing instance of the named group over fadeTime seconds.
    /// </summary>
    private void FadeOutSound(string name, float fadeTime)
    {
        MasterAudio.FadeOutAllOfSound(name, fadeTime);
    }

    private void ChangePlaylistByName(string name)
    {
        MasterAudio.ChangePlaylistByName(name);
    }

    /// <summary>
    /// Mirrors the subscriptions in Start one for one.
    /// </summary>
    void OnDestroy()
    {
        // Remove all signal listeners
        FishingRodSignal.RemoveListener(OnFishingRodSignal);
        FishBehavior.FishSignal.RemoveListener(OnFishSignal);
        CatchDisplay.CatchDisplaySignal.RemoveListener(OnCatchDisplay);
        FishingLine.ReelInDoneSignal.RemoveListener(OnReelInDone);
        Bobber.bobberHitWaterSignal.RemoveListener(OnBobberHitWaterSignal);
        TensionMeter.TensionMeterSignal.RemoveListener(OnTensionmeterSingal);
        FishODexSignal.RemoveListener(OnFishODexSignal);
        WaterDropper.HitWaterSignal.RemoveListener(OnDropHitWater);
        BuyableItem.BuyableItemSignal.RemoveListener(OnBuyableItemInteraction);
        FishODexCallNotification.CallSignal.RemoveListener(OnFishODexCall);
        FishODex.SoundSignal.RemoveListener(OnFishOPedia);
        SettingsScreen.SoundSettingsSignal.RemoveListener(OnSoundManagerSignal);
        SinkerCasting.ReenableBaitNotification.RemoveListener(OnReenableBait);
        EndGamePopup.ShowNotification.RemoveListener(OnEndGamePopupNotification);
        SinkerCasting.FishingRodSoundSignal.RemoveListener(OnFishingRodSoundSignal);

    }

    /// <summary>
    /// Mute and unmute reach the mixer at once but reach PlayerPrefs only on
    /// SavePersistantSettings. LoadPersistantSettings discards unsaved changes by reapplying the
    /// stored flags.
    /// </summary>
    private void OnSoundManagerSignal(SoundSettingsEventType type)
    {
        switch (type)
        {
            case SoundSettingsEventType.SavePersistantSettings:
                SavePersistantSettings();
                break;
            case SoundSettingsEventType.LoadPersistantSettings:
                LoadPersistantSettings();
                break;
            case SoundSettingsEventType.MuteMusic:
                SetMusicMuted(true);
                break;
            case SoundSettingsEventType.UnmuteMusic:
                SetMusicMuted(false);
                break;
            case SoundSettingsEventType.MuteSounds:
                SetSoundsMuted(true);
                break;
            case SoundSettingsEventType.UnmuteSounds:
                SetSoundsMuted(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Writes 1 or 0 per flag, the format LoadPersistantSettings expects.
    /// </summary>
    private void SavePersistantSettings()
    {
        PlayerPrefs.SetInt(PERSIST_KEY_MUSIC_MUTED, (MusicMuted) ? 1 : 0);
        PlayerPrefs.SetInt(PERSIST_KEY_SOUND_MUTED, (SoundsMuted) ? 1 : 0);
    }

    /// <summary>
    /// A missing key, or any stored value other than 1, reads as unmuted. With nothing saved both
    /// flags are false, so a first run plays everything.
    /// </summary>
    private void LoadPersistantSettings()
    {
        // default to on
        bool isMusicMuted = (PlayerPrefs.HasKey(PERSIST_KEY_MUSIC_MUTED) && PlayerPrefs.GetInt(PERSIST_KEY_MUSIC_MUTED) == 1);
        bool isSoundsMuted = (PlayerPrefs.HasKey(PERSIST_KEY_SOUND_MUTED) && PlayerPrefs.GetInt(PERSIST_KEY_SOUND_MUTED) == 1);
        SetMusicMuted(isMusicMuted);
        SetSoundsMuted(isSoundsMuted);
    }

    private void SetMusicMuted(bool isMuted)
    {
        MusicMuted = isMuted;
        // -80 dB silences the group and 0 dB passes it unattenuated; there is no partial volume.
        MasterMixer.SetFloat(MIXER_KEY_MUSIC, (isMuted) ? -80 : 0f);

    }

    private void SetSoundsMuted(bool isMuted)
    {
        SoundsMuted = isMuted;
        // Both sound groups are muted together, so one flag covers them.
        MasterMixer.SetFloat(MIXER_KEY_SOUND1, (isMuted) ? -80 : 0f);
        MasterMixer.SetFloat(MIXER_KEY_SOUND2, (isMuted) ? -80 : 0f);
    }
}
