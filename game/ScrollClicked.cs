/*
 * Calls Main.ScrollClicked on click and on every press or release.
 */
using UnityEngine;

public class ScrollClicked : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.ScrollClicked();
	}
	void OnPress(bool press){
		main.ScrollClicked();
	}
}
