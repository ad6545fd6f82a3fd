/*
 * Holds one species' fixed tuning values and derives from them the weight thresholds for star
 * ratings, a fish's star rating, its stamina and random weights. The constructor turns the two
 * star limits, given as fractions of the weight range, into rounded weights that GetStarRating
 * compares against. GetStamina builds on GetStarRating, so heavier catches get more stamina.
 */
using UnityEngine;

public class FishData
{
    public readonly FishType fishType;
    public readonly string name;
    public readonly FishRarity fishRarity;

    public readonly float minWeight;
    public readonly float maxWeight;
    public readonly float physicsMass;
    public readonly float physicsDrag;
    private readonly float twoStarLimit;
    private readonly float threeStarLimit;

    public readonly string description;
    public readonly int worth;
    public readonly int twoStarBonus;
    public readonly int threeStarBonus;
    public readonly int newRecordBonus;
    public readonly float maxSpeed;
    public readonly float swimDepth;
    public readonly float deceleration;
    public readonly float intervalMeanTime;
    public readonly float intervalRandomness;
    public readonly float turnStrength;
    public readonly float idleAnimationSpeed;

    // nibbles
    public readonly int minNumNibbles;
    public readonly int maxNumNibbles;
    public readonly float moveToHookSpeed;
    public readonly float nibbleDistance;
    public readonly float nibbleFraction;
    public readonly float nibbleLength;
    public readonly float nibbleRandomness;

    // hooked
    public readonly float hookedLength;

    // struggle
    public readonly float rushTime;
    public readonly float rushRandomness;
    public readonly float fatigueTime;
    public readonly float fatigueRandomness;
    public readonly float struggleForce;
    public readonly float struggleTorque;
    public readonly float struggleAnimationSpeed;
    public readonly float struggleStamina;

    /// <summary>
    /// Absolute weight thresholds computed once in the constructor from the star limits.
    /// </summary>
    private readonly float twoStarWeight;
    private readonly float threeStarWeight;

    public FishData(FishType fishType, string name, FishRarity fishRarity, float minWeight, float maxWeight, float physicsMass, float physicsDrag, float twoStarLimit, float threeStarLimit, string description, int worth, int twoStarBonus, int threeStarBonus, int newRecordBonus,
                    float maxSpeed, float swimDepth, float deceleration, float intervalMeanTime, float intervalRandomness, float turnStrength, float idleAnimationSpeed, 
                    int minNumNibbles, int maxNumNibbles, float moveToHookSpeed, float nibbleDistance, float nibbleFraction, float nibbleLength, float nibbleRandomness, 
                    float hookedLength, 
                    float rushTime, float rushRandomness, float fatigueTime, float fatigueRandomness, float struggleForce, float struggleTorque, float struggleAnimationSpeed, float struggleStamina)
    {
        this.fishType = fishType;
        this.name = name;
        this.fishRarity = fishRarity;

        this.minWeight = minWeight;
        this.maxWeight = maxWeight;
        this.physicsMass = physicsMass;
        this.physicsDrag = physicsDrag;

        this.description = description;
        this.worth = worth;
        this.twoStarBonus = twoStarBonus;
        this.threeStarBonus = threeStarBonus;
        this.newRecordBonus = newRecordBonus;

        // movement
        this.maxSpeed = maxSpeed;
        this.swimDepth = swimDepth;
        this.deceleration = deceleration;
        this.intervalMeanTime = intervalMeanTime;
        this.intervalRandomness = intervalRandomness;
        this.turnStrength = turnStrength;
        this.idleAnimationSpeed = idleAnimationSpeed;

        // nibbles
        this.minNumNibbles = minNumNibbles;
        this.maxNumNibbles = maxNumNibbles;
        this.moveToHookSpeed = moveToHookSpeed;
        this.nibbleDistance = nibbleDistance;
        this.nibbleFraction = nibbleFraction;
        this.nibbleLength = nibbleLength;
        this.nibbleRandomness = nibbleRandomness;

        // hooked length
        this.hookedLength = hookedLength;
        
        // struggle
        this.rushTime = rushTime;
        this.rushRandomness = rushRandomness;
        this.fatigueTime = fatigueTime;
        this.fatigueRandomness = fatigueRandomness;
        this.struggleForce = struggleForce;
        this.struggleTorque = struggleTorque;
        this.struggleAnimationSpeed = struggleAnimationSpeed;
        this.struggleStamina = struggleStamina;
        
        // The limit is a fraction of the weight range, unclamped so it can fall outside it; for
        // example, min 1, max 3 and limit 0.7 give 2.4.
        this.twoStarWeight = RoundWeight(Mathf.LerpUnclamped(minWeight, maxWeight, twoStarLimit));
        this.threeStarWeight = RoundWeight(Mathf.LerpUnclamped(minWeight, maxWeight, threeStarLimit));
    }

    public float TwoStarWeight
    {
        get
        {
            return twoStarWeight;
        }
    }

    public float ThreeStarWeight
    {
        get
        {
            return threeStarWeight;
        }
    }

    public FishStar GetStarRating(float weight)
    {
        // Comparisons are strict, so a weight exactly at a threshold gets the lower rating; with a
        // threshold of 2.4, a weight of 2.4 is not three stars.
        if (weight > ThreeStarWeight)
        {
            return FishStar.Three;
        }
        if (weight > TwoStarWeight)
        {
            return FishStar.Two;
        }
        return FishStar.One;
    }

    /// <summary>
    /// Base struggle stamina scaled by star rating; for example, 30 becomes 33 for two stars and 36
    /// for three stars.
    /// </summary>
    public float GetStamina(float weight)
    {
        FishStar starRating = GetStarRating(weight);
        float starMultiplier;
        switch (starRating)
        {
            case FishStar.Two:
                starMultiplier = 1.1f;
                break;
            case FishStar.Three:
                starMultiplier = 1.2f;
                break;
            default:
                starMultiplier = 1.0f;
                break;
        };
        return struggleStamina * starMultiplier;
    }

    public float GetRandomWeight()
    {
        // Rounded like the thresholds, so random weights compare against them at the same
        // two-decimal precision.
        return RoundWeight(Random.Range(minWeight, maxWeight));
    }

    public static float RoundWeight(float weight)
    {
        // Rounds to two decimals; for example, 1.236 becomes 1.24.
        return Mathf.Round(weight * 100.0f) / 100.0f;
    }
}
