// The host's part: builds the scene of Level.cs, prints it, then reads input lines "NAME... FRAMES".
// The buttons (Left, Right, Jump, Down, Shoot) and keys (LeftArrow, RightArrow, UpArrow, DownArrow)
// named are held together for that many frames, then let go; a bare number waits. After each line it
// prints the hero's state; at the start and the end it prints each scene object's name and position.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	public static void Main ()
	{
		PlayerController hero = Level.Build ();
		PrintScene ();
		string line;
		while ((line = Console.ReadLine ()) != null)
			if (line.Trim () != "")
				Console.WriteLine (Apply (hero, line));
		PrintScene ();
	}

	static void PrintScene ()
	{
		foreach (GameObject gameObject in Engine.objects)
			Console.WriteLine (gameObject.name + " " + gameObject.transform.position + (gameObject.activeSelf ? "" : " inactive"));
	}

	public static string Apply (PlayerController hero, string line)
	{
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		List<ButtonController> buttons = new List<ButtonController> ();
		List<KeyCode> keys = new List<KeyCode> ();
		int frames;
		if (!int.TryParse (words[words.Length - 1], out frames))
			return "skipped, no frame count: " + line;
		for (int i = 0; i < words.Length - 1; i++) {
			GameObject button = GameObject.Find ("btn_Player" + words[i]);
			KeyCode key;
			if (button != null)
				buttons.Add (button.GetComponent<ButtonController> ());
			else if (Enum.TryParse (words[i], out key) && Enum.IsDefined (key))
				keys.Add (key);
			else
				return "skipped, unknown name " + words[i] + ": " + line;
		}
		buttons.ForEach (b => b.OnPointerDown (new PointerEventData ()));
		keys.ForEach (k => Input.Hold (k, true));
		for (int i = 0; i < frames; i++)
			Engine.Step ();
		buttons.ForEach (b => b.OnPointerUp (new PointerEventData ()));
		keys.ForEach (k => Input.Hold (k, false));
		return State (hero);
	}

	static string State (PlayerController hero)
	{
		Vector3 position = hero.transform.position;
		return string.Format ("frame {0} x {1:0.00} y {2:0.00} grounded {3} clip {4} super {5} shooting {6} shield {7} score {8} lifes {9} nextLevel {10} playerDie {11} stopClick {12} camera {13:0.00}",
			Time.frameCount, position.x, position.y, hero._controller.isGrounded, hero.GetComponent<tk2dSpriteAnimator> ().clipName,
			GameContex.isSupperMario, GameContex.isShooting, GameContex.isShield, GameContex.numScore, GameContex.numLifes,
			GameContex.nextLevel, hero.playerDie, MainScene.Instance.isStopClick, MainScene.Instance.cameraObj.position.x);
	}
}
