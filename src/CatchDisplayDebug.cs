/*
 * Fakes a catch so CatchDisplay can be seen without fishing. When debugShowAtStartup is set, it
 * picks a fish type, forces a weight that gives the chosen star rating and edits the stored record
 * to make the catch a new record or not. It then dispatches the same catch signal that
 * SinkerCasting uses.
 */
using UnityEngine;
using System;
using CakewalkIoC.Injection;

public class CatchDisplayDebug : MonoBehaviour
{
    public FishType showFish = FishType.AlligatorPerch;
    public CatchDisplay CatchDisplayRef;

    public enum DebugNumStars { Ranodomize, One, Two, Three };
    
    public bool debugShowAtStartup = false;
    public DebugNumStars showNumStars;
    public bool isNewRecord = false;

    public bool forceRandomizeFish = false;

    private Fish testFish;

    [Dependency]
    public InventoryManager InventoryMgr { get; set; }

    void Start () {
        this.Inject();

        if (debugShowAtStartup)
        {
            LeanTween.delayedCall(.01f, ShowRandomFishDebug);
        }
    }

    private void ShowRandomFishDebug()
    {
        if (forceRandomizeFish)
        {
            // Random.Range with int arguments excludes the maximum, so this yields values 1 to 15
            // cast to FishType; GoldFish is replaced by GlowstickTetra.
            showFish = (FishType)UnityEngine.Random.Range(1, 16);

            if (showFish == FishType.GoldFish) {
                showFish = FishType.GlowstickTetra;
            }
        }

        FishData fd = FishRegistry.Instance.GetFishDatabyType(showFish);
        
        GameObject fishPrefab = FishRegistry.Instance.GetFishPrefab(showFish);
        // No instance is created: the prefab's own Fish component receives the data and weight.
        testFish = fishPrefab.GetComponent<Fish>();
        testFish.FishData = fd;
        testFish.weight = fd.GetRandomWeight();  

        // Ranodomize keeps the random weight. The other choices force the maximum weight, a weight
        // just above TwoStarWeight, or the minimum weight.
        if (showNumStars != DebugNumStars.Ranodomize)
        {
            if (showNumStars == DebugNumStars.Three)
            {
                testFish.weight = fd.maxWeight; // Three stars for sure
            }
            else if (showNumStars == DebugNumStars.Two)
            {
                testFish.weight = fd.TwoStarWeight + .001f; // Just above the two star weight
            }
            else // One 
            {
                testFish.weight = fd.minWeight; // Lowest possible weight for this fish
            }
        }

        bool isRecord = InventoryMgr.Inventory.IsRecord(testFish);

        // The stored record is moved 0.1 below or above the test weight to produce the requested
        // outcome. Example: a weight of 3.0 stores 2.9 to force a new record, or 3.1 to prevent
        // one.
        if (isNewRecord && !isRecord)
        {
            InventoryMgr.Inventory.FishRecords[fd.fishType] = testFish.weight - .1f;
        }
        else if (!isNewRecord && isRecord)
        {
            InventoryMgr.Inventory.FishRecords[fd.fishType] = testFish.weight + .1f;
        }

        SinkerCasting.CatchFishSignal.Dispatch(testFish); // Start the catch display
    }

    private float GetFishWeight(FishData fd, float weightPercent)
    {
        return ((fd.maxWeight - fd.minWeight) * weightPercent) + fd.minWeight;
    }
}
