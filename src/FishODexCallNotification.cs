using System.Collections;
using UnityEngine;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;

/// <summary>
/// Rings (CallSignal with true) while the quest state has a notification; opening the phone
/// answers the call and clears the notification.
/// </summary>
public class FishODexCallNotification : MonoBehaviour {

	public static Signal<Transform, bool> CallSignal = new Signal<Transform, bool>();

	[Dependency]
	public Quest Quest { get; set; }

	private bool calling;

	IEnumerator Start() {
		this.Inject();
		Quest.EnterQuestStateSignal.AddListener(OnEnterQuestState);
		FishODexSpawner.FishODexSpawnSignal.AddListener(OnSpawnFishODex);
		// The one-frame wait lets listeners added in other Start methods hear the first ring.
		yield return null;
		SetCalling(Quest.CurrentState != null && Quest.CurrentState.HasNotification);
	}

	void OnDestroy() {
		if (Quest == null)
			return;
		Quest.EnterQuestStateSignal.RemoveListener(OnEnterQuestState);
		FishODexSpawner.FishODexSpawnSignal.RemoveListener(OnSpawnFishODex);
	}

	private void OnEnterQuestState(QuestState state) {
		SetCalling(state.HasNotification);
	}

	private void OnSpawnFishODex(FishODexSpawnContent content) {
		if (Quest.CurrentState != null)
			Quest.CurrentState.HasNotification = false;
		SetCalling(false);
	}

	private void SetCalling(bool value) {
		if (calling == value)
			return;
		calling = value;
		CallSignal.Dispatch(transform, calling);
	}
}
