/*
 * Passes a click on this object to Main's list-open handler.
 */
using UnityEngine;

public class ListOpenButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.ListOpenButtonClicked();
	}
}
