/*
 * Holds the scene's shared references, reached through the static Instance that Awake sets, so it
 * is null until Awake has run. InstanceTextScore adds score to GameContex.numScore and spawns a
 * text copy showing it under Ins_Obj_Parent.
 */
using UnityEngine;

public class MainScene : MonoBehaviour
{
	public static MainScene Instance;

	public Transform postLeftCamera, cameraObj;
	public ButtonController btn_PlayerLeft, btn_PlayerRight, btn_PlayerJump, btn_PlayerDown, btn_PlayerShoot;
	public GameObject effectAnItem, Ins_Obj_Parent, effectWinObj, popupWin, textScore;
	public LayerMask layerEnemy, mask_HeadTrigger;
	public bool readyHead = true;
	public bool isStopClick;
	public int numTime;

	void Awake ()
	{
		Instance = this;
	}

	public void InstanceTextScore (int score, Vector3 position)
	{
		GameContex.numScore += score;
		GameObject text = (GameObject)Instantiate (textScore, position, Quaternion.identity);
		text.transform.parent = Ins_Obj_Parent.transform;
		text.GetComponent<tk2dTextMesh> ().text = score.ToString ();
	}
}
