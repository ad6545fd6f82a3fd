/*
 * Loads the quest line from a CSV resource into QuestState objects keyed by id, each with a
 * condition object chosen by its type column. It also groups the rows that carry mission columns
 * into an ordered Missions array. The constructor subscribes to game signals, and each handler
 * passes the event to the current state's condition and then usually checks whether that condition
 * is fulfilled. A fulfilled condition makes GoToNextState grant any licence, dispatch the exit
 * signal, mark the quest in its mission, move to the next id and dispatch the enter signal.
 * InitializeQuest must set CurrentState before events arrive, because several handlers read it
 * without a null check.
 */
using CakewalkIoC;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;
using RGCommon;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Quest {
	private string questFilePath = "Quest/QuestLine";
	/// <summary>
	/// State used when no session exists; IsInIntroState compares against this id.
	/// </summary>
	private string startStateId = "Intro01";

	private DialogEndEvent dialogEndSignal;
	private Dictionary<string, QuestState> states;
	private InventoryManager inventoryManager;
	private RGOmniataTracking tracking;

	public Quest(DialogEndEvent dialogEndEvent, InventoryManager inventoryManager, RGOmniataTracking tracking) {
		this.EnterQuestStateSignal = new Signal<QuestState>();
		this.ExitQuestStateSignal = new Signal<QuestState>();

		this.dialogEndSignal = dialogEndEvent;
		this.inventoryManager = inventoryManager;
		this.tracking = tracking;

		SinkerCasting.CatchFishSignal.AddListener(OnCatchFishSignal);
		CatchDisplay.CatchDisplaySignal.AddListener(OnCatchDisplaySignal);
		Tutorial.StateChangeSignal.AddListener(OnTutorialSignal);
		this.dialogEndSignal.AddListener(OnDialogEnd);
		BuyableItem.BuyableItemSignal.AddListener(OnBuyItem);
		FishODexCloseButton.SelectSignal.AddListener(OnFishODexClose);
		EnterGamePlayScene.Enter.AddListener(OnEnterGamePlayScene);

		this.states = new Dictionary<string, QuestState>();
		ParseQuestData();
	}

	public Signal<QuestState> EnterQuestStateSignal { get; private set; }
	public Signal<QuestState> ExitQuestStateSignal { get; private set; }

	public QuestState CurrentState { get; private set; }

	public Mission[] Missions { get; private set; }

	/// <summary>
	/// Returns Mission.Empty when there is no current state or when the current state belongs to no
	/// mission.
	/// </summary>
	public Mission CurrentMission {
		get {
			int activeMissionIndex = GetActiveMissionIndex();
			if(activeMissionIndex == -1) return Mission.Empty;
			return Missions[activeMissionIndex];
		}
	}

	public bool IsInIntroState() {
		return CurrentState != null && CurrentState.Id == this.startStateId;
	}

	public bool IsInBeachTutorialState() {
		return CurrentState != null && (CurrentState.Id == "Tutorial01" ||
		                                CurrentState.Id == "Tutorial02" ||
		                                CurrentState.Id == "Tutorial03");
	}

	/// <summary>
	/// StateNumber is the state's CSV row index, so row 5 in a table of 20 parsed states gives 5 /
	/// 20 = 0.25; a null state gives 0.
	/// </summary>
	public float GetProgress(QuestState questState) {
		if(questState == null)
			return 0f;

		return (float)questState.StateNumber / this.states.Count;
	}

	private void ParseQuestData() {
		CSVTable table = new CSVTable();
		table.LoadFromResources(questFilePath);

		// The row index i becomes StateNumber even when earlier rows were skipped, so numbers
		// follow table positions rather than the parsed count.
		for(int i = 0; i < table.NumRows; i++) {
			try {
				QuestState state = CreateState(table.GetRow(i), i);
				states.Add(state.Id, state);
			} catch(Exception error) {
				Debug.LogError("Failed to create quest state: " + error.Message);
			}
		}

		// Missions are built from the raw rows, whether or not each row produced a state.
		CreateMissions(table);
	}

	/// <summary>
	/// With a session, the saved progress and notification flag are copied onto the freshly parsed
	/// state with the same id; an id not in the table makes the dictionary indexer throw
	/// KeyNotFoundException. Without a session the quest starts at startStateId.
	/// </summary>
	public void InitializeQuest(Session session) {
		if(session != null) {
			int progress = session.QuestState.Condition.CurrentProgress;
			bool hasNoti = session.QuestState.HasNotification;

			QuestState state = this.states[session.QuestState.Id];
			state.Condition.CurrentProgress = progress;
			state.HasNotification = hasNoti;
			CurrentState = state;
		} else {
			CurrentState = this.states[this.startStateId];
		}

		// Recomputes the mission completion flags for the restored position, because parsing
		// rebuilt every mission.
		SyncMissionCompletedStatus();
	}

	/// <summary>
	/// Drops the current state and reloads every state and mission, so InitializeQuest has to run
	/// again before any handler reads CurrentState.
	/// </summary>
	public void Reset() {
		CurrentState = null;
		this.states = new Dictionary<string, QuestState>();
		ParseQuestData();
	}

	/// <summary>
	/// Rows missing MissionNumber or MissionTask are skipped. Parts collect per number, and a
	/// number joins the order list whenever it differs from the last one added. Rows numbered 1, 1,
	/// 2 give missions [1, 2], while 1, 2, 1 gives [1, 2, 1], and both mission-1 entries hold the
	/// same two parts.
	/// </summary>
	private void CreateMissions(CSVTable csv) {
		Dictionary<int, List<Mission.MissionPart>> missionData = new Dictionary<int, List<Mission.MissionPart>>();
		List<int> preparedMissionNumbers = new List<int>();
		for(int i = 0; i < csv.NumRows; i++) {
			if(!csv.GetRow(i).NotEmpty("MissionNumber"))
				continue;

			if(!csv.GetRow(i).NotEmpty("MissionTask"))
				continue;

			int missionNumber = csv.GetRow(i).GetColumnInt("MissionNumber");
			string missionTask = csv.GetRow(i).GetColumn("MissionTask");
			string questId = csv.GetRow(i).GetColumn("State");

			Mission.MissionPart missionPart;
			missionPart.QuestId = questId;
			missionPart.Text = missionTask;

			if(!missionData.ContainsKey(missionNumber))
				missionData.Add(missionNumber, new List<Mission.MissionPart>());

			missionData[missionNumber].Add(missionPart);

			if(preparedMissionNumbers.Count == 0 || preparedMissionNumbers[preparedMissionNumbers.Count - 1] != missionNumber)
				preparedMissionNumbers.Add(missionNumber);
		}

		this.Missions = new Mission[preparedMissionNumbers.Count];
		for(int i = 0; i < preparedMissionNumbers.Count; i++) {
			int missionNumber = preparedMissionNumbers[i];
			this.Missions[i] = new Mission(missionNumber, missionData[missionNumber].ToArray());
		}
	}

	/// <summary>
	/// Columns are read by position here, while CreateMissions reads them by header name; any
	/// exception propagates to ParseQuestData, which skips the row.
	/// </summary>
	private QuestState CreateState(CSVTable.Row csvRow, int stateNumber) {
		string id = csvRow.GetColumn(0);
		string conditonType = csvRow.GetColumn(1);
		int requiredNum = csvRow.GetColumnInt(2);
		string param1 = csvRow.GetColumn(3);
		bool hasNoti = csvRow.GetColumnBool(4);
		// An empty star column defaults to FishStar.One. An empty licence column defaults to
		// Location.None, which means no reward.
		FishStar requiredStar = csvRow.HasValue(5) ? (FishStar)csvRow.GetColumnInt(5) : FishStar.One;
		string requiredSceneA = csvRow.GetColumn(6);
		string shopKeeper01Dialog = csvRow.GetColumn(7);
		string shopKeeper02Dialog = csvRow.GetColumn(8);
		string chatDialog = csvRow.GetColumn(9);
		Location licenseReward = csvRow.HasValue(10) ? (Location)Enum.Parse(typeof(Location), csvRow.GetColumn(10)) : Location.None;
		string nextStateId = csvRow.GetColumn(11);
		QuestCondition condition;
		// The type column picks the condition class and which of param1, requiredNum, requiredStar
		// and requiredSceneA it receives; an unknown type throws.
		switch(conditonType) {
			case "Fish": condition = new FishCondition(EnumHelper.GetEnumByName<FishType>(param1), requiredStar, requiredNum, requiredSceneA); break;
			case "Dialog": condition = new DialogCondition(param1); break;
			case "Money": condition = new MoneyCondition(requiredNum); break;
			case "Navigation": condition = new NavigationCondition(param1); break;
			case "Chat": condition = new ChatCondition(param1); break;
			case "ChatAndClose": condition = new ChatAndCloseCondition(param1); break;
			case "BuyRod": condition = new BuyRodCondition(EnumHelper.GetEnumByName<RodType>(param1)); break;
			case "Trash": condition = new TrashCondition(requiredNum, requiredSceneA); break;
			case "BuyBobber": condition = new BuyBobberCondition(EnumHelper.GetEnumByName<BobberType>(param1)); break;
			case "BuyReel": condition = new BuyReelCondition(EnumHelper.GetEnumByName<ReelType>(param1)); break;
			case "BuyBait": condition = new BuyBaitCondition(EnumHelper.GetEnumByName<BaitType>(param1)); break;
			case "Tutorial": condition = new TutorialCondition(); break;
			case "CatchAll": condition = new CatchAllCondition(); break;
			default: throw new Exception("No ConditionType of type: " + csvRow.GetColumn(1) + " could be found.");
		}

		return new QuestState(id, stateNumber, nextStateId, condition, hasNoti, shopKeeper01Dialog,
			shopKeeper02Dialog, chatDialog, licenseReward);
	}

	/// <summary>
	/// No progress check here: a catch is evaluated when the catch display hides, in
	/// OnCatchDisplaySignal.
	/// </summary>
	private void OnCatchFishSignal(Fish fish) {
		CurrentState.Condition.OnCatchFishSignal(fish, inventoryManager.Inventory);
	}

	private void OnDialogEnd(string dialogId) {
		CurrentState.Condition.OnDialogEnd(dialogId);
		CheckProgress();
	}

	/// <summary>
	/// Only purchases count. An item type outside the four listed still runs CheckProgress without
	/// notifying the condition.
	/// </summary>
	private void OnBuyItem(string itemId, BuyableItemEventType eventType, BuyableItem.ItemType itemType) {
		switch(eventType) {
			case BuyableItemEventType.ItemPurchased:
				switch (itemType) {
					case BuyableItem.ItemType.Rod:
						CurrentState.Condition.OnBuyRod(EnumHelper.GetEnumByName<RodType>(itemId));
						break;
					
					case BuyableItem.ItemType.Reel:
						CurrentState.Condition.OnBuyReel(EnumHelper.GetEnumByName<ReelType>(itemId));
						break;
						
					case BuyableItem.ItemType.Bobber:
						CurrentState.Condition.OnBuyBobber(EnumHelper.GetEnumByName<BobberType>(itemId));
						break;
						
					case BuyableItem.ItemType.Bait:
						CurrentState.Condition.OnBuyBait(EnumHelper.GetEnumByName<BaitType>(itemId));
						break;
				}
				CheckProgress();
				break;
		}
	}

	private void OnCatchDisplaySignal(CatchDisplayEventType type) {
		switch(type) {
			case CatchDisplayEventType.Hide:
				CheckProgress();
				break;
		}
	}

	private void OnEnterGamePlayScene(string sceneName) {
		if(this.CurrentState != null) {
			this.CurrentState.Condition.OnEnterGamePlayScene(sceneName);
			CheckProgress();
		}
	}

	private void OnTutorialSignal(TutorialStateType eventType) {
		if(eventType == TutorialStateType.End) {
			CurrentState.Condition.OnTutorialEnd();
			CheckProgress();
		}
	}

	private void OnFishODexClose() {
		if(this.CurrentState != null) {
			this.CurrentState.Condition.OnFishODexClose();
			CheckProgress();
		}
	}

	/// <summary>
	/// Advances at most one state per event; the next state's condition is not checked until
	/// another event arrives, even if it is already fulfilled.
	/// </summary>
	private void CheckProgress() {
		if(CurrentState.Condition.IsFullfilled)
			GoToNextState();
	}

	/// <summary>
	/// The next state is looked up before anything changes, so a missing NextStateId throws with
	/// CurrentState and licences untouched, after tracking has already reported the completion.
	/// Exit listeners receive the old state and enter listeners, such as Tutorial, the new one.
	/// </summary>
	public void GoToNextState() {
		tracking.TrackQuestCompleted(this.CurrentState, inventoryManager);
		
		QuestState nextState;
		if(!states.TryGetValue(CurrentState.NextStateId, out nextState)) {
			throw new KeyNotFoundException("Cannot find QuestState with id: " + CurrentState.NextStateId);
		}

		// Location.None marks a step with no licence reward.
		if(CurrentState.LicenseReward != Location.None)
			this.inventoryManager.Inventory.Licenses.Add(CurrentState.LicenseReward);

		ExitQuestStateSignal.Dispatch(CurrentState);
		OnQuestCompleted(CurrentState);

		SetCurrentState(nextState);

		EnterQuestStateSignal.Dispatch(CurrentState);
	}

	/// <summary>
	/// Only the first mission that contains the state records it.
	/// </summary>
	private void OnQuestCompleted(QuestState state) {
		for(int i = 0, iEnd = Missions.Length; i < iEnd; i++) {
			if(Missions[i].ContainsQuest(state)) {
				Missions[i].SetQuestCompleted(state);
				break;
			}
		}
	}

	/// <summary>
	/// Every mission before the active one is marked completed, because GetActiveMissionIndex
	/// returns the first mission containing the state, so none before it does. A state in no
	/// mission gives index -1 and marks none.
	/// </summary>
	private void SetCurrentState(QuestState state) {
		CurrentState = state;

		bool isMissionCompleted = true;
		int activeMissionIndex = GetActiveMissionIndex();
		if(activeMissionIndex > -1) {
			for(int i = 0; i < activeMissionIndex; i++) {
				if(Missions[i].ContainsQuest(state)) {
					isMissionCompleted = false;
				}

				if(isMissionCompleted)
					Missions[i].SetMissionCompleted();
			}
		}
	}

	public int GetActiveMissionIndex() {
		if(CurrentState == null)
			return -1;

		for(int i = 0; i < Missions.Length; i++) {
			if(Missions[i].ContainsQuest(CurrentState)) {
				return i;
			}
		}
		return -1;
	}

	public QuestState GetStateFromId(string id) {
		if(states.ContainsKey(id))
			return states[id];
		return null;
	}

	/// <summary>
	/// Missions up to and including the active one mark their quests up to the current state; later
	/// missions are reset. With no current state, every mission is reset; a state in no mission
	/// (FinishedGame) comes after them all and completes every mission.
	/// </summary>
	public void SyncMissionCompletedStatus() {
		int activeMissionIndex = -1;
		if(CurrentState != null) {
			// Starts at the last index so a state found in no mission counts as past all of them:
			// with three missions, index 2 marks all three up to it.
			activeMissionIndex = Missions.Length - 1;
			for(int i = 0, iEnd = Missions.Length; i < iEnd; i++) {
				if(Missions[i].ContainsQuest(CurrentState)) {
					activeMissionIndex = i;
					break;
				}
			}
		}

		for(int i = 0, iEnd = Missions.Length; i < iEnd; i++) {
			if(i <= activeMissionIndex) {
				Missions[i].MarkQuestsAsCompletedUpTo(CurrentState);
			} else {
				Missions[i].Reset();
			}
		}
	}
}
