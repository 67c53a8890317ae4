/*
 * Keeps a tiny kinematic trigger sphere on the Reference transform so that volume triggers can
 * detect it. Start sets up the collider and rigidbody, and LateUpdate copies the pose.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider)), RequireComponent(typeof(Rigidbody)), AddComponentMenu("")]
public class AmplifyColorTriggerProxy : AmplifyColorTriggerProxyBase
{
	private SphereCollider sphereCollider;

	private Rigidbody rigidBody;

	private void Start()
	{
		this.sphereCollider = base.GetComponent<SphereCollider>();
		// A 0.01 radius makes the proxy nearly a point, so entering a volume follows the reference
		// position.
		this.sphereCollider.radius = 0.01f;
		this.sphereCollider.isTrigger = true;
		this.rigidBody = base.GetComponent<Rigidbody>();
		this.rigidBody.useGravity = false;
		this.rigidBody.isKinematic = true;
	}

	private void LateUpdate()
	{
		base.transform.position = this.Reference.position;
		base.transform.rotation = this.Reference.rotation;
	}
}
