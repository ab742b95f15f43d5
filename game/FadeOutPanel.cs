/*
 * Makes a FadePanel's alpha one minus progress, so progress 0.25 gives 0.75.
 */
using UnityEngine;

public class FadeOutPanel : FadePanel {
	protected override float AlphaAt (float progress) {
		return 1f - progress;
	}
}
