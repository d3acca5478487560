// Replacement for Prime31's CharacterController2D, written from its callers: move() slides the
// object's BoxCollider2D along x, then y, and stops at the first platform collider in its way.
using System;
using UnityEngine;

namespace Prime31
{
	public class CharacterController2D : MonoBehaviour
	{
		public LayerMask platformMask;
		public LayerMask oneWayPlatformMask;
		public bool ignoreOneWayPlatformsThisFrame;
		public bool isGrounded;
		public Vector3 velocity;
		public event Action<RaycastHit2D> onControllerCollidedEvent;
		public event Action<Collider2D> onTriggerEnterEvent;
		public event Action<Collider2D> onTriggerExitEvent;

		public void move (Vector3 deltaMovement)
		{
			Vector3 start = transform.position;
			isGrounded = false;
			for (int axis = 0; axis < 2; axis++) {
				Vector3 step = Vector3.zero;
				step[axis] = Stop (deltaMovement[axis], axis);
				transform.position += step;
			}
			ignoreOneWayPlatformsThisFrame = false;
			velocity = (transform.position - start) / Time.deltaTime;
		}

		// Shortens delta to the nearest solid collider ahead on this axis. A one-way platform
		// stops only a fall that starts above it.
		float Stop (float delta, int axis)
		{
			if (delta == 0)
				return 0;
			BoxCollider2D box = GetComponent<BoxCollider2D> ();
			Vector2 min = box.Min, max = box.Max, ahead = Vector2.zero, size = max - min;
			float direction = Math.Sign (delta);
			ahead[axis] = delta;
			size[axis] += Math.Abs (delta);
			Collider2D stop = null;
			foreach (Collider2D c in Physics2D.OverlapBoxAll ((min + max + ahead) * 0.5f, size, 0, platformMask | oneWayPlatformMask)) {
				bool solid = (platformMask & 1 << c.gameObject.layer) != 0;
				float gap = direction > 0 ? c.Min[axis] - max[axis] : min[axis] - c.Max[axis];
				if (c.isTrigger || c.gameObject == gameObject || gap < -0.001f
					|| !solid && (axis == 0 || direction > 0 || ignoreOneWayPlatformsThisFrame))
					continue;
				if (Math.Max (gap, 0) < Math.Abs (delta)) {
					delta = Math.Max (gap, 0) * direction;
					stop = c;
				}
			}
			if (stop != null) {
				RaycastHit2D hit = new RaycastHit2D { collider = stop };
				hit.normal[axis] = -direction;
				isGrounded |= axis == 1 && direction < 0;
				if (onControllerCollidedEvent != null)
					onControllerCollidedEvent (hit);
			}
			return delta;
		}

		void OnTriggerEnter2D (Collider2D col)
		{
			if (onTriggerEnterEvent != null)
				onTriggerEnterEvent (col);
		}

		void OnTriggerExit2D (Collider2D col)
		{
			if (onTriggerExitEvent != null)
				onTriggerExitEvent (col);
		}
	}
}
