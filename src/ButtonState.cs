/*
 * Tints the sprite with _InactiveColor when Global.playModeType equals _DeactivateInMode, and
 * otherwise with _ActiveColor. It checks again on each enable.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour
{
	[SerializeField]
	private Color _ActiveColor;

	[SerializeField]
	private Color _InactiveColor;

	[SerializeField]
	private Global.PlayModeType _DeactivateInMode;

	[SerializeField]
	private SpriteRenderer _SR;

	private void OnEnable()
	{
		this._SR.color = ((Global.playModeType != this._DeactivateInMode) ? this._ActiveColor : this._InactiveColor);
	}
}
