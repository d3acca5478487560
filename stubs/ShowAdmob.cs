// Stand-in for the ad service, which is not rebuilt here: showing a banner only logs it.
using UnityEngine;

public class ShowAdmob
{
	public static readonly ShowAdmob Instance = new ShowAdmob ();

	public void ShowBigBanner () { Debug.Log ("ShowAdmob: big banner shown"); }
}
