/*
 * A quest condition that adds one to progress on entering the gameplay scene named in its
 * constructor; the required progress is 1.
 */
using System;

[Serializable]
public class NavigationCondition : QuestCondition {
	private string sceneName;

	public NavigationCondition(string sceneName) {
		this.CurrentProgress = 0;
		this.RequiredProgress = 1;
		this.sceneName = sceneName;
	}

	public override void OnEnterGamePlayScene(string sceneName) {
		if(sceneName == this.sceneName)
			this.CurrentProgress++;
	}
}
