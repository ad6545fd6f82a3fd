/*
 * Shows a mission progress panel after a catch. It uses the injected quest and localization
 * services. Awake fills the dependencies, finds the two card children and hides the panel.
 * ShowQuestProgress then either hides the panel, shows the current mission alone, pairs a
 * completed mission with the upcoming one, or pairs the previous mission (forced to complete) with
 * the current one. GetInfoForQuest turns one quest state's condition into localized text with a
 * "current/required" count, plus completed and highlighted flags.
 */
using RGCommon;
using CakewalkIoC.Injection;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

public class CatchDisplayMissionProgress : MonoBehaviour
{
    /// <summary>
    /// Top card holds the completed or previous mission and is hidden when only one mission is
    /// shown.
    /// </summary>
    private CatchDisplayMissionCard missionCardTop;
    private CatchDisplayMissionCard missionCardBottom;

    public string AnyFishProgressTemplateText = "GUI_MissionAnyFishProgress";
    /// <summary>
    /// Unlike the other templates this one is not looked up in localization, and GetInfoForQuest
    /// replaces both placeholders directly.
    /// </summary>
    public string FishProgressTemplateText = "{{fish}} {{progress}}";
    public string MoneyProgressTemplateText = "GUI_MissionMoneyProgress";
    public string TrashProgressTemplateText = "GUI_MissionTrashProgress";

    public string HeadlineOneMission = "GUI_CurrentMissionTitle";
    public string HeadlineNextMission = "GUI_NextMissionTitle";
    public string HeadlineCompletedMission = "GUI_CurrentMissionCompleted";

    /// <summary>
    /// While the quest manager is in the state with this id, the panel is hidden.
    /// </summary>
    public string finalStateId = "PostGame01";

    [CakewalkIoC.Injection.Dependency]
    public Quest QuestManager { get; set; }

    [CakewalkIoC.Injection.Dependency]
    public Localization localization { get; set; }

    private void Awake()
    {
        // Fills QuestManager and localization, which every Show path reads, so it must run first.
        this.Inject();

        missionCardTop = RGCommon.Find.ComponentOnChild<CatchDisplayMissionCard>(this, "MissionCardTop");
        missionCardBottom = RGCommon.Find.ComponentOnChild<CatchDisplayMissionCard>(this, "MissionCardBottom");

        // The panel starts inactive until a catch is reported.
        Hide();
    }

    private void Start()
    {
    }

    public void ShowProgress(Fish fish)
    {
        ShowQuestProgress(fish);
    }

    private void OnFishCaught(Fish fish)
    {
        ShowQuestProgress(fish);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Show(MissionProgressInfo currentMission)
    {
        gameObject.SetActive(true);

        missionCardTop.Hide();

        missionCardBottom.Show(
            currentMission.Text,
            localization.GetString(HeadlineOneMission),
            currentMission.Completed,
            localization.GetLanguageFont());
    }

    private void Show(MissionProgressInfo completedMission, MissionProgressInfo currentMission)
    {
        gameObject.SetActive(true);

        missionCardTop.Show(
            completedMission.Text,
            localization.GetString(HeadlineCompletedMission),
            completedMission.Completed,
            localization.GetLanguageFont());

        missionCardBottom.Show(
            currentMission.Text,
            localization.GetString(HeadlineNextMission),
            currentMission.Completed,
            localization.GetLanguageFont());
    }

    private void ShowQuestProgress(Fish fish)
    {
        QuestState currentState = QuestManager.CurrentState;
        var currentMission = QuestManager.CurrentMission;

        // Reference check against the shared empty mission; a null mission passes here and is
        // handled by the null guards further down.
        if (ReferenceEquals(currentMission, Mission.Empty))
        {
            Hide();
            return;
        }
        
        if (QuestManager.CurrentState.Id == finalStateId)
        {
            Hide();
            return;
        }

        var currentMissionInfo = GetInfoForQuest(currentState, fish);

        // A completed quest that has a following part goes on the top card, and the next quest
        // goes below it. The next quest is built with no fish, so it is never highlighted.
        if (currentMissionInfo.Completed && currentMission != null)
        {
            Mission.MissionPart nextMissionPart = currentMission.GetUpcomingMissionPart(currentState);
            if (!nextMissionPart.IsEmpty())
            {
                var nextState = QuestManager.GetStateFromId(nextMissionPart.QuestId);
                var nextInfo = GetInfoForQuest(nextState, null);
            
                Show(currentMissionInfo, nextInfo);
                return;
            }
        }

        // When the catch did not count toward the current quest, the previous part is shown above
        // it as completed.
        if (!currentMissionInfo.Highlighted && currentMission != null)
        {
            Mission.MissionPart previousMissionPart = currentMission.GetPreviousMissionPart(currentState);
            if (!previousMissionPart.IsEmpty())
            {
                var previousState = QuestManager.GetStateFromId(previousMissionPart.QuestId);
                if (previousState != null)
                {
                    bool forceCompleted = true;
                    var previousInfo = GetInfoForQuest(
                        previousState,
                        null,
                        forceCompleted);

                    Show(previousInfo, currentMissionInfo);
                    return;
                }
            }
        }

        // Used when neither pairing applies, including a null mission.
        Show(currentMissionInfo);
    }

    private MissionProgressInfo GetInfoForQuest(QuestState questState, Fish fish, bool forceCompleted = false)
    {
        MissionProgressInfo info;

        QuestCondition condition = questState.Condition;

        var currentMission = QuestManager.CurrentMission;
        Mission.MissionPart missionPart = currentMission == null
            ? Mission.MissionPart.empty
            : currentMission.GetMissionPartForQuest(questState);
        
        info.Text = string.Empty;
        // Forcing completion also makes the count read full further down.
        info.Completed = condition.IsFullfilled || forceCompleted;
        info.Highlighted = false;

        bool isFishCondition = condition is FishCondition;
        bool isMoneyCondition = condition is MoneyCondition;
        bool isTrashCondition = condition is TrashCondition;

        // Conditions other than fish, money or trash use the mission part's own text with no
        // progress count. If the part is empty, the text stays empty through the replacements
        // below.
        if (!isFishCondition && !isMoneyCondition && !isTrashCondition && !missionPart.IsEmpty())
        {
            info.Text = localization.GetString(missionPart.Text);
            return info;
        }

        // Fish progress
        if (isFishCondition)
        {
            var fishType = ((FishCondition)condition).FishType;
            
            bool isAnyFishQuest = fishType == FishType.None;
            bool isSpecificFishQuest = fishType != FishType.None;

            if (fish != null)
            {
                // An any-fish quest highlights on every catch, while a specific quest highlights
                // only when the caught fish's type matches. With no fish, nothing is highlighted.
                info.Highlighted = isAnyFishQuest || (isSpecificFishQuest && fishType == fish.FishData.fishType);
            }

            info.Text = isAnyFishQuest
                ? localization.GetString(AnyFishProgressTemplateText)
                : FishProgressTemplateText;

            // Use localized name of fish type
            if (isSpecificFishQuest)
            {
                // The fish data's name serves as the localization key for the display name.
                string fishTypeNameId = FishRegistry.Instance.GetFishDatabyType(fishType).name;
                fishTypeNameId = localization.GetString(fishTypeNameId);
                info.Text = info.Text.Replace("{{fish}}", fishTypeNameId);
            }
        }

        if (isMoneyCondition)
        {
            info.Text = localization.GetString(MoneyProgressTemplateText);
            // Money and trash progress is always highlighted, whatever was caught.
            info.Highlighted = true;
        }

        if (isTrashCondition)
        {
            info.Text = localization.GetString(TrashProgressTemplateText);
            info.Highlighted = true;
        }

        // For example, a condition at 2 of 5 gives "2/5", but when forced complete it gives "5/5".
        int currentProgress = forceCompleted ? condition.RequiredProgress : condition.CurrentProgress;
        int requiredProgress = condition.RequiredProgress;
        string progress = $"{currentProgress}/{requiredProgress}";

        info.Text = info.Text.Replace("{{progress}}", progress);

        return info;
    }

    /// <summary>
    /// Value type returned by GetInfoForQuest and passed to the card Show overloads.
    /// </summary>
    public struct MissionProgressInfo
    {
        public string Text;
        public bool Completed;
        public bool Highlighted;
    }
}
