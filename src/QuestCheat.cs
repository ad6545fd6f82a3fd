/*
 * Holds cheat and money key bindings and injects the quest and inventory when the component wakes.
 */
using UnityEngine;
using CakewalkIoC.Injection;

public class QuestCheat : MonoBehaviour {
	public KeyCode cheatKey = KeyCode.Q;
	public KeyCode addMoneyKey = KeyCode.M;

	[Dependency]
	public Quest quest { get; set; }
	
	[Dependency]
	public InventoryManager InventoryManager { get; set; }
	
	void Awake() {
		this.Inject();
	}
}
