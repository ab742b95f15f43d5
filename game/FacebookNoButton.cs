/*
 * Passes a click to Main's Facebook-no handler, always with false.
 */
using UnityEngine;

public class FacebookNoButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.FacebookNoButtonClicked(false);
	}
}
