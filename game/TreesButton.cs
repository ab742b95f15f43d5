/*
 * On click, passes this button's on flag to Main.TreesButtonClicked.
 */
using UnityEngine;

public class TreesButton : MonoBehaviour {
	public Main main;
	public bool on;
	
	void OnClick () {
		main.TreesButtonClicked(on);
	}
}
