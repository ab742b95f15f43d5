/*
 * On click, passes this button's which value to Main.TextureButtonClicked.
 */
using UnityEngine;

public class TextureButton : MonoBehaviour {
	public Main main;
	public int which;

	void OnClick () {
		main.TextureButtonClicked(which);
	}
}
