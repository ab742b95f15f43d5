/*
 * On click, passes this button's index to Main.ViewPurchasedButtonClicked.
 */
using UnityEngine;

public class ViewPurchasedButton : MonoBehaviour {
	public Main main;
	public int index;

	void OnClick () {
		main.ViewPurchasedButtonClicked(index);
	}
}
