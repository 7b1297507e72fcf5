/*
 * Moves its object at a set speed toward either a followed Transform or a fixed point. Once within
 * 1 unit, it invokes its hit callbacks and destroys itself.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
	public delegate void ProjectileHit();
	ProjectileHit hitCallstack;

	Transform target;
	Vector3 targetPosition;
	float movementSpeed;

	public void Initialize (Vector3 targetPosition, float movementSpeed, ProjectileHit hitMethod) {
		this.targetPosition = targetPosition;
		this.movementSpeed = movementSpeed;
		if (hitMethod != null) {
			// Callbacks are added rather than replaced, so re-initializing a projectile keeps the
			// earlier ones.
			hitCallstack += hitMethod;
		}
	}

	public void Initialize (Transform target, float movementSpeed, ProjectileHit hitMethod) {
		this.target = target;
		this.movementSpeed = movementSpeed;
		if (hitMethod != null) {
			hitCallstack += hitMethod;
		}
	}

	void Update () {
		Vector3 goTo = Vector3.zero;
		if (target == null) {
			goTo = targetPosition;
		} else {
			// Storing the followed position means that if the target is destroyed mid-flight, the
			// projectile keeps heading to its last known spot.
			goTo = targetPosition = target.transform.position;
		}
		// A zero goal is treated as unset, so the projectile stays idle until it is initialized.
		if (goTo == Vector3.zero) {
			return;
		}

		Vector3 directionToTarget = (goTo - transform.position).normalized;
		Debug.DrawRay(transform.position, directionToTarget, Color.red);
		transform.position += directionToTarget * Time.deltaTime * movementSpeed;
		float distance = Vector3.Distance(transform.position, goTo);
		if (distance <= 1) {
			ReachedTarget();
		}
	}

	void ReachedTarget() {
		if (hitCallstack != null) {
			hitCallstack();
		}
		Destroy(gameObject);
	}
}
