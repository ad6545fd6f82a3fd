using CakewalkIoC.Injection;
using RGCommon;
using UnityEngine;

/// <summary>
/// Mission pages sit PaddingBetweenCards apart horizontally. Four cards are reused as the content
/// scrolls, and the reachable pages run from 0 to the active mission index, or to the last mission
/// when the state is in none (FinishedGame).
/// </summary>
public class MissionLog : MonoBehaviour
{
	#region Fields
	#region Public
	public float PaddingBetweenCards = 1400f;
	#endregion
	#region Private
	bool IsInitialized = false, startHasRun = false;
	int currentPage = 0;

	// Child controls
	FlipPageButton scrollLeftBtn, scrollRightBtn;
	GameObject scrollContent;
	MissionCardUI[] missionCards;
	MissionCardUI leftmostCard;
	#endregion
	#endregion

	#region Properties
	#region Public
	[Dependency] public Quest QuestManager { get; set; }
	#endregion
	#endregion

	#region Methods
	#region Public methods
	#endregion
	#region Private methods
	#region Monohevavios
	void Start()
	{
		// Dependency injection
		this.Inject();

		// Get child control references
		scrollLeftBtn = Find.ComponentOnChild<FlipPageButton>(this, "LeftButton");
		scrollRightBtn = Find.ComponentOnChild<FlipPageButton>(this, "RightButton");
		scrollContent = Find.ChildByName(this, "ScrollingMask/ScrollingContent");

		// Setup
		scrollLeftBtn.IsNextButton = false;
		scrollRightBtn.IsNextButton = true;

		missionCards = new MissionCardUI[]
		{
			Find.ComponentOnChild<MissionCardUI>(this, "ScrollingMask/ScrollingContent/MissionCard1"),
			Find.ComponentOnChild<MissionCardUI>(this, "ScrollingMask/ScrollingContent/MissionCard2"),
			Find.ComponentOnChild<MissionCardUI>(this, "ScrollingMask/ScrollingContent/MissionCard3"),
			Find.ComponentOnChild<MissionCardUI>(this, "ScrollingMask/ScrollingContent/MissionCard4")
		};
		leftmostCard = missionCards[0];

		foreach (var card in missionCards)
			card.SetVisible(false);

		// Bind button events
		scrollLeftBtn.SelectSignal.AddListener(OnScrollLeft);
		scrollRightBtn.SelectSignal.AddListener(OnScrollRight);

		startHasRun = true;
		PopulateData();
	}

	void OnEnable()
	{
		// Does nothing before Start, because startHasRun is still false.
		PopulateData();
	}

	void PopulateData()
	{
		if (QuestManager != null && startHasRun)
		{
			// The cards are rebuilt even on the same page, as the quest may have moved on.
			IsInitialized = false;
			Scroll(GetLastPage(), false);
		}
	}

	void CheckScrollButtonStatus()
	{
		if(QuestManager == null) { return; }
		// The first flag is true when a page lies to the left, the second when one lies to the
		// right.
		bool onFirstPage = currentPage > 0;
		bool onLastPage = currentPage < GetLastPage();

		scrollLeftBtn.gameObject.SetActive(onFirstPage);
		scrollRightBtn.gameObject.SetActive(onLastPage);
	}

	void OnScrollLeft()
	{
		Scroll(currentPage - 1);
	}

	void OnScrollRight()
	{
		Scroll(currentPage + 1);
	}

	void Scroll(int toPage, bool transition = true)
	{
		currentPage = toPage;
		// With an active index of 2, only pages 0 to 2 can be reached.
		currentPage = Mathf.Clamp(currentPage, 0, GetLastPage());

		// Page 3 with a padding of 1400 gives x = -4200.
		float xPos = PaddingBetweenCards * currentPage * -1;

		// Cancels a running slide, so a new tap retargets from the current position.
		if (LeanTween.isTweening(scrollContent))
			LeanTween.cancel(scrollContent);

		if (transition)
		{
			LeanTween.moveLocalX(scrollContent, xPos, 0.4f).setEase(LeanTweenType.easeOutSine)
			.setOnUpdate(OnScrollUpdate);
		}
		else
		{
			var pos = scrollContent.transform.localPosition;
			scrollContent.transform.localPosition = new Vector3(xPos, pos.y, pos.z);
			OnScrollUpdate(xPos);
		}

		CheckScrollButtonStatus();
	}

	// Wanted to make this as cheap/fast as possible and still have something
	// not looking like crap when animating
	void OnScrollUpdate(float xPos)
	{
		// The leftmost card sits one page before the visible one, so a card stays on each side
		// during a slide. At x = -4200 this gives 3 - 1 = 2, and the cards cover pages 2 to 5.
		int leftmostPage = Mathf.FloorToInt(-xPos / PaddingBetweenCards) - 1;
		if (leftmostPage < 0)
			leftmostPage = 0;

		// Cards are rebuilt only when the leftmost page changes, or on the first call.
		if (leftmostCard.PageNumber != leftmostPage || !IsInitialized)
		{
			IsInitialized = true;
			QuestState state = QuestManager.CurrentState;
			int activeMissionIndex = GetLastPage();

			for (int i = 0; i < missionCards.Length; i++)
			{
				int page = leftmostPage + i;
				// Cards for pages past the active mission are hidden.
				bool isActiveQuest = page <= activeMissionIndex;

				if (isActiveQuest)
				{
					var cardPos = missionCards[i].transform.localPosition;
					missionCards[i].transform.localPosition = new Vector3(page * PaddingBetweenCards, cardPos.y, cardPos.z);
					missionCards[i].PageNumber = page;

					missionCards[i].PopulateData(page, QuestManager.Missions[page], state);
				}
				else
				{
					missionCards[i].SetVisible(false);
				}
			}
		}
	}

	// FinishedGame is in no mission and comes after them all.
	int GetLastPage()
	{
		int activeMissionIndex = QuestManager.GetActiveMissionIndex();
		return activeMissionIndex == -1 ? QuestManager.Missions.Length - 1 : activeMissionIndex;
	}

	void MoveToLocalX(Transform t, float x)
	{
		t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
	}

	void OnDestroy()
	{
		if (scrollLeftBtn != null)
		{
			scrollLeftBtn.SelectSignal.RemoveListener(OnScrollLeft);
		}
		if (scrollRightBtn != null)
		{
			scrollRightBtn.SelectSignal.RemoveListener(OnScrollRight);
		}
	}
	#endregion
	#region Events
	#endregion
	#region Button callbacks
	#endregion
	#endregion
	#endregion
}
