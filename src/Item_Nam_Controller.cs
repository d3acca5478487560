/*
 * Slides the item along x at runSpeed units per second, rightward at first;
 * Change_normalizedHorizontalSpeed flips its direction.
 */
using UnityEngine;

public class Item_Nam_Controller : MonoBehaviour
{
	public float normalizedHorizontalSpeed = 1f;
	public float runSpeed = 1f;

	void Update ()
	{
		transform.position += new Vector3 (normalizedHorizontalSpeed * runSpeed * Time.deltaTime, 0, 0);
	}

	public void Change_normalizedHorizontalSpeed ()
	{
		normalizedHorizontalSpeed = -normalizedHorizontalSpeed;
	}
}
