/*
 * Switches a SpriteRenderer's color between an active and an inactive color, either by flipping a
 * flag or by setting it directly. The flag starts false, so the first Toggle selects the active
 * color.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleColor : MonoBehaviour
{
	[SerializeField]
	private Color _ActiveColor;
	[SerializeField]
	private Color _InactiveColor;

	[SerializeField]
	private SpriteRenderer spriteRenderer;

	private bool _IsActive;

	private void Awake()
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}

	public void Toggle() {
		_IsActive = !_IsActive;
		spriteRenderer.color = !_IsActive ? _InactiveColor : _ActiveColor;
	}

	public void SetActive(bool active) {
		_IsActive = active;
		spriteRenderer.color = !active ? _InactiveColor : _ActiveColor;
	}

	/// <summary>
	/// Lets the serialized renderer reference be filled from the editor's context menu.
	/// </summary>
	[ContextMenu("Set Renderer")]
	private void SetRenderer()
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	}
}
