/*
 * 2D twin of the trigger proxy. It keeps a tiny kinematic trigger circle on the Reference
 * transform so that 2D volume triggers can detect it.
 */
using UnityEngine;

[AddComponentMenu(""), RequireComponent(typeof(Rigidbody2D)), RequireComponent(typeof(CircleCollider2D))]
public class AmplifyColorTriggerProxy2D : AmplifyColorTriggerProxyBase
{
	private CircleCollider2D circleCollider;

	private Rigidbody2D rigidBody;

	private void Start()
	{
		this.circleCollider = base.GetComponent<CircleCollider2D>();
		this.circleCollider.radius = 0.01f;
		this.circleCollider.isTrigger = true;
		this.rigidBody = base.GetComponent<Rigidbody2D>();
		// Zero gravity and kinematic mode keep physics from moving it, so only the LateUpdate copy
		// places it.
		this.rigidBody.gravityScale = 0f;
		this.rigidBody.isKinematic = true;
	}

	private void LateUpdate()
	{
		base.transform.position = this.Reference.position;
		base.transform.rotation = this.Reference.rotation;
	}
}
