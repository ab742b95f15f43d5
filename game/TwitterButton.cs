/*
 * On click, calls Main.TwitterButtonClicked with no arguments.
 */
using UnityEngine;

public class TwitterButton : MonoBehaviour {
	public Main main;

	void OnClick () {
		main.TwitterButtonClicked();
	}
}
