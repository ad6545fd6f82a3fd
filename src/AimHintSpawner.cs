/*
 * Shows localized cast-timing hints from a pool of three BobberHint objects placed at the
 * spawner's position. Start fills the pool, and a coroutine deactivates every hint at the end of
 * that frame. Each BobberHintSignal then reuses the first slot that is empty or reports
 * ReadyForUse.
 */
using System.Collections;
using CakewalkIoC.Injection;
using UnityEngine;

public class AimHintSpawner : MonoBehaviour
{
    [Dependency]
    public Localization localization { get; set; }

    public GameObject bobberTooltipPrefab;
    public string castTooEarlyString = "GUI_BobberCastTooEarly";
    public string castTooLateString = "GUI_BobberCastTooLate";
    Camera centerCamera;
    
    BobberHint[] bobberHintPool;

    void Start()
    {
        this.Inject();
        // Start fails here if no object named CenterCamera exists in the scene.
        centerCamera = GameObject.Find("CenterCamera").GetComponent<Camera>();
        bobberHintPool = new BobberHint[3];
        FishBehavior.BobberHintSignal.AddListener(SpawnBobberHint);
        PreInstantiateBobberPool();
    }

    void OnDestroy()
    {
        FishBehavior.BobberHintSignal.RemoveListener(SpawnBobberHint);
    }

    /// <summary>
    /// Slots are scanned in order, and an empty slot gets a fresh instance. When all three are busy
    /// the hint is dropped with no message.
    /// </summary>
    void SpawnBobberHint (BobberHintType type)
    {
        BobberHint freeHintBoberSpot = null;
        var i = 0;
        while (freeHintBoberSpot == null)
        {
            if (i >= bobberHintPool.Length)
                return;

            if (bobberHintPool[i] == null)
            {
                freeHintBoberSpot = InstantiateBobberHint();
                bobberHintPool[i] = freeHintBoberSpot;
            }
            else if (bobberHintPool[i].ReadyForUse())
            {
                freeHintBoberSpot = bobberHintPool[i];
            }
            i++;
        }
        var text = "error"; 
        switch (type)
        {
            case BobberHintType.castTooEarly:
                text = castTooEarlyString;
                break;
            case BobberHintType.castTooLate:
                text = castTooLateString;
                break;
            // Other hint types return before anything is shown, even if a slot was just picked or
            // created.
            default:
                return;
        }
        text = localization.GetString(text);
        if (type == BobberHintType.castTooLate || type == BobberHintType.castTooEarly)
        {
            freeHintBoberSpot.ShowHint(type, text, 0.5f);
        }
        else
            freeHintBoberSpot.ShowHint(type, text);
    }
    
    BobberHint InstantiateBobberHint()
    {
        var obj = (GameObject)Instantiate(bobberTooltipPrefab, transform.position, Quaternion.identity);
        // Hints become siblings of the spawner, so the spawner needs a parent.
        obj.transform.parent = transform.parent.transform;
        var bobberHint = obj.GetComponent<BobberHint>();
        bobberHint.Setup(transform, centerCamera);
        return bobberHint;
    }

    void PreInstantiateBobberPool()
    {
        for (var i = 0; i < bobberHintPool.Length; i++)
        {
            bobberHintPool[i] = InstantiateBobberHint();
        }
        StartCoroutine(DisableBobberHints());
    }

    IEnumerator DisableBobberHints()
    {
        // The hints stay active for one frame before they are turned off.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < bobberHintPool.Length; i++)
        {
            bobberHintPool[i].gameObject.SetActive(false);
        }
        yield return 0;
    }
}
