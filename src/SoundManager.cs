/*
 * Plays one-shot sounds through static methods, each passing its own clip field to the single
 * audioSource. Every call goes through Instance, set in Awake, so none may run before the
 * SoundManager has been awoken; with Instance null, Play throws NullReferenceException.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	public AudioSource audioSource;
	public AudioClip toSupper, toSmall, triggerItem, clickButton, jump, bigJump, playerShoot, playerDie, gameOver;

	void Awake ()
	{
		Instance = this;
	}

	static void Play (AudioClip clip)
	{
		Instance.audioSource.PlayOneShot (clip);
	}

	public static void ToSupper () { Play (Instance.toSupper); }
	public static void ToSmall () { Play (Instance.toSmall); }
	public static void Trigger_Item () { Play (Instance.triggerItem); }
	public static void PlayClickButton () { Play (Instance.clickButton); }
	public static void Jump () { Play (Instance.jump); }
	public static void BigJump () { Play (Instance.bigJump); }
	public static void PlayerShoot () { Play (Instance.playerShoot); }
	public static void PlayerDie () { Play (Instance.playerDie); }
	public static void GameOver () { Play (Instance.gameOver); }
}
