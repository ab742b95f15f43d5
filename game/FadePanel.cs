using UnityEngine;

/// <summary>
/// Takes the alpha of every widget under this object from one end to the other over duration
/// seconds, then turns itself off. Enabling it again starts over.
/// </summary>
public abstract class FadePanel : MonoBehaviour {
	public float duration = 0.5f;
	private float elapsed;

	protected abstract float AlphaAt(float progress);

	void OnEnable () {
		elapsed = 0f;
	}

	void Update () {
		elapsed += Time.deltaTime;
		float progress = Mathf.Clamp01(elapsed / duration);
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>()) {
			Color c = widget.color;
			c.a = AlphaAt(progress);
			widget.color = c;
		}
		if (progress >= 1f) {
			enabled = false;
		}
	}
}
