using UnityEngine;

/// <summary>
/// Base class for dialog views.
/// </summary>
public abstract class DialogView : MonoBehaviour
{
	public struct LineContext {
		public bool isFirst;
		public bool isLast;
	}


	public abstract void Say(Dialog.Line line, DialogView.LineContext context);
	public abstract void Clear();
}
