/*
 * Switches the attached Text between two editable colours. Each channel is written on a 0–255
 * scale and divided down to Unity's 0–1 range.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorText : MonoBehaviour {

	public Color defaultColor = new Color(113 / 255f, 0 / 255f, 173 / 255f, 1f);
	public Color highlightColor = new Color(255 / 255f, 254 / 255f, 0 / 255f, 1f);

	public void HightlightText() {
		GetComponent<Text>().color = highlightColor;
	}

	public void DefaultText() {
		GetComponent<Text>().color = defaultColor;
	}
}
