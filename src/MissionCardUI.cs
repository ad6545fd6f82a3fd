/*
 * Displays one mission card. Awake injects dependencies and finds three part rows and two
 * completion images by child name, so it must run before PopulateData. PopulateData shows the
 * card, stores the page number, fills each row the mission has with localized text and its check
 * state, and shows a progress count only on the row whose quest is the running one. It also turns
 * the completion banner on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using CakewalkIoC.Injection;

public class MissionCardUI : MonoBehaviour
{

    [HideInInspector]
    public int PageNumber;
    [HideInInspector]
    public bool IsUsed;
	
	private MissionPartUI[] missionParts;
	
	private Image missionCompletedBg;
	private Image missionCompletedCheckmark;

    [Dependency]
    public Localization localization { get; set; }

	private void Awake () {
        // Injection has to happen first, because PopulateData reads localization.
        this.Inject();
        missionParts = new [] {
            RGCommon.Find.ComponentOnChild<MissionPartUI>(this, "MissionPart1"),
            RGCommon.Find.ComponentOnChild<MissionPartUI>(this, "MissionPart2"),
            RGCommon.Find.ComponentOnChild<MissionPartUI>(this, "MissionPart3")
        };
		missionCompletedBg = RGCommon.Find.ComponentOnChild<Image>(this, "MissionCompletedBg");
		missionCompletedCheckmark = RGCommon.Find.ComponentOnChild<Image>(this, "MissionCompletedCheckmark");
	}
	
	/// <summary>
	/// Populates the screens card field with the given entry data and page number
	/// </summary>
	public void PopulateData(int page, Mission mission, QuestState runningQuest) 
    {
		SetVisible(true);
		this.PageNumber = page;
        
        var partCount = mission.Parts.Length;
        for (int i = 0; i < missionParts.Length; i++)
        {
            // Rows past the mission's part count are hidden. For example, a mission with 2 parts
            // hides the third row.
            var isActive = i < partCount;
            missionParts[i].gameObject.SetActive(isActive);
            if (isActive)
            {
                
                missionParts[i].SetText(localization.GetString(mission.Parts[i].Text), localization.GetLanguageFont());
                missionParts[i].SetIsChecked(mission.CompletedTasks[i]);
                // Progress is hidden first, so a reused row doesn't keep an old counter.
                missionParts[i].HideProgress();

                if (mission.Parts[i].QuestId == runningQuest.Id)
                {
                    var requiredProgress = runningQuest.Condition.RequiredProgress;
                    // Only conditions needing more than one step show a counter, such as 2 of 5.
                    if (requiredProgress > 1)
                    {
                        missionParts[i].ShowProgress(runningQuest.Condition.CurrentProgress, requiredProgress);
                    }
                }
            }
            
            SetMissionAsCompleted(mission.MissionCompleted);
        }
    }
    
    /// <summary>
    /// will show or hide mission completed banner
    /// </summary>
    private void SetMissionAsCompleted(bool completed)
    {
        // The background and the checkmark always share one visibility state.
        missionCompletedBg.enabled = missionCompletedCheckmark.enabled = completed;
    }

	/// <summary>
	/// Sets the visibility of this card entry.
	/// </summary>
	public void SetVisible(bool vis) 
    {
        this.gameObject.SetActive(vis);
    }
}
