/*
 * A box trigger that tells a 3D proxy's owning effect when the proxy enters or leaves. This
 * happens only when that effect has UseVolumes set and its VolumeCollisionMask includes this
 * volume's layer.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Amplify Color Volume"), RequireComponent(typeof(BoxCollider))]
public class AmplifyColorVolume : AmplifyColorVolumeBase
{
	private void OnTriggerEnter(Collider other)
	{
		AmplifyColorTriggerProxy component = other.GetComponent<AmplifyColorTriggerProxy>();
		// The mask test moves the layer's bit down to position 0: layer 8 with mask 0x100 gives 1,
		// so the volume counts. Colliders without a proxy are ignored.
		if (component != null && component.OwnerEffect.UseVolumes && (component.OwnerEffect.VolumeCollisionMask >> base.gameObject.layer & 1) != 0)
		{
			component.OwnerEffect.EnterVolume(this);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		AmplifyColorTriggerProxy component = other.GetComponent<AmplifyColorTriggerProxy>();
		if (component != null && component.OwnerEffect.UseVolumes && (component.OwnerEffect.VolumeCollisionMask >> base.gameObject.layer & 1) != 0)
		{
			component.OwnerEffect.ExitVolume(this);
		}
	}
}
