using UnityEngine;

public class EnemyController : MonoBehaviour
{
	public bool enemyDie;

	// Knocked away to the left when isLeft, else to the right.
	public void EnemyDie (bool isLeft)
	{
		FlyOff (new Vector2 (isLeft ? -2f : 2f, 3f));
	}

	// Hit from below: its colliders go off and it falls out of the level, upward first.
	public void EnemyDie_TriggerHead ()
	{
		foreach (Collider2D col in GetComponentsInChildren<Collider2D> ())
			col.enabled = false;
		FlyOff (new Vector2 (0f, 3f));
	}

	void FlyOff (Vector2 velocity)
	{
		enemyDie = true;
		Rigidbody2D body = GetComponent<Rigidbody2D> ();
		body.isKinematic = false;
		body.velocity = velocity;
	}
}
