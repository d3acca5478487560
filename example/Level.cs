// The scene, built in code since Unity scenes are not written here: one of each object that the
// hero's jobs reach, left to right. Objects are named after the code that drives them; tags and the
// pole's name are the code's hidden tokens as they stand.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Prime31;

public static class Level
{
	/// <summary>
	/// Layers become masks as 1 &lt;&lt; layer: the hero's platform mask 1 &lt;&lt; 8 | 1 &lt;&lt;
	/// 10 is 256 + 1024 = 1280.
	/// </summary>
	const int PlatformLayer = 8, OneWayLayer = 9, BrickLayer = 10, EnemyLayer = 11, HeadLayer = 14;

	public static PlayerController Build ()
	{
		// Clearing drops an earlier Build's objects, coroutines, held keys and frame count; the
		// static GameContex fields outlive it, so they are reset here.
		Engine.Clear ();
		GameContex.isSupperMario = GameContex.isShooting = GameContex.isShield = false;
		GameContex.curLevel = 1;
		GameContex.numLifes = 6;
		GameContex.nextLevel = GameContex.numCoin = GameContex.numScore = 0;

		MainScene main = Make ("MainScene", 0, 0).AddComponent<MainScene> ();
		main.cameraObj = Make ("Camera", 0, 1).transform;
		main.postLeftCamera = Child (main.cameraObj, "LeftAnchor", -2.5f, -1.5f).transform;
		// Each button fills the MainScene field named btn_Player plus its word, the same name
		// Program looks up; a word with no such field makes GetField return null and the SetValue
		// call throw.
		foreach (string button in new[] { "Left", "Right", "Jump", "Down", "Shoot" })
			typeof (MainScene).GetField ("btn_Player" + button).SetValue (main, Make ("btn_Player" + button, 0, 0).AddComponent<ButtonController> ());
		main.layerEnemy = 1 << EnemyLayer | 1 << HeadLayer;
		main.mask_HeadTrigger = 1 << BrickLayer;
		main.Ins_Obj_Parent = Make ("Ins_Obj_Parent", 0, 0);
		main.effectAnItem = Prefab ("EffectAnItem");
		main.textScore = Prefab ("TextScore");
		// InstanceTextScore clones this inactive template and reads the text mesh on each clone.
		main.textScore.AddComponent<tk2dTextMesh> ();
		main.effectWinObj = Prefab ("EffectWin");
		main.popupWin = Prefab ("PopupWin");

		SoundManager sound = Make ("SoundManager", 0, 0).AddComponent<SoundManager> ();
		sound.audioSource = sound.gameObject.AddComponent<AudioSource> ();
		// Each AudioClip field gets a clip named after itself, so playing it logs, say, Sound
		// jump.
		foreach (FieldInfo clip in typeof (SoundManager).GetFields ().Where (f => f.FieldType == typeof (AudioClip)))
			clip.SetValue (sound, new AudioClip { name = clip.Name });

		// With Box's bottom pivot this ground spans x -4 to 26 and y -1 to 0; the next piece
		// starts at 27.5.
		Box (Make ("Ground", 11, -1, PlatformLayer), 30, 1);
		Box (Make ("Ground", 31.75f, -1, PlatformLayer), 8.5f, 1);
		Box (Make ("OneWayPlatform", 3.5f, 0.9f, OneWayLayer), 1, 0.1f);

		GameObject player = Make ("Player", -2, 0.25f);
		// Offset zero centers the box on the hero, so at y 0.25 it spans 0 to 0.5, feet on the
		// ground.
		Box (player, 0.28f, 0.5f).offset = Vector2.zero;
		// Kinematic, so Engine.Step's gravity leaves the hero alone.
		player.AddComponent<Rigidbody2D> ().isKinematic = true;
		player.AddComponent<tk2dSprite> ();
		player.AddComponent<tk2dSpriteAnimator> ();
		CharacterController2D controller = player.AddComponent<CharacterController2D> ();
		controller.platformMask = 1 << PlatformLayer | 1 << BrickLayer;
		controller.oneWayPlatformMask = 1 << OneWayLayer;
		PlayerController hero = player.AddComponent<PlayerController> ();
		hero.bullet_Obj = Prefab ("Bullet");
		hero.bullet_Obj.AddComponent<BulletPlayer_Controller> ();
		hero.shieldObj = Child (player.transform, "Shield", 0, 0);
		hero.shieldObj.SetActive (false);

		string[] enemyTags = { "dFxXXEs=", "dFxXXEsD" };
		for (int i = 0; i < 2; i++) {
			GameObject enemy = Make ("Enemy" + (i + 1), 10 + 2 * i, 0, EnemyLayer, enemyTags[i]);
			Box (enemy, 0.3f, 0.4f);
			enemy.AddComponent<Rigidbody2D> ().isKinematic = true;
			enemy.AddComponent<EnemyController> ();
			// The head spans y 0.4 to 0.5, on top of the body, on the head layer that layerEnemy
			// includes.
			Box (Child (enemy.transform, "Head", 0, 0.4f, HeadLayer, "WVdTVW1UXFRfSA=="), 0.3f, 0.1f);
		}

		string[] itemTags = { "f1NfbmJZXV9VRV0=", "eV1T", "YlNd" };
		for (int i = 0; i < 3; i++)
			Box (Make ("Item" + (i + 1), 14 + i, 0, 0, itemTags[i]), 0.25f, 0.25f, true);

		GameObject brick = Make ("Brick", 18, 1, BrickLayer, "c0BbUlk=");
		Box (brick, 0.32f, 0.32f);
		// This trigger box's offset 0.42 puts it at y 1.32 to 1.52, just over the solid top, where
		// Brick_Item_Controller sees what rests there.
		Box (brick, 0.3f, 0.2f, true).offset = new Vector2 (0, 0.42f);
		Brick_Item_Controller brickItems = brick.AddComponent<Brick_Item_Controller> ();
		// TriggerHead reads the first, solid box, so items appear at y 1 + 0.32 = 1.32; a third
		// hit gives none.
		brickItems.numItem = 2;
		brickItems.item = Prefab ("ItemNam");
		Box (brickItems.item, 0.25f, 0.25f, true);
		brickItems.item.AddComponent<Item_Nam_Controller> ();

		string[] hurtTags = { "eV1TcFxlWlhG", "c0deXVdFd19XXEs=" };
		for (int i = 0; i < 2; i++) {
			GameObject hoa = Make ("EnemyHoa" + (i + 1), 20 + i, 0, 0, hurtTags[i]);
			Box (hoa, 0.3f, 0.3f, true);
			hoa.AddComponent<EnemyHoaController> ();
		}

		MatCongController ngang = Box (Make ("MatCongNgang", 23, 0), 0.3f, 0.5f, true).gameObject.AddComponent<MatCongController> ();
		ngang.isNgang = true;
		ngang.numLevelNext = 2;
		MatCongController doc = Box (Make ("MatCongDoc", 24.5f, 0), 0.5f, 0.2f, true).gameObject.AddComponent<MatCongController> ();
		doc.isDoc = true;
		doc.numLevelNext = 3;

		GameObject pole = Make ("fVNxXn5URFRe" + GameContex.curLevel, 34, 0, 0, "cl1Gcl0=");
		Box (pole, 0.1f, 3, true);
		pole.AddComponent<CotCoControler> ().flag = Child (pole.transform, "Flag", -0.2f, 2.8f).transform;

		// One frame runs every Awake and Start, so MainScene.Instance and SoundManager.Instance
		// exist before the host reads them.
		Engine.Step ();
		return hero;
	}

	static GameObject Make (string name, float x, float y, int layer = 0, string tag = "Untagged")
	{
		GameObject gameObject = new GameObject (name) { layer = layer, tag = tag };
		gameObject.transform.position = new Vector3 (x, y, 0);
		return gameObject;
	}

	static GameObject Child (Transform parent, string name, float x, float y, int layer = 0, string tag = "Untagged")
	{
		GameObject child = Make (name, 0, 0, layer, tag);
		child.transform.parent = parent;
		child.transform.localPosition = new Vector3 (x, y, 0);
		return child;
	}

	static GameObject Prefab (string name)
	{
		GameObject prefab = Make (name, 0, 0);
		// Inactive, the template gets no Update, no trigger messages and no Find hit.
		prefab.SetActive (false);
		return prefab;
	}

	// A box whose pivot is the middle of its bottom edge.
	static BoxCollider2D Box (GameObject gameObject, float width, float height, bool isTrigger = false)
	{
		BoxCollider2D box = gameObject.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (width, height);
		box.offset = new Vector2 (0, height / 2);
		box.isTrigger = isTrigger;
		return box;
	}
}
