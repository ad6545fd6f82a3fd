/*
 * Keeps a population of fish alive in the scene. It reads a per-scene table of counts and builds a
 * weighted spawn list, then each frame spawns one fish from that list while fewer than the target
 * count are active. It runs every active FishBehavior's Update and FixedUpdate and relays
 * fishing-rod and tension-meter signals to each of them. A caught fish is dropped from the active
 * list, so the next frame refills the gap. Equipping bait or entering a quest state destroys every
 * fish and rebuilds the spawn list, because both the bait and the quest feed into how rare fish
 * are weighted.
 */
using CakewalkIoC.Injection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using RGCommon;
using CakewalkIoC.Signal;

/// <summary>
/// For standardizing actions and data
/// to happen across all fish
///
/// Sets the max amount of fishes within a spawn area.
/// </summary>
public class AggregationOfFish : MonoBehaviour
{
    private const string folderName = "Fish";
    [Tooltip("The fish are added as children of this object")]
    public GameObject fishRoot;
    public GameObject debugPrefab;
    public FlatPolygon swimBoundaries;
    public FlatPolygon escapeArea;

    /// <summary>
    /// Weighted pool in which each fish type appears once per allowed count, so picking a random
    /// entry favours larger counts; 3 entries of one type and 1 of another give odds of 3 in 4 and
    /// 1 in 4.
    /// </summary>
    private List<FishType> spawnList;
    /// <summary>
    /// Fish currently in the scene; its count is also used in the generated object names.
    /// </summary>
    private List<FishBehavior> activeFish;

    private Bounds spawnArea;

    public IList<FishBehavior> Fishes { get { return activeFish.AsReadOnly(); } }

    [Dependency]
    public Quest Quest { get; set; }
    [Dependency]
    public FishingRodEvent FishingRodSignal { get; set; }
    [Dependency]
    public InventoryManager InventoryManager { get; set; }
    [Dependency]
    public FishParser FishParser { get; set; }
    [Dependency]
	public RGOmniataTracking tracking { get; set; }

    /// <summary>
    /// Target population, overwritten from the first table row by ParseSpawnInfo.
    /// </summary>
    private int numberOfFishesInScene = 10;

    // Use this for initialization
    void Start()
    {
        // Injection has to run before the listeners below, since FishingRodSignal and Quest are
        // injected properties.
        this.Inject();

        FishingRodSignal.AddListener(OnFishingRodSignal);
        TensionMeter.TensionMeterSignal.AddListener(OnTensionMeterSignal);

        spawnList = new List<FishType>();
        activeFish = new List<FishBehavior>();

        SinkerCasting.CatchFishSignal.AddListener(OnCatchFishSignal);

        this.Quest.EnterQuestStateSignal.AddListener(OnEnterQuestState);
        InventoryGUI.equipBaitNotification.AddListener(OnEquipBait);

        // The renderer bounds define the horizontal spawn rectangle, and the renderer is then
        // hidden so that area is not drawn.
        spawnArea = GetComponent<Renderer>().bounds;
        // first modest hack - turn off swim area
        GetComponent<Renderer>().enabled = false;

        // parse CSV Data and setup conditions and spawn list
        ParseSpawnInfo();
    }

    // Update is called once per frame
    void Update()
    {
        // if not enough fish, spawn more
        if (activeFish.Count < numberOfFishesInScene)
        {
            // Only one fish is added per frame, so refilling after a respawn takes as many frames
            // as the target count.
            SpawnNewFish();
        }

        // all fish update
        if (activeFish.Count == 0)
            return;
        // FishBehavior objects are created with new rather than added as components, so their
        // per-frame logic runs only through this loop and the one in FixedUpdate.
        for (int i = 0; i < activeFish.Count; i++)
        {
            FishBehavior f = activeFish[i];
            f.Update();
        }
    }

    void FixedUpdate()
    {
        // all fish update
        for (int i = 0; i < activeFish.Count; i++)
        {
            FishBehavior f = activeFish[i];
            f.FixedUpdate();
        }
    }

    void OnEquipBait(BaitType baitType)
    {
        RespawnFish();
    }

    private void OnEnterQuestState(QuestState questState)
    {
        RespawnFish();
    }

    private void RespawnFish()
    {
        // Clearing first matters because ParseSpawnInfo appends to spawnList and would otherwise
        // stack entries from the old condition.
        ClearAllFish();
        ParseSpawnInfo();
    }

    /// <summary>
    /// Reads the table for the active scene and fills spawnList from one column: the current quest
    /// state's id if the table has that header, otherwise Default. Row 0 holds the target fish
    /// count, and each later row holds a type name in column 0 and its count.
    /// </summary>
    private void ParseSpawnInfo()
    {
        // get parsed CSV
        RGCommon.CSVTable table = FishParser.GetFishBySceneName(SceneManager.GetActiveScene().name);

        // use questID column if possible, otherwise use default
        string condition = table.HasHeader(Quest.CurrentState.Id) ? Quest.CurrentState.Id : "Default";

        // get number of fish per scene/condition amount
        numberOfFishesInScene = table.GetRow(0).GetColumnInt(condition);

        // fill spawn table
        for (int i = 1; i < table.NumRows; i++)
        {
            RGCommon.CSVTable.Row row = table.GetRow(i);
            FishType fishType = EnumHelper.GetEnumByName<FishType>(row.GetColumn(0));
            int number = row.GetColumnInt(condition);

            // Rare or quest fish have their count scaled by the equipped bait's multiplier and
            // then truncated: 3 with a multiplier of 1.5 becomes 4, and a multiplier of 0 removes
            // the type.
            if (FishRegistry.Instance.GetFishDatabyType(fishType).fishRarity == FishRarity.Rare || IsQuestFish(fishType))
            {
                GameObject currentBait = GearRegistry.Instance.GetBaitByType(InventoryManager.Inventory.CurrentBait);
                float mult = currentBait.GetComponent<Bait>().rareFishMultiplier;
                number = (int)(number * mult);
            }

            for (int j = 0; j < number; j++)
            {
                spawnList.Add(fishType);
            }
        }
    }

    /// <summary>
    /// True only when the current quest condition is a FishCondition for this same type.
    /// </summary>
    private bool IsQuestFish(FishType fishType)
    {
        if (Quest.CurrentState.Condition is FishCondition)
        {
            FishCondition fishCondition = (FishCondition)Quest.CurrentState.Condition;
            if (fishCondition.FishType == fishType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes the caught fish from the active list without destroying its object; a fish that is
    /// not found is ignored.
    /// </summary>
    void OnCatchFishSignal(Fish fish)
    {
        int index = GetFishIndex(fish);
        if (index >= 0)
        {
            activeFish.RemoveAt(index);
        }
    }

    // this is terribly inefficient
    int GetFishIndex(Fish fish)
    {
        // Linear search by reference on the Fish component, returning -1 when nothing matches.
        for (int i = 0; i < activeFish.Count; i++)
        {
            if (activeFish[i].fish == fish)
            {
                return i;
            }
        }

        return -1;
    }

    void SpawnNewFish()
    {
        // An empty spawn list, for example when every count is zero, means nothing spawns and the
        // population stays below target.
        if (spawnList.Count < 1)
            return;

        // Integer Random.Range excludes its upper bound, so each valid index can be picked.
        int randomIndex = UnityEngine.Random.Range(0, spawnList.Count);
        FishType fishType = spawnList[randomIndex];

        float x = UnityEngine.Random.Range(spawnArea.min.x, spawnArea.max.x);
        // The second random coordinate comes from the z range of the bounds and becomes world z;
        // the height is set later from the fish data.
        float y = UnityEngine.Random.Range(spawnArea.min.z, spawnArea.max.z);

        Vector3 randomPosition = new Vector3(x, 0, y);

        // create fish
        FishBehavior b = SpawnFish(fishType, randomPosition);
        // decided to start in mode
        b.StartInNormalMode();
    }

    /// <summary>
    /// Instantiates the registry prefab at the given x and z and at the type's swim depth, with a
    /// random yaw and under fishRoot. It then wraps the fish in a FishBehavior and registers it as
    /// active.
    /// </summary>
    public FishBehavior SpawnFish(FishType fishType, Vector3 spawnPoint)
    {
        // create fish
        GameObject fishPrefab = FishRegistry.Instance.GetFishPrefab(fishType);

        FishData data = FishRegistry.Instance.GetFishDatabyType(fishType);

        // values derived from config file
        spawnPoint.y = data.swimDepth;

        GameObject fish = Instantiate(fishPrefab, spawnPoint, Quaternion.identity) as GameObject;

        Fish fishComponent = fish.GetComponent<Fish>();
        fishComponent.FishData = data;

        fish.transform.parent = fishRoot.transform;
        fish.transform.Rotate(Vector3.up, UnityEngine.Random.Range(0f, 360f));

        // fish behavior monitors fish, controls animation, and uses fish for movement
        FishBehavior fishBehavior = new FishBehavior(fishComponent, swimBoundaries, escapeArea);
        fishBehavior.SpawnPoint = spawnPoint;
		fishBehavior.tracking = tracking;

        // The debug marker is optional and follows the fish as a child placed 0.3 units above it.
        if (debugPrefab != null)
        {
            // debug component "debugs" fish
            GameObject fishDebug = Instantiate(debugPrefab, fish.transform.position + Vector3.up * 0.3f, Quaternion.identity) as GameObject;
            fishDebug.transform.parent = fish.transform;
            fishDebug.GetComponent<FishDebug>().behavior = fishBehavior;
        }

        fish.name = "Fish " + activeFish.Count + " " + fishComponent.FishData.name;

        activeFish.Add(fishBehavior);

        return fishBehavior;
    }

    void ClearAllFish()
    {
        for (int i = 0; i < activeFish.Count; i++)
        {
            // Destroys each fish object, then empties both lists so the next Update spawns from a
            // freshly parsed pool.
            Destroy(activeFish[i].fish.gameObject);
        }
        activeFish.Clear();
        spawnList.Clear();
    }

    void OnDestroy()
    {
        // Unsubscribes the handlers added in Start so the static signals stop calling into a
        // destroyed object.
        SinkerCasting.CatchFishSignal.RemoveListener(OnCatchFishSignal);
        this.Quest.EnterQuestStateSignal.RemoveListener(OnEnterQuestState);
        FishingRodSignal.RemoveListener(OnFishingRodSignal);

        InventoryGUI.equipBaitNotification.RemoveListener(OnEquipBait);
        TensionMeter.TensionMeterSignal.RemoveListener(OnTensionMeterSignal);
    }

    void OnFishingRodSignal(FishingRodEventType type)
    {
        for (int i = 0; i < activeFish.Count; i++)
        {
            activeFish[i].OnFishingRodSignal(type);
        }
    }

    void OnTensionMeterSignal(TensionMeter.TensionMeterEventType eventType)
    {

        for (int i = 0; i < activeFish.Count; i++)
        {
            activeFish[i].OnTensionMeterSignal(eventType);
        }
    }
}
