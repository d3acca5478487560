/*
 * Removes its whole object from the scene when EnemyHoa_Die is called.
 */
using UnityEngine;

public class EnemyHoaController : MonoBehaviour
{
	public void EnemyHoa_Die ()
	{
		Destroy (gameObject);
	}
}
