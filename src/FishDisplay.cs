/*
 * Shows one fish model of a given type as a child of this object, centers its mesh on the pivot,
 * and swings this object back and forth while the fish is visible. Disabling the object destroys
 * the model and stops the swing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishDisplay : MonoBehaviour {

    public bool rotate;
    public float fishRotationAmount = 40;
    GameObject spawnedFish;
    bool fishIsVisible;

    // Use this for initialization
    void Start ()
    {
       
    }

    public void ShowFishWithOffset(Fish fish, Vector3 offset)
    {
        ShowFish(fish);
        // Applied after ShowFish has centered the fish, so the offset is relative to the centered
        // position.
        spawnedFish.transform.localPosition += offset;
    }

    // Update is called once per frame
    void Update ()
    {
        if (rotate && fishIsVisible)
        {
            // Sine shifted into 0..2 and scaled by half the amount, so the angle swings between 0
            // and fishRotationAmount, 0 to 40 by default.
            float rotation = (Mathf.Sin(Time.timeSinceLevelLoad) + 1) * (fishRotationAmount / 2);
            transform.localRotation = Quaternion.Euler(0, rotation, 0);
        }
    }

    public void ShowFish(Fish fish)
    {
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        Fish spawnedFish = SpawnNewFish(fish.FishData.fishType);
        spawnedFish.ChangeAnimation(Fish.SwimAnimation.Swim, 1);

        this.spawnedFish = spawnedFish.gameObject;

        // center pivot point of fish
        var renderer = this.spawnedFish.GetComponentInChildren<Renderer>();
        var center = renderer.bounds.center;
        // The mesh center in the fish's own space; its local z offset is cancelled along the
        // parent's x axis, which the fish's length roughly lies on after the 95-degree yaw.
        var localCenter = this.spawnedFish.transform.InverseTransformPoint(center);
        this.spawnedFish.transform.localPosition = new Vector3(-localCenter.z, 0, 0);
        this.spawnedFish.transform.localRotation = Quaternion.Euler(0, 95, 0);
        fishIsVisible = true;
    }

    Fish SpawnNewFish(FishType type)
    {
        GameObject prefab = FishRegistry.Instance.GetFishPrefab(type);
        FishData fishData = FishRegistry.Instance.GetFishDatabyType(type);
        // Spawned under this transform at unit scale and zero local position, so ShowFish's
        // centering works in this object's space.
        GameObject go = GameObject.Instantiate(prefab);

        var fish = go.GetComponent<Fish>();
        fish.FishData = fishData;
        go.transform.SetParent(this.transform);
        // center fish perfectly
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return fish;
    }

    void OnDisable()
    {
        Destroy(spawnedFish);
        fishIsVisible = false;
    }

}
