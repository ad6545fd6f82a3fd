/*
 * Wobbles this jar's scale while the current quest step asks for this jar's bait type. The wobble
 * stops while that item is shown in the shop and resumes if the item is put back. Start records
 * the resting scale before the first quest check, because a failing check resets the scale to that
 * value.
 */
using UnityEngine;
using CakewalkIoC.Injection;

/// <summary>
/// On BuyBaitCondition, wobbles the gameobject until the player provides the correct bait.
/// </summary>
public class BaitJar : MonoBehaviour
{
    [Dependency]
    public Quest Quest { get; set; }

    public BaitType baitType;

    private Vector3 originalScale;
    private bool wobble;
    public float wobbleSpeed = 5.0f;
    public float wobbleMagnitude = 0.1f;


	void Start()
    {
        this.Inject();

        Quest.EnterQuestStateSignal.AddListener(OnEnterQuestState);
        BuyableItem.BuyableItemSignal.AddListener(OnBuyableItemInteraction);


        originalScale = transform.localScale;
        wobble = InWobbleQuestState(Quest.CurrentState);
	}

    /// <summary>
    /// Shop item ids are matched against the lowercased enum name, so Bait1QuestUpgrade must arrive
    /// as "bait1questupgrade". ItemPurchased leaves the wobble off until the quest state changes.
    /// </summary>
    private void OnBuyableItemInteraction(string itemId, BuyableItemEventType eventType, BuyableItem.ItemType itemType)
    {
        //See if it's our item.
        if (itemId != baitType.ToString().ToLower())
        {
            return;
        }

        if (!InWobbleQuestState(Quest.CurrentState))
        {
            return;
        }

        switch (eventType)
        {
            case BuyableItemEventType.ShowItem:
                wobble = false;
                transform.localScale = originalScale;
                break;
            case BuyableItemEventType.ItemPurchased:
                break;
            case BuyableItemEventType.PutBackItem:
                wobble = true;
                break;
            default:
                break;
        }
    }

	void Update()
    {
        //Jiggle
        if (wobble)
        {
            // With magnitude 0.1 the scale swings between 0.9 and 1.1 times the original, one
            // cycle every 2π/5 ≈ 1.26 s.
            transform.localScale = originalScale * ( 1 + Mathf.Sin(Time.timeSinceLevelLoad * wobbleSpeed) * wobbleMagnitude);
        }
	}

    private void OnEnterQuestState(QuestState questState)
    {
        wobble = InWobbleQuestState(questState);
    }

    private bool InWobbleQuestState(QuestState questState)
    {
        // A non-bait condition and a different bait type both count as not wobbling and snap the
        // scale back.
        var condition = questState.Condition as BuyBaitCondition;
        if (condition != null && condition.BaitType == baitType)
        {
            return true;
        }
        else
        {
            //Fix scale
            transform.localScale = originalScale;
            return false;
        }
    }

    private void OnDestroy()
    {
        Quest.EnterQuestStateSignal.RemoveListener(OnEnterQuestState);
        BuyableItem.BuyableItemSignal.RemoveListener(OnBuyableItemInteraction);
    }

}
