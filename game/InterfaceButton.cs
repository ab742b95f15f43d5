/*
 * Passes a click to Main with this button's on flag; Levels sets it true on the tablet buttons.
 */
using UnityEngine;

public class InterfaceButton : MonoBehaviour {
	public Main main;
	public bool on;

	void OnClick () {
		main.InterfaceButtonClicked(on);
	}
}
