/*
 * Passes a click on this object to Main's free-tour handler.
 */
using UnityEngine;

public class FreeTourButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.FreeTourButtonClicked();
	}
}
