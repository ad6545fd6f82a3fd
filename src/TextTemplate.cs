using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the {{name}} variables of its Text; the template is the text the Text held first.
/// </summary>
[RequireComponent(typeof(Text))]
public class TextTemplate : MonoBehaviour {

	private Text text;
	private string template;

	public void SetVariables(Dictionary<string, string> variables, Font font) {
		if (text == null) {
			text = GetComponent<Text>();
			template = text.text;
		}

		string result = template;
		foreach (KeyValuePair<string, string> variable in variables)
			result = result.Replace("{{" + variable.Key + "}}", variable.Value);
		text.text = result;

		if (font != null)
			text.font = font;
	}
}
