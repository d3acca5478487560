using UnityEngine;

public class Brick_Item_Controller : MonoBehaviour
{
	public GameObject item;
	public int numItem = 1;
	public bool het_item;
	public GameObject enemyOnBrick, namOnBrick;

	// Gives out one item on top of the brick while it has any; het_item is set after the last.
	public void TriggerHead ()
	{
		if (het_item)
			return;
		Instantiate (item, transform.position + new Vector3 (0, GetComponent<BoxCollider2D> ().size.y, 0), Quaternion.identity);
		numItem--;
		het_item = numItem <= 0;
	}

	// The trigger collider on top of the brick keeps what rests there.
	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.GetComponent<EnemyController> () != null)
			enemyOnBrick = other.gameObject;
		if (other.GetComponent<Item_Nam_Controller> () != null)
			namOnBrick = other.gameObject;
	}

	void OnTriggerExit2D (Collider2D other)
	{
		if (other.gameObject == enemyOnBrick)
			enemyOnBrick = null;
		if (other.gameObject == namOnBrick)
			namOnBrick = null;
	}
}
