/*
 * Passes a click on this object to Main as an email-button click.
 */
using UnityEngine;

public class EmailButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.EmailButtonClicked();
	}
}
