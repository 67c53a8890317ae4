/*
 * A Button that MultiplayerStage events can switch off. While off, it ignores touches and shows
 * disableBackground. It listens only while enabled, so events raised while it is inactive are
 * missed and it keeps its last state.
 */
using System;
using UnityEngine;

public class ButtonMultiplayer : Button
{
	public SpriteRenderer sprite;

	public Sprite enableBackground;

	public Sprite disableBackground;

	public static ButtonMultiplayer Instance;

	private bool enable = true;

	private void Start()
	{
		// The most recently started instance replaces any earlier one.
		ButtonMultiplayer.Instance = this;
	}

	private void OnEnable()
	{
		MultiplayerStage.EnableObjectMultiplayer += this.EnableObjectMultiplayer;
		MultiplayerStage.DisableObjectMultiplayer += this.DisableObjectMultiplayer;
	}

	private void OnDisable()
	{
		// Unsubscribing stops the static events from calling this button while it is disabled.
		MultiplayerStage.EnableObjectMultiplayer -= this.EnableObjectMultiplayer;
		MultiplayerStage.DisableObjectMultiplayer -= this.DisableObjectMultiplayer;
	}

	public override void OnTouchDown(Vector2 touchPosition)
	{
		if (this.enable)
		{
			base.OnTouchDown(touchPosition);
		}
	}

	public override void OnTouchUp()
	{
		if (this.enable)
		{
			base.OnTouchUp();
		}
	}

	private void EnableObjectMultiplayer()
	{
		this.enable = true;
		this.sprite.sprite = this.enableBackground;
	}

	private void DisableObjectMultiplayer()
	{
		this.enable = false;
		this.sprite.sprite = this.disableBackground;
	}
}
