using System;

/// <summary>
/// A numbered group of quest states, one part per state, with a completed flag per part in the
/// same order as Parts.
/// </summary>
public class Mission {
	/// <summary>
	/// Stands for "no mission": number -1 and no parts.
	/// </summary>
	public static readonly Mission Empty = new Mission(-1, new MissionPart[0]);

	public Mission(int missionNumber, MissionPart[] parts) {
		this.MissionNumber = missionNumber;
		this.Parts = parts;
		this.CompletedTasks = new bool[parts.Length];
	}

	public int MissionNumber { get; private set; }
	public MissionPart[] Parts { get; private set; }
	public bool[] CompletedTasks { get; private set; }

	/// <summary>
	/// True once every part is completed; a mission without parts is never completed.
	/// </summary>
	public bool MissionCompleted {
		get { return Parts.Length > 0 && Array.TrueForAll(CompletedTasks, completed => completed); }
	}

	public bool ContainsQuest(QuestState state) {
		return IndexOf(state) != -1;
	}

	public void SetQuestCompleted(QuestState state) {
		int index = IndexOf(state);
		if(index != -1)
			CompletedTasks[index] = true;
	}

	public void SetMissionCompleted() {
		for(int i = 0; i < CompletedTasks.Length; i++)
			CompletedTasks[i] = true;
	}

	/// <summary>
	/// Parts before the state's part are completed, the rest not. A state outside this mission
	/// completes every part.
	/// </summary>
	public void MarkQuestsAsCompletedUpTo(QuestState state) {
		int index = IndexOf(state);
		for(int i = 0; i < CompletedTasks.Length; i++)
			CompletedTasks[i] = index == -1 || i < index;
	}

	public void Reset() {
		for(int i = 0; i < CompletedTasks.Length; i++)
			CompletedTasks[i] = false;
	}

	/// <summary>
	/// The part after the state's part, or MissionPart.empty when it is the last or not here.
	/// </summary>
	public MissionPart GetUpcomingMissionPart(QuestState state) {
		int index = IndexOf(state);
		return index != -1 && index + 1 < Parts.Length ? Parts[index + 1] : MissionPart.empty;
	}

	/// <summary>
	/// The part before the state's part, or MissionPart.empty when it is the first or not here.
	/// </summary>
	public MissionPart GetPreviousMissionPart(QuestState state) {
		int index = IndexOf(state);
		return index > 0 ? Parts[index - 1] : MissionPart.empty;
	}

	public MissionPart GetMissionPartForQuest(QuestState state) {
		int index = IndexOf(state);
		return index != -1 ? Parts[index] : MissionPart.empty;
	}

	private int IndexOf(QuestState state) {
		if(state != null) {
			for(int i = 0; i < Parts.Length; i++) {
				if(Parts[i].QuestId == state.Id)
					return i;
			}
		}
		return -1;
	}

	public struct MissionPart {
		public static readonly MissionPart empty = new MissionPart();

		public string QuestId;
		/// <summary>
		/// Localization key of the task text.
		/// </summary>
		public string Text;

		public bool IsEmpty() {
			return string.IsNullOrEmpty(QuestId);
		}
	}
}
