/*
 * Turns pointer presses into three events: onDown and onUp fire once on press and release, and
 * onPressed fires in every Update while the button stays held.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public UnityEvent onDown = new UnityEvent ();
	public UnityEvent onUp = new UnityEvent ();
	public UnityEvent onPressed = new UnityEvent ();
	bool isPressed;

	void Update ()
	{
		if (isPressed)
			onPressed.Invoke ();
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		isPressed = true;
		onDown.Invoke ();
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		isPressed = false;
		onUp.Invoke ();
	}
}
