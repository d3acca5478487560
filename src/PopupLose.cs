/*
 * Defines a component whose Start and Update callbacks are both empty.
 */
using UnityEngine;

public class PopupLose : MonoBehaviour
{

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
}
