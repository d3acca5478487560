/*
 * Moves the bullet along x each frame by normalizedHorizontalSpeed times runSpeed per second.
 */
using UnityEngine;

public class BulletPlayer_Controller : MonoBehaviour
{
	public float normalizedHorizontalSpeed;
	public float runSpeed = 10f;

	void Update ()
	{
		transform.position += new Vector3 (normalizedHorizontalSpeed * runSpeed * Time.deltaTime, 0, 0);
	}
}
