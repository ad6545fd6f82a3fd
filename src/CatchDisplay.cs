/*
 * Shows a caught fish on a world-space panel and plays a timed reveal. A catch signal snapshots
 * the fish's stats and places the panel in front of the camera. Show then schedules LeanTween
 * steps: the fish grows, the weight counts up, the stars fly in, the background rays appear, and a
 * new-fish or new-record text flashes. Every tween and delayed call hangs on this object, the fish
 * holder, the shine or a star, so StopTweens can cancel the whole sequence. While
 * transitionRunning is true, the buttons are ignored and a key-up jumps to the final state. The
 * keep or mission-log button removes the panel, and the next catch starts over with Reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CakewalkIoC.Signal;
using UnityEngine.UI;
using CakewalkIoC.Injection;
using RGCommon;

public class CatchDisplay : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners hear every stage of the sequence without a reference to the component:
    /// Show, StartCountUp, Star1 to Star3, Shine1 to Shine3, Record, Skip, KeepButton and Hide.
    /// </summary>
    public static Signal<CatchDisplayEventType> CatchDisplaySignal = new Signal<CatchDisplayEventType>();
    
    [Dependency]
    public InventoryManager InventoryMgr { get; set; }

    [Dependency]
    public UIDisplayEvent UIDisplaySignal { get; set; }

    [Dependency]
    public Quest Quest { get; set; }

    [Dependency]
    public Localization localization { get; set; }

    [Dependency]
    public RGOmniataTracking tracking { get; set; }

	/// <summary>
	/// CatchDisplayHolder assigns this right after instantiating the prefab;
	/// PositionCatchDisplayInFrontOfCamera reads only its yaw.
	/// </summary>
	public Camera centerCamera;

	public GameObject fishPrefab;
    private CatchDisplayMissionProgress missionProgress;
    private GameObject fishHolder;
    private GameObject displayFish;

    [Tooltip("How heigh above the water level should the catchdisplay spawn")]
    [Range (0f, 5f)]
    public float CatchDisplayHeightPosition = 1.9f;

    [Tooltip("Distance factor for the spawn point.")]
    [Range (1f, 5f)]
    public float SpawnDistanceFactor = 4.0f;

    /// <summary>
    /// Used as a symmetric limit, so the camera yaw is clamped to the range from -SpawnClampDegrees
    /// to +SpawnClampDegrees.
    /// </summary>
    [Tooltip("Min/max degrees wherein the catchdisplay is allowed to spawn, relative to the camera rotation.")]
    public float SpawnClampDegrees = 35.0f;

    private CatchDisplayStar[] stars;
    private GameObject[] starOutlines;

    [Tooltip("How fast the spinning rays should scale up when the third star becomes visible")]
    public float ShineScaleUpDuration = 1.5f;

    private ParticleSystem[] starParticleSystems;
    private ParticleSystem starExplosionSystem;

    [Tooltip("We need to scale the fishes up, but they will also be modified by the display weight of the fish")]
    public float FishScaleUpValue = 2.5f;

    [Tooltip("Delay before we show first star")]
    public float Star1Delay = 1.6f;

    [Tooltip("Delay before we show second star, if we only have two stars")]
    public float Star2Delay2Stars = 3.0f;

    [Tooltip("Delay before we show second star, when there are three stars in total")]
    public float Star2Delay3Stars = 2.6f;

    [Tooltip("Delay before we show third star")]
    public float Star3Delay = 3.6f;
    
    [Tooltip("Delay before we show the new record sign")]
    public float NewRecordDelay = 4.1f;

    [Tooltip("Delay before we can click the done-button and close the dialog instead of skipping")]
    public float ReenableButtonDelay = 4.1f;

    public float starWiggleOffsetZ = 0.3f;

    public float starWiggleDurationZ = 0.6f;

    public float starWiggleDelayZ = 0.2f;

    public float starWiggleRepeatDelay = 0.85f;    

    private GameObject[] recordStars;
    private GameObject shine;

    private Text fishNameText;
    private Text fishNameTextShadow;
    private Text recordWeightHeadline;
    private Text recordWeightText;
    private Text currentWeightText;
    private Text currentValueText;
    private Text newRecordText;
    private Text balanceText;

    /// <summary>
    /// A snapshot of the current catch, filled in OnCatchFishSignal before the inventory record is
    /// updated, and read later by Show, WiggleStars, ShowShine and Skip.
    /// </summary>
    private struct FishStat
    {
        public float Weight;
        public FishStar NumStars;
        public bool IsNewRecord;
        public Vector3 Scale;
        /// <summary>
        /// For a first-time fish this holds the catch weight itself, because no earlier record
        /// exists.
        /// </summary>
        public float previousRecord;
        public bool IsFirstTimeFish;
    }
    
	private ButtonEffect keepButton;
    private ButtonEffect missionButton;

    private FishDisplay fishDisplay;

	/// <summary>
	/// shineVisible and newRecordVisible make ShowShine and FlashText run once per catch, even when
	/// both a scheduled call and Skip reach them; only Reset clears them.
	/// </summary>
	private bool shineVisible = false;
	private bool newRecordVisible = false;

    private FishData currentFishData = null;
    private FishStat currentStats;

    private float previousRecord;
    /// <summary>
    /// True from Show until ReenableButtonDelay elapses or Skip runs; it gates the buttons and
    /// decides whether a key-up skips.
    /// </summary>
    private bool transitionRunning = false;

    /// <summary>
    /// Resolves every child by name, starting either from the canvas or from this object's root.
    /// The three star, outline and particle arrays are index-aligned, so a star's index can address
    /// its outline and its particles. Reset at the end needs all of these lookups to be filled.
    /// </summary>
    void Awake () 
	{        
        this.Inject();

        GameObject canvas = Find.ComponentInChildren<Canvas>(this).gameObject;

        missionProgress = Find.ComponentOnChild<CatchDisplayMissionProgress>(this, canvas, "MissionProgress");

        fishNameText = Find.ComponentOnChild<Text>(this, canvas, "TextFishName");
        fishNameTextShadow = Find.ComponentOnChild<Text>(this, canvas, "TextFishNameShadow");
        recordWeightHeadline = Find.ComponentOnChild<Text>(this, canvas, "HeadlineRecord");
        recordWeightText = Find.ComponentOnChild<Text>(this, canvas, "TextRecordWeight");
        currentWeightText = Find.ComponentOnChild<Text>(this, canvas, "TextWeight");
        currentValueText = Find.ComponentOnChild<Text>(this, canvas, "TextValue");
        newRecordText = Find.ComponentOnChild<Text>(this, canvas, "TextNewRecord");
        balanceText = Find.ComponentOnChild<Text>(this, canvas, "TextBalance");
        shine = Find.ChildByName(this, canvas, "Shine");

        keepButton = Find.ComponentOnChild<ButtonEffect>(this, canvas, "ButtonKeep");
        missionButton = Find.ComponentOnChild<ButtonEffect>(this, canvas, "MissionProgress/MissionLogButton");

        recordStars = new GameObject[]
        {
            Find.ChildByName(this, canvas, "RecordStar1"), 
            Find.ChildByName(this, canvas, "RecordStar2"), 
            Find.ChildByName(this, canvas, "RecordStar3")
        };

        starOutlines = new GameObject[] 
        {
            Find.ChildByName(this, "StarOutline1"),
            Find.ChildByName(this, "StarOutline2"),
            Find.ChildByName(this, "StarOutline3")
        };

        fishHolder = Find.ChildByName(this, "FishHolder");
        fishDisplay = GetComponentInChildren<FishDisplay>();

        // GetStar stores each star's array position as its index, which ShowStar uses to pick the
        // matching signal, outline and particle system.
        stars = new CatchDisplayStar[]
        {
            GetStar("Star1", 0),
            GetStar("Star2", 1),
            GetStar("Star3", 2)
        };

        starParticleSystems = new ParticleSystem[]
        {
            Find.ComponentOnChild<ParticleSystem>(this, "ParticleStar1"),
            Find.ComponentOnChild<ParticleSystem>(this, "ParticleStar2"),
            Find.ComponentOnChild<ParticleSystem>(this, "ParticleStar3")
        };

        starExplosionSystem = Find.ComponentOnChild<ParticleSystem>(this, "StarExplosion");

        // These button listeners are removed again in OnDestroy.
        keepButton.OnSelectSignal.AddListener(OnKeepButtonSelected);
        missionButton.OnSelectSignal.AddListener(OnMissionLogSelected);
        Reset();
    }

    private CatchDisplayStar GetStar(string name, int index) {
        CatchDisplayStar star = Find.ComponentOnChild<CatchDisplayStar>(this, name);
        star.index = index;

        return star;
    }

    /// <summary>
    /// The global signals are subscribed once and stay subscribed while the object is inactive;
    /// Show reactivates the object itself when a catch arrives.
    /// </summary>
    void Start() {
        SinkerCasting.CatchFishSignal.AddListener(OnCatchFishSignal);
        InputManager.InputSignal.AddListener(OnInput);
        FishODexSpawner.FishODexSpawnSignal.AddListener(OnSpawnFishODex);
        Hide();
    }

    /// <summary>
    /// Opening the Fish-O-Dex only hides the panel; unlike RemoveCatchDisplay, it dispatches no
    /// Remove or Hide signal.
    /// </summary>
    private void OnSpawnFishODex(FishODexSpawnContent selectedTab)
    {
        Hide();
    }

    /// <summary>
    /// The stats must be read before Show calls AddToFishRecord; otherwise the record would already
    /// contain this catch. With no record yet, firstTimeFish is true, isRecord is forced false and
    /// previousRecord is the catch weight.
    /// </summary>
    private void OnCatchFishSignal(Fish fish)
    {
        Reset();
        currentFishData = fish.FishData;
        currentStats = new FishStat();
        currentStats.Weight = fish.weight;
        currentStats.NumStars = currentFishData.GetStarRating(currentStats.Weight);
        
        bool firstTimeFish = !InventoryMgr.Inventory.HasRecord(fish);
        // Excluding first-time fish makes the new-fish and new-record flashes mutually exclusive
        // in Show.
        bool isRecord = InventoryMgr.Inventory.IsRecord(fish) && !firstTimeFish;
        
        currentStats.IsFirstTimeFish = firstTimeFish;
        currentStats.IsNewRecord = isRecord;
        currentStats.previousRecord = firstTimeFish? fish.weight : InventoryMgr.Inventory.GetRecord(fish);
        // Example: a captured scale of 1 on each axis, a CatchDisplayScale of 0.8 and the default
        // FishScaleUpValue of 2.5 give a final scale of 2 on each axis.
        currentStats.Scale = fish.capturedScale * fish.CatchDisplayScale * FishScaleUpValue;

        Show(fish);
        
        missionProgress.ShowProgress(fish);
        tracking.TrackFish("Captured", fish, Quest.CurrentState.StateNumber);
    }

	/// <summary>
	/// Returns the panel to its pre-show state: tweens cancelled, stars hidden with their outlines
	/// visible, shine collapsed and disabled, buttons selectable again.
	/// </summary>
	private void Reset() {
		StopTweens();
		// The pulsing text tween runs on the text's own object, which StopTweens does not cover,
		// so it is cancelled here.
		LeanTween.cancel(newRecordText.gameObject);

		for (int i = 0; i < stars.Length; i++) {
			stars[i].InitializeAndHide();
			starOutlines[i].SetActive(true);
		}

		shineVisible = false;
		newRecordVisible = false;

		shine.transform.localScale = Vector3.zero;
		shine.SetActive(false);

        newRecordText.gameObject.SetActive(false);

        keepButton.SetIsSelectable(true);
        missionButton.SetIsSelectable(true);

        if (displayFish != null) {
            Destroy(displayFish);
            displayFish = null;
        }
    }

    private void Show(Fish fish) {
        // This runs before balanceText reads Money further down.
        InventoryMgr.Inventory.AddFishWorth(currentFishData);

        gameObject.SetActive(true);
            
        // The reveal now counts as running: until it ends, button presses are ignored and a key-up
        // skips.
        transitionRunning = true;
        UIDisplaySignal.Dispatch(UIEventType.Display);
        CatchDisplaySignal.Dispatch(CatchDisplayEventType.Show);
        PositionCatchDisplayInFrontOfCamera();

        fishNameText.text = localization.GetString(fish.FishData.name);
        fishNameText.font = localization.GetLanguageFont();

        fishNameTextShadow.text = fishNameText.text;
        fishNameTextShadow.font = localization.GetLanguageFont();
        
        currentWeightText.text = localization.FormatWeight(0f);
        currentWeightText.font = localization.GetLanguageFont();

        currentValueText.text = fish.FishData.worth.ToString();
        currentValueText.font = localization.GetLanguageFont();

        balanceText.text = InventoryMgr.Inventory.Money.ToString();
        balanceText.font = localization.GetLanguageFont();

        // While the fish is placed, the holder has identity rotation and unit scale. It is then
        // collapsed to zero, so the 1 s tween grows the fish from nothing to currentStats.Scale.
        fishHolder.transform.localRotation = Quaternion.Euler(0, 0, 0);
		fishHolder.transform.localScale = Vector3.one;
		fishDisplay.ShowFishWithOffset(fish, fish.CatchDisplayPositionOffset);
		fishHolder.transform.localScale = Vector3.zero;
        LeanTween.scale(fishHolder, currentStats.Scale, 1.0f).setEase(LeanTweenType.easeInOutSine);
        
        // The inventory record is updated only now; ShowPreviousRecord takes the value saved in
        // currentStats.
        InventoryMgr.Inventory.AddToFishRecord(fish);
        ShowPreviousRecord(currentStats.IsFirstTimeFish, currentStats.IsNewRecord, currentStats.previousRecord);

        // The mission button is hidden during the beach tutorial
        if (Quest.IsInBeachTutorialState()) {
            missionButton.gameObject.SetActive(false);
        } 
        else {
            missionButton.gameObject.SetActive(true);
        }        

        // Star Timing
        FishStar numStars = fish.FishData.GetStarRating(fish.weight);
        // With defaults, star two arrives at 2.6 s when a third star follows, and at 3.0 s
        // otherwise.
        float star2Delay = (numStars == FishStar.Three) 
            ? Star2Delay3Stars
            : Star2Delay2Stars; 

        float star3Delay = Star3Delay;

        // The shine is timed with the last star: with defaults, 1.6 s for one star, 3.0 s for two
        // and 3.6 s for three.
        float shineDelay = Star1Delay;
    
        if (numStars == FishStar.Two)
        {
            shineDelay = star2Delay;
        }
        
        if (numStars == FishStar.Three)
        {
            shineDelay = star3Delay;
        }


        // Weight count-up timing
        LeanTween
            .value(gameObject, 0f, currentStats.Weight, 3.5f)
            .setDelay(1f)
            .setOnUpdate((float val) => 
            {
                // The count-up starts after 1 s and runs for 3.5 s with easeOutQuint, so it
                // reaches the final weight at 4.5 s. OnWeightCountUpStart fires when it begins.
                currentWeightText.text = localization.FormatWeight(val);
            })
            .setEase(LeanTweenType.easeOutQuint)
            .setOnStart(OnWeightCountUpStart);
        
        // Star 1
        LeanTween.delayedCall(gameObject, Star1Delay, delegate() {
            // Star one is scheduled for every catch; the stars below are added only when the
            // rating, cast to int, exceeds 1 or 2.
            ShowStar(stars[0]);
        });

        // Star 2
        if (((int)numStars) > 1) {
            LeanTween.delayedCall(gameObject, star2Delay, delegate() {
                ShowStar(stars[1]);
            });
        } 

        // Star 3
        if (((int)numStars) > 2) {
            LeanTween.delayedCall(gameObject, star3Delay, delegate() {
                ShowStar(stars[2]);
            });
        } 

        LeanTween.delayedCall(gameObject, shineDelay, delegate() {
            ShowShine(); 
       });

        // New record or fish
        if (currentStats.IsFirstTimeFish)
        {
            // Both flashes use NewRecordDelay and share FlashText's once-per-catch guard.
            LeanTween.delayedCall(gameObject, NewRecordDelay, delegate() {
                ShowNewFish();
            }); 
        }
        else if (currentStats.IsNewRecord)
        {
            LeanTween.delayedCall(gameObject, NewRecordDelay, delegate() {
                ShowNewRecord();
            }); 
        }

        // Re-enable keep button
        LeanTween.delayedCall(gameObject, ReenableButtonDelay, delegate() {
            // After this, the buttons act and a key-up no longer skips.
            transitionRunning = false;
        }); 

        // The first wiggle starts at 5 s, and WiggleStars reschedules itself on this object, so
        // StopTweens also ends the loop.
        LeanTween.delayedCall(gameObject, 5f, WiggleStars);
	}

    /// <summary>
    /// Places the panel on a circle around the world origin (not around the camera) with radius
    /// SpawnDistanceFactor, at height CatchDisplayHeightPosition, and turns it to the clamped yaw.
    /// Example: a yaw of 350 becomes -10, inside the clamp. A yaw of 90 clamps to 35, which gives x
    /// of about 2.29 and z of about 3.28 with the default factor of 4.
    /// </summary>
    private void PositionCatchDisplayInFrontOfCamera()
    {
        float y = centerCamera.transform.rotation.eulerAngles.y;
        
        // Euler yaw comes back in the range 0 to 360, so the upper half is mapped to negative
        // angles before the symmetric clamp.
        if (y > 180) {
            y -= 360;
        }
        
        y = Mathf.Max(-SpawnClampDegrees, Mathf.Min(SpawnClampDegrees, y));

        float yRad = y * Mathf.Deg2Rad;
        Vector3 pos = new Vector3((Mathf.Sin(yRad) * SpawnDistanceFactor), CatchDisplayHeightPosition, Mathf.Cos(yRad) * SpawnDistanceFactor);
        
        transform.position = pos;
        transform.localRotation = Quaternion.Euler(0, y, 0);
    }

    private void OnWeightCountUpStart()
    {
        CatchDisplaySignal.Dispatch(CatchDisplayEventType.StartCountUp);
    }

    private void OnWeightCountUpDone()
    {
        transitionRunning = false;
    }

    /// <summary>
    /// Dispatches the signal for the star's index. The star starts 1 unit behind its target on
    /// local z, slides in over 0.5 s and grows with an elastic ease over 1.2 s. Its outline hides
    /// when the slide finishes, and its particles start at 0.4 s. The third star also plays the
    /// explosion.
    /// </summary>
    private void ShowStar(CatchDisplayStar star) {
        CatchDisplayEventType[] starSignalTypes = {CatchDisplayEventType.Star1, CatchDisplayEventType.Star2, CatchDisplayEventType.Star3};
        CatchDisplaySignal.Dispatch(starSignalTypes[star.index]);

        Vector3 targetPosition = star.TargetPosition;

        star.transform.localPosition = targetPosition + new Vector3(0, 0, -1);
        
        LeanTween.scale(star.gameObject, star.TargetScale, 1.2f).setEase(LeanTweenType.easeOutElastic);
        LeanTween
            .moveLocal(star.gameObject, targetPosition, 0.5f)
            .setEase(LeanTweenType.easeOutSine)
            .setOnComplete(() => {
                starOutlines[star.index].SetActive(false);
            });

        // Attached to this object rather than to the star, so StopTweens still cancels it.
        LeanTween.delayedCall(gameObject, .4f, delegate() {
            starParticleSystems[star.index].Play();
        });

        if (star.index == 2) {
            starExplosionSystem.Play();
        }
    }

    /// <summary>
    /// Each shown star dips starWiggleOffsetZ along z and back in one ping-pong, staggered by
    /// starWiggleDelayZ per index. Then the method calls itself again. Example with the defaults
    /// and three stars: 3 × 0.2 + 2 × 0.6 = 1.8 s, plus 0.85 s, so the next round starts 2.65 s
    /// later.
    /// </summary>
    private void WiggleStars() {
        for (int i = 0; i < (int)currentStats.NumStars; ++i) 
        {
            LeanTween.moveLocalZ(stars[i].gameObject, stars[i].TargetPosition.z - starWiggleOffsetZ, starWiggleDurationZ)
                .setDelay(i*starWiggleDelayZ)
                .setEase(LeanTweenType.easeInCubic)
                .setLoopPingPong(1);
        }

        float wiggleDurationInSeconds = (int)currentStats.NumStars * starWiggleDelayZ + 2.0f * starWiggleDurationZ;
        LeanTween.delayedCall(gameObject, wiggleDurationInSeconds + starWiggleRepeatDelay, WiggleStars);
	}

    /// <summary>
    /// Picks the ray sprite for the rating. During the reveal it dispatches the matching shine
    /// signal and scales the shine up over ShineScaleUpDuration. Otherwise, as when Skip runs, it
    /// sets full scale at once.
    /// </summary>
    private void ShowShine() {
        if (shineVisible) return;

        shineVisible = true;

        LeanTween.cancel(shine);
        shine.SetActive(true);
        
        Find.ComponentOnGameObject<CatchDisplayBgRays>(this, shine).SetBackgroundForNumberOfStars(currentStats.NumStars);

        if (transitionRunning) {
            CatchDisplayEventType[] shineTypes = { CatchDisplayEventType.Shine1, CatchDisplayEventType.Shine2, CatchDisplayEventType.Shine3 };
            // A rating of One maps to Shine1, Two to Shine2 and Three to Shine3.
            CatchDisplaySignal.Dispatch(shineTypes[((int)currentStats.NumStars) - 1]);
            
            LeanTween.scale(shine, new Vector3(1.0f, 1.0f, 1.0f), ShineScaleUpDuration).setEase(LeanTweenType.easeOutSine);
        } else {
            shine.transform.localScale = Vector3.one;
        }
    }

    private void ShowNewRecord() {
        FlashText(localization.GetString("GUI_NewRecord"));
    }    

    private void ShowNewFish() {
        FlashText(localization.GetString("GUI_NewFish"));
    }

    /// <summary>
    /// Shows the text once per catch. Alpha starts at 0 and pulses to 1 and back with a ping-pong
    /// loop counted to 10. Reset cancels the pulse through the text's game object.
    /// </summary>
    private void FlashText(string text) {
        if (newRecordVisible) return;

        newRecordVisible = true;
        
        newRecordText.text = text;
        newRecordText.font = localization.GetLanguageFont();
        CatchDisplaySignal.Dispatch(CatchDisplayEventType.Record);

        newRecordText.gameObject.SetActive(true);

        Color col = newRecordText.color;
        col.a = 0f;
        newRecordText.color = col;

        LeanTween
            .textAlpha(newRecordText.rectTransform, 1f, 0.7f)
            .setEase(LeanTweenType.easeOutQuint)
            .setLoopPingPong()
            .setLoopCount(10)
            ;
    }

    /// <summary>
    /// The headline reads "previous record" when this catch beats the record, and "record"
    /// otherwise. Record stars follow the rating of the previous weight: a rating of Two activates
    /// stars 0 and 1 and deactivates star 2.
    /// </summary>
    private void ShowPreviousRecord(bool firstTimeCaught, bool isRecord, float previousRecordWeight) {
        recordWeightHeadline.text = localization.GetString(isRecord ? "GUI_PreviousRecord" : "GUI_Record");
        recordWeightHeadline.font = localization.GetLanguageFont();

        recordWeightText.text = localization.FormatWeight(previousRecordWeight);
        recordWeightText.font = localization.GetLanguageFont();

        int numStars = (int)currentFishData.GetStarRating(previousRecordWeight);

        for (int i = 0; i < recordStars.Length; i++)
        {
            bool show = i < numStars;
            recordStars[i].SetActive(show);
        }
    }

    /// <summary>
    /// Clearing currentFishData ends the catch; Reset and a new snapshot rebuild everything on the
    /// next catch signal.
    /// </summary>
    private void Hide()
    {
        StopTweens();
        gameObject.SetActive(false);
        currentFishData = null;
    }

    /// <summary>
    /// Covers every tween and delayed call that Show, ShowStar and WiggleStars attach, apart from
    /// the new-record text pulse.
    /// </summary>
    private void StopTweens() {
        LeanTween.cancel(fishHolder);
        LeanTween.cancel(shine);
        LeanTween.cancel(gameObject);
        
        for (int i = 0; i < stars.Length; i++)
        {
            LeanTween.cancel(stars[i].gameObject);
        }
    }

    /// <summary>
    /// Presses during the reveal are ignored; a key-up skip or the end of ReenableButtonDelay lets
    /// them through.
    /// </summary>
    private void OnKeepButtonSelected()
    {
        if (transitionRunning)
        {
            return;
        }

        OnInteraction();        
        CatchDisplaySignal.Dispatch(CatchDisplayEventType.KeepButton);
    }

    private void OnMissionLogSelected()
    {
        if (transitionRunning)
        {
            return;
        }

        OnInteraction();
        FishODexSpawner.FishODexSpawnSignal.Dispatch(FishODexSpawnContent.MissionLog);
    }

    /// <summary>
    /// Both buttons become unselectable before removal, and Reset makes them selectable again on
    /// the next catch.
    /// </summary>
    private void OnInteraction()
    {
        keepButton.SetIsSelectable(false);
        missionButton.SetIsSelectable(false);
        RemoveCatchDisplay();
    }

    /// <summary>
    /// Only a key-up during the reveal jumps to the end; other input is ignored here.
    /// </summary>
    private void OnInput(InputType type)
    {
        if (type == InputType.KeyUp && transitionRunning)
        {
            Skip();
        }
    }

    private void Skip()
    {
        StopTweens();
        // Clearing this before ShowShine makes the shine appear at full size without dispatching a
        // shine signal.
        transitionRunning = false;

        currentWeightText.text = localization.FormatWeight(currentStats.Weight);

        fishHolder.transform.localScale = currentStats.Scale;
        // A shine already shown is not shown again, so its cancelled scale-up is finished here.
        shine.transform.localScale = Vector3.one;

        // Star one is placed for every catch, and the others by the same rating thresholds Show
        // uses.
        stars[0].PlaceAtTargetPos();
        starOutlines[0].SetActive(false);

        if (((int)currentStats.NumStars) > 1)
        {
            stars[1].PlaceAtTargetPos();
            starOutlines[1].SetActive(false);
        }

        if (((int)currentStats.NumStars) > 2)
        {
            stars[2].PlaceAtTargetPos();
            starOutlines[2].SetActive(false);
        }

        ShowShine();

        if (currentStats.IsNewRecord)
        {
            ShowNewRecord();
        }        
        
        CatchDisplaySignal.Dispatch(CatchDisplayEventType.Skip);
    }

    /// <summary>
    /// The signals are dispatched before Hide deactivates the object.
    /// </summary>
    private void RemoveCatchDisplay()
    {        
        UIDisplaySignal.Dispatch(UIEventType.Remove);
        CatchDisplaySignal.Dispatch(CatchDisplayEventType.Hide);
        Hide();
    }

    /// <summary>
    /// Removes the listeners so the static signals and buttons stop calling into this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        SinkerCasting.CatchFishSignal.RemoveListener(OnCatchFishSignal);
        InputManager.InputSignal.RemoveListener(OnInput);
        FishODexSpawner.FishODexSpawnSignal.RemoveListener(OnSpawnFishODex);

        keepButton.OnSelectSignal.RemoveListener(OnKeepButtonSelected);
        missionButton.OnSelectSignal.RemoveListener(OnMissionLogSelected);

        // Hide all child canvases on Destroy
        Canvas[] childCanvases = GetComponentsInChildren<Canvas>();

        for (int i = 0; i < childCanvases.Length; i++)
        {
            childCanvases[i].enabled = false;
        }
    }

    private string DebugFishDataStats(Fish fish)
    {
        FishData fd = fish.FishData;

        string name = fd.name;
        float weight = fish.weight;
        float maxWeight = fd.maxWeight;
        float minWeight = fd.minWeight;
        float twoStarWeight = fd.TwoStarWeight;
        float threeStarWeight = fd.ThreeStarWeight;
        float prevRecord = InventoryMgr.Inventory.GetRecord(fish);

        string str = name + "*";
        
        if (weight >= twoStarWeight) {
            str += "*";
        }

        if (weight >= threeStarWeight) {
            str += "*";
        }

        str += "   weight: " + minWeight + " < " + weight + " < " + maxWeight + ",     2* " + twoStarWeight + ",     3* " + threeStarWeight;
        str += "  prevRecord: " + prevRecord;

        return str;
    }
}
