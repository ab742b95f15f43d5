/*
 * On click, calls Main.TwitterNoButtonClicked, always passing false.
 */
using UnityEngine;

public class TwitterNoButton : MonoBehaviour {
	public Main main;
	
	void OnClick () {
		main.TwitterNoButtonClicked(false);
	}
}
