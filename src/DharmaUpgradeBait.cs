/*
 * At scene start, if the current quest step is upgradeQuestId and the default bait is not yet
 * newDefaultBait, makes newDefaultBait both the default and the equipped bait.
 */
using UnityEngine;
using CakewalkIoC.Injection;

/// <summary>
/// Changes the default bait when performing dharma's TalkToDarma07 quest.
/// </summary>
public class DharmaUpgradeBait : MonoBehaviour
{
    [Dependency]
    public Quest Quest { get; set; }
    [Dependency]
    public InventoryManager InventoryManager { get; set; }

    public BaitType newDefaultBait = BaitType.Bait1QuestUpgrade;
    public string upgradeQuestId = "TalkToDarma07";

    void Start()
    {
        this.Inject();

        // This is checked only once, in Start, so entering the quest step later in the scene does
        // not upgrade the bait.
        if (Quest.CurrentState.Id == upgradeQuestId && InventoryManager.Inventory.DefaultBait != newDefaultBait)
        {
            UpgradeDefaultBait();
        }
    }

    private void UpgradeDefaultBait()
    {
        InventoryManager.Inventory.DefaultBait = newDefaultBait;
        InventoryManager.Inventory.CurrentBait = newDefaultBait;
    }
}
