/*
 * Fills a details panel for one fish: its 3D model, localized text templates and up to three
 * trophy stars. ShowFish may be called before or after Start; the fish is stored and shown once
 * both have happened. UpdateUI builds a name-to-value table from localization and the inventory
 * record, hands it with the language font to every TextTemplate under this object, and removes the
 * fish from the inventory's unopened set.
 */
using System.Collections.Generic;
using UnityEngine;
using CakewalkIoC.Signal;
using CakewalkIoC.Injection;

public class FishDetails : MonoBehaviour {
    public FishDisplay fishDisplay;

    public GameObject star1, star2, star3;

    private Dictionary<string, string> templateVariables;
    private bool started;
    private FishData fishToShow;

    #region Dependencies
    
    [Dependency]
    public InventoryManager InventoryManager
    {
        get; set;
    }

    [Dependency]
    public Localization localization
    {
        get; set;
    }

    #endregion

    private void Awake()
    {
        this.Inject();

        templateVariables = new Dictionary<string, string>();
    }
	
	// Use this for initialization
	private void Start()
    {
        started = true;

        if (fishToShow != null)
            StartShowing();
	}

    public void ShowFish(FishData fish)
    {
        fishToShow = fish;

        if (started)
            StartShowing();
    }

	private void StartShowing()
    {
        FishData fish = fishToShow;
        ShowModel(fish);
        UpdateUI(fish);
    }

    private void UpdateUI(FishData fish)
    {
        var vars = templateVariables;
        vars["name"] = localization.GetString(fish.name);
        vars["description"] = localization.GetString(fish.description);

        var inventory = InventoryManager.Inventory;

        // Records
        float record;
        // With no stored record TryGetValue leaves record at 0, so the first star stays hidden.
        inventory.FishRecords.TryGetValue(fish.fishType, out record);

        inventory.UnopenedFishes.Remove(fish.fishType);

        vars["record"] = localization.FormatWeight(record);

        vars["limit2"] = localization.FormatWeight(fish.TwoStarWeight);
        vars["limit2Unitless"] = localization.FormatWeightWithoutUnit(fish.TwoStarWeight);

        // For Chinese the limit is the unitless number followed by the localized kilogram
        // abbreviation instead of FormatWeight output, and limit3+ puts the plus between number
        // and unit.
        if (localization.CurrentLanguangId == "zh")
        {
            vars["limit3"] = string.Format("{0}{1}", localization.FormatWeightWithoutUnit(fish.ThreeStarWeight), localization.GetString("GUI_kg_abbreviation"));
            vars["limit3+"] = string.Format("{0}+{1}", localization.FormatWeightWithoutUnit(fish.ThreeStarWeight), localization.GetString("GUI_kg_abbreviation"));
        }
        else
        {
            vars["limit3"] = localization.FormatWeight(fish.ThreeStarWeight);
            vars["limit3+"] = string.Format("{0}+", localization.FormatWeight(fish.ThreeStarWeight));
        }

        vars["limit3Unitless"] = localization.FormatWeightWithoutUnit(fish.ThreeStarWeight);

        var templates = GetComponentsInChildren<TextTemplate>();
        for (int i = 0; i < templates.Length; ++i)
        {
            templates[i].SetVariables(vars, localization.GetLanguageFont());
        }

        // Trophies
        FishStar stars = fish.GetStarRating(record);

        // The first star needs only a recorded weight above zero; the other two follow the rating
        // from GetStarRating.
        star1.SetActive(record > 0);
        star2.SetActive(stars >= FishStar.Two);
        star3.SetActive(stars >= FishStar.Three);
    }

    private void ShowModel(FishData fish)
    {
        var fishPrefab = FishRegistry.Instance.GetFishPrefab(fish.fishType);
        var fishBehaviour = fishPrefab.GetComponent<Fish>();
        fishBehaviour.FishData = fish;
        // Scale is reset to one before ShowFish and the fish's DetailsViewScale applied
        // afterwards, so the previous fish's scale does not carry into ShowFish.
        fishDisplay.transform.localScale = Vector3.one;
        fishDisplay.ShowFish(fishBehaviour);

        fishDisplay.transform.localScale = fishBehaviour.DetailsViewScale;
    }
}
