using UnityEngine;

// A pipe mouth: while the hero stands in its trigger, the hero's matCongTrigger is this pipe.
public class MatCongController : MonoBehaviour
{
	public bool isNgang, isDoc;
	public int numLevelNext;

	void OnTriggerEnter2D (Collider2D other)
	{
		PlayerController player = other.GetComponent<PlayerController> ();
		if (player != null)
			player.matCongTrigger = gameObject;
	}

	void OnTriggerExit2D (Collider2D other)
	{
		PlayerController player = other.GetComponent<PlayerController> ();
		if (player != null && player.matCongTrigger == gameObject)
			player.matCongTrigger = null;
	}
}
