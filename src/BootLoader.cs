/*
 * Boot screen: waits out the splash and one second, then loads Game additively and sets the static
 * initialized flag. It then fades root to transparent over one second and destroys itself.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class BootLoader : MonoBehaviour 
{
	public static bool initialized = false;
	public CanvasGroup root;

	void Start () 
	{
		initialized = false;
		StartCoroutine(Fade());
	}

	IEnumerator Fade()
	{
		root.alpha = 1;
		while(Application.isShowingSplashScreen)
			yield return null;

		yield return new WaitForSec(1);

		var async = Application.LoadLevelAdditiveAsync("Game");
		yield return async;

		initialized = true;

		yield return StartCoroutine(
			HOTween.To(root, 1, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)).WaitForCompletion());

		Destroy(gameObject);
	}
	
	void Update () {}
}
