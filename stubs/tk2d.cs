// Stand-in for 2D Toolkit, a sprite renderer that is not rebuilt here: the animator keeps the name
// of the clip it plays, the sprite its sorting order and the text mesh its text.
using UnityEngine;

public class tk2dSpriteAnimator : Component
{
	public string clipName;
	public void Play (string name) { clipName = name; }
}

public class tk2dSprite : Component
{
	public int SortingOrder;
}

public class tk2dTextMesh : Component
{
	public string text;
}
