/*
 * On click, calls Main.StoreButtonClicked with no arguments.
 */
using UnityEngine;

public class StoreButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.StoreButtonClicked();
	}
}
