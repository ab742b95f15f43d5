/*
 * Passes a click on this object to Main's Facebook-yes handler.
 */
using UnityEngine;

public class FacebookYesButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.FacebookYesButtonClicked();
	}
}
