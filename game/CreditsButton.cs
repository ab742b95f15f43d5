/*
 * Passes a click on this object to Main as a credits-button click.
 */
using UnityEngine;

public class CreditsButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.CreditsButtonClicked();
	}
}
