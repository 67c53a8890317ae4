/*
 * Shared proxy data: the transform to follow and the effect notified of volumes.
 */
using UnityEngine;

[AddComponentMenu("")]
public class AmplifyColorTriggerProxyBase : MonoBehaviour
{
	public Transform Reference;

	public AmplifyColorBase OwnerEffect;
}
