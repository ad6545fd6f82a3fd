/*
 * Listens for bobber hint signals and shows each one on a free hint from a pool of three, creating
 * missing instances on demand. Each hint type maps to a localization key that is translated before
 * display, and a too-late hint appears after a short delay. The pool is filled at start, and the
 * instances are switched off at the end of the first frame.
 */
using CakewalkIoC.Injection;
using System.Collections;
using UnityEngine;

public class BobberHintSpawner : MonoBehaviour
{
	public GameObject bobberTooltipPrefab;

	[Dependency]
	public Localization localization { get; set; }
	[Dependency]
	public GameSession gameSession { get; set; }

	private Camera centerCamera;
	private BobberHint[] bobberHintPool;

	public string lineBreakString = "GUI_BobberLineBreak";
	public string idleString = "GUI_BobberLineIdle";
	public string tooLateString = "GUI_BobberLineTooLate";
	public string tooEarlyString = "GUI_BobberLineTooEarly";
	public string reelReminderString = "GUI_BobberLineReelReminder";
	
	private void Start()
	{
		this.Inject();
		centerCamera = GameObject.Find("CenterCamera").GetComponent<Camera>();
		bobberHintPool = new BobberHint[3];
		FishBehavior.BobberHintSignal.AddListener(SpawnBobberHint);
		PreInstantiateBobberPool();
	}

	private void OnDestroy()
	{
		FishBehavior.BobberHintSignal.RemoveListener(SpawnBobberHint);
	}
	
	/// <summary>
	/// Scans the pool from slot 0 and takes the first empty slot, filling it, or the first idle
	/// hint. When all three are busy the signal is dropped and nothing is shown.
	/// </summary>
	private void SpawnBobberHint(BobberHintType type)
	{
		BobberHint newHint = null;
		int index = 0;

		//instantiate a new hint if there is none 
		while (newHint == null)
		{
			if (index >= bobberHintPool.Length)
				return;

			if (bobberHintPool[index] == null)
			{
				newHint = InstantiateBobberHint();
				bobberHintPool[index] = newHint;
			}
			else if (bobberHintPool[index].ReadyForUse())
			{
				newHint = bobberHintPool[index];
			}
			index++;
		}
		
		string hintText = "error";
		switch (type)
		{
			case BobberHintType.lineBreak:
				hintText = lineBreakString;
				break;
			case BobberHintType.idle:
				hintText = idleString;
				break;
			case BobberHintType.reelInReminder:
				hintText = reelReminderString;
				break;
			case BobberHintType.tooEarly:
				hintText = tooEarlyString;
				break;
			case BobberHintType.tooLate:
				hintText = tooLateString;
				break;
			// Types without a key, such as error, show nothing.
			default:
				return;
		}

		hintText = localization.GetString(hintText);

		if (type == BobberHintType.tooLate)
		{
			newHint.ShowHint(type, hintText, 0.3f); // fish leaping lets the line fall back down and will show an error otherwise
		}
		else
		{
			newHint.ShowHint(type, hintText);
		}
	}

	private bool IsSimpleCasting()
	{
		return gameSession.GetIsSimpleCasting();
	}

	private BobberHint InstantiateBobberHint()
	{
		// Each hint is parented to this object's parent and given this transform as its bobber, so
		// it appears over this object's x and z position.
		GameObject go = Instantiate(bobberTooltipPrefab, transform.position, Quaternion.identity) as GameObject;
		go.transform.parent = transform.parent.transform;
		BobberHint hint = go.GetComponent<BobberHint>();
		hint.Setup(transform, centerCamera);
		return hint;
	}

	private void PreInstantiateBobberPool()
	{
		for (int i = 0; i < bobberHintPool.Length; i++)
		{
			bobberHintPool[i] = InstantiateBobberHint();
		}

		StartCoroutine(DisableBobberHints());
	}

	IEnumerator DisableBobberHints()
	{
		// Hints are hidden only from the end of the first frame. ReadyForUse depends on isActive,
		// not on whether the object is active, so the hints count as free either way.
		yield return new WaitForEndOfFrame();
		for (int i = 0; i < bobberHintPool.Length; i++)
		{
			bobberHintPool[i].gameObject.SetActive(false);
		}
		yield return 0;
	}
}
