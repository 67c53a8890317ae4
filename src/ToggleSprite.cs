/*
 * Switches a SpriteRenderer between an active and an inactive sprite. Toggle flips a flag and
 * applies the sprite at once, while SetActive applies it through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleSprite : MonoBehaviour
{
	[SerializeField]
	private Sprite _ActiveSprite;
	[SerializeField]
	private Sprite _InactiveSprite;

	private SpriteRenderer spriteRenderer;

	private bool _IsActive;

	private void Awake()
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	public void Toggle() {
		_IsActive = !_IsActive;
		spriteRenderer.sprite = !_IsActive ? _InactiveSprite : _ActiveSprite;
	}

	public void SetActive(bool active) {
		_IsActive = active;
		StartCoroutine(WaitForInstanceAndSetActive(active));
	}

	/// <summary>
	/// SetActive may run before Awake has fetched the renderer, so this waits frame by frame until
	/// the reference is set.
	/// </summary>
	private IEnumerator WaitForInstanceAndSetActive(bool active)
	{
		while (spriteRenderer == null)
			yield return null;
		
		spriteRenderer.sprite = !active ? _InactiveSprite : _ActiveSprite;
	}

	[ContextMenu("Set Renderer")]
	private void SetRenderer()
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}
}
