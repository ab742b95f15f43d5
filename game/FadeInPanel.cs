/*
 * Makes a FadePanel's alpha equal its progress, so progress 0.25 gives alpha 0.25.
 */
using UnityEngine;

public class FadeInPanel : FadePanel {
	protected override float AlphaAt (float progress) {
		return progress;
	}
}
