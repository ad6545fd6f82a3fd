/*
 * Makes the bait's renderer follow UI and fishing-rod signals, hiding it while UI is displayed or
 * the rod is hidden. It also holds the multiplier applied to rare and quest fish counts when the
 * spawn list is built.
 */
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;
using UnityEngine;

public class Bait : MonoBehaviour
{
    private Renderer rend;

    [Dependency]
    public UIDisplayEvent UIDisplaySignal { get; set; }
    [Dependency]
    public FishingRodEvent FishingRodSignal { get; set; }
    /// <summary>
    /// Read by AggregationOfFish: 1 leaves counts unchanged and 2 doubles them.
    /// </summary>
    public float rareFishMultiplier = 1;

    void Awake()
    {
        this.Inject();
        rend = GetComponent<Renderer>();
        UIDisplaySignal.AddListener(OnUIDisplaySignal);
        FishingRodSignal.AddListener(OnFishingRodSignal);
    }

    public void HideBait()
    {
        rend.enabled = false;
    }

    /// <summary>
    /// Both handlers write the same renderer flag, so whichever signal arrived last decides
    /// visibility.
    /// </summary>
    void OnUIDisplaySignal(UIEventType eventType)
    {
        switch (eventType)
        {
            case UIEventType.Display:
                rend.enabled = false;
                break;
            case UIEventType.Remove:
                rend.enabled = true;
                break;
            default:
                break;
        }
    }

    void OnFishingRodSignal(FishingRodEventType type)
    {
        switch (type)
        {
            case FishingRodEventType.HideRod:
                rend.enabled = false;
                break;
            case FishingRodEventType.VisibleRod:
                rend.enabled = true;
                break;
            default:
                break;
        }
    }

    void OnDestroy()
    {
        UIDisplaySignal.RemoveListener(OnUIDisplaySignal);
        FishingRodSignal.RemoveListener(OnFishingRodSignal);
    }
}
