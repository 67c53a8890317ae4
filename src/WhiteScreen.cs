/*
 * Shows the renderer, fades its material alpha down over a duration after a delay, and then hides
 * it again.
 */
using UnityEngine;
using System.Collections;

public class WhiteScreen : MonoBehaviour {
	private Renderer _Renderer;

	void Awake () {
		_Renderer = GetComponent<Renderer>();
		_Renderer.enabled = false;
	}

	public void Show(float time = 0.5f, float delay = 0.1f) {
		_Renderer.enabled = true;
		StartCoroutine(Fade(time, delay));
	}

	private IEnumerator Fade(float duration, float delay) {
		float timer = duration + delay;
		Color color = _Renderer.material.color;
		_Renderer.enabled = true;
		while (timer > 0) {
			// Alpha exceeds 1 during the delay: with time 0.5 and delay 0.1 it starts at 1.2, so
			// the screen stays fully opaque before it fades.
			color.a = (timer / duration);
			_Renderer.material.color = color;
			yield return null;
			timer -= Time.deltaTime;
		}
		_Renderer.enabled = false;
	}
}
