/*
 * The 2D counterpart of the color volume. It reports 2D proxies entering or leaving to their
 * owning effect, but only when that effect uses volumes and its mask includes this layer.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Amplify Color Volume 2D"), RequireComponent(typeof(BoxCollider2D))]
public class AmplifyColorVolume2D : AmplifyColorVolumeBase
{
	private void OnTriggerEnter2D(Collider2D other)
	{
		AmplifyColorTriggerProxy2D component = other.GetComponent<AmplifyColorTriggerProxy2D>();
		// Shifting the mask by the layer number tests that layer's bit: layer 3 with mask 0b1000
		// yields 1, so the effect is told.
		if (component != null && component.OwnerEffect.UseVolumes && (component.OwnerEffect.VolumeCollisionMask >> base.gameObject.layer & 1) != 0)
		{
			component.OwnerEffect.EnterVolume(this);
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		AmplifyColorTriggerProxy2D component = other.GetComponent<AmplifyColorTriggerProxy2D>();
		if (component != null && component.OwnerEffect.UseVolumes && (component.OwnerEffect.VolumeCollisionMask >> base.gameObject.layer & 1) != 0)
		{
			component.OwnerEffect.ExitVolume(this);
		}
	}
}
