/*
 * On click, calls Main.SettingsButtonClicked with no arguments.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.SettingsButtonClicked();
	}
}
