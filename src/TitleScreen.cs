/*
 * Runs the opening sequence as chained tweens: the splash fades in over one second, holds for
 * three seconds and fades out over one second, and then the title panel is activated and faded in.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {

	public UIPanel splash;
	public UIPanel title;

	// Use this for initialization
	void Start () {
		Holoville.HOTween.HOTween.To (splash, 1, new Holoville.HOTween.TweenParms ().Prop ("alpha", 1f).Ease (Holoville.HOTween.EaseType.Linear).OnComplete (HideSplash));
	}
	
	void HideSplash()
	{
		Holoville.HOTween.HOTween.To (splash, 1, new Holoville.HOTween.TweenParms ().Delay(3).Prop ("alpha", 0.0f).Ease (Holoville.HOTween.EaseType.Linear).OnComplete(DisplayTitle));
	}

	void DisplayTitle()
	{
		title.gameObject.SetActive (true);
		Holoville.HOTween.HOTween.To (title, 1, new Holoville.HOTween.TweenParms ().Prop ("alpha", 1).Ease (Holoville.HOTween.EaseType.Linear));
	}
}
