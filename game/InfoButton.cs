/*
 * Passes a click on this object to Main's info handler.
 */
using UnityEngine;

public class InfoButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.InfoButtonClicked();
	}
}
