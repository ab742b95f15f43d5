/*
 * On click, passes this button's index to Main.PurchaseButtonClicked.
 */
using UnityEngine;

public class PurchaseButton : MonoBehaviour {
	public Main main;
	public int index;

	void OnClick () {
		main.PurchaseButtonClicked(index);
	}
}
