using UnityEngine;

// The level-end pole: LaCo_MoveDown slides its flag down to the pole's foot.
public class CotCoControler : MonoBehaviour
{
	public Transform flag;
	public float speed = 2f;
	bool isMoveDown;

	void Update ()
	{
		if (isMoveDown)
			flag.localPosition = new Vector3 (flag.localPosition.x, Mathf.Max (0f, flag.localPosition.y - speed * Time.deltaTime), 0);
	}

	public void LaCo_MoveDown ()
	{
		isMoveDown = true;
	}
}
