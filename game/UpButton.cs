/*
 * On click, calls Main.UpButtonClicked with no arguments.
 */
using UnityEngine;

public class UpButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.UpButtonClicked();
	}
}
