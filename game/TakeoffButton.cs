/*
 * Passes a click to Main with target; Levels sets it to a page number minus one.
 */
using UnityEngine;

public class TakeoffButton : MonoBehaviour {
	public Main main;
	public int target;

	void OnClick () {
		main.TakeoffButtonClicked(target);
	}
}
