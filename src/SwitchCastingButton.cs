/*
 * One of the casting-mode buttons: each stands for simple casting on or off, shows the glow and
 * active sprite when that matches the session, and on select writes its mode to the session and
 * has the parent ControllerSettingsGui refresh all the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using CakewalkIoC;
using CakewalkIoC.Injection;

public class SwitchCastingButton : ButtonEffect {

	public Sprite defaultBackGround;
	public Sprite activeBackGround;
	public Image selectedGlow;
	public Image backgroundImage;
	public bool clickToCastBtn;
	private bool isInitReady;
	private ControllerSettingsGui controllerSettingGui;

	[Dependency]
	public GameSession gameSession{ get; set;}

	[Dependency]
	public Quest Quest{ get; set; }

	[Dependency]
	public Localization localization{ get; set;}

	private bool AllowedToSwitch{
		get{
			// True only in the quest state with Id "Tutorial01"; in that state the button is
			// greyed, unselectable and ignores selects.
			return Quest.CurrentState != null && Quest.CurrentState.Id == "Tutorial01";
		}
	}

	protected override void Awake(){
		base.Awake ();
		controllerSettingGui = GetComponentInParent<ControllerSettingsGui> ();
	}

	private void Start(){
		// UpdateVisual does nothing until Start sets this flag.
		isInitReady = true;
		UpdateVisual ();
	}

	private void OnEnable(){
		if (AllowedToSwitch) {
			backgroundImage.color = Color.grey;
			SetIsSelectable (false);
		} else {
			SetIsSelectable (true);
			UpdateVisual ();
		}
	}

	public void UpdateVisual(){
		if (isInitReady) {
			// A button with clickToCastBtn true is selected when simple casting is on; one with
			// false when it is off.
			bool isSelected = gameSession.GetIsSimpleCasting () == clickToCastBtn;
			selectedGlow.gameObject.SetActive (isSelected);
			backgroundImage.sprite = isSelected ? activeBackGround : defaultBackGround;
		}
	}



	public override GazeButton.PostSelectAction OnSelect (GameObject obj){
		if (AllowedToSwitch)
			return GazeButton.PostSelectAction.Restart;

		gameSession.SetCastingModeSimple (clickToCastBtn);
		controllerSettingGui.OnSwitchButtonClick ();
		UpdateVisual ();
		return base.OnSelect (obj);
	}



}
