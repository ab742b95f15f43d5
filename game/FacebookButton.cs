/*
 * Passes a click on this object to Main as a Facebook-button click.
 */
using UnityEngine;

public class FacebookButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.FacebookButtonClicked();
	}
}
