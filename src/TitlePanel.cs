/*
 * StartGame fades this object's UIPanel to transparent over one second, then loads the Game scene
 * and stops the background music.
 */
using UnityEngine;

public class TitlePanel : MonoBehaviour {

	void StartGame()
	{
		Holoville.HOTween.HOTween.To (GetComponent<UIPanel> (), 1, new Holoville.HOTween.TweenParms ().Prop ("alpha", 0).Ease(Holoville.HOTween.EaseType.Linear).OnComplete(ChangeScene));
	}

	void ChangeScene()
	{
		Application.LoadLevel ("Game");
		Singleton<AudioManager>.Instance.StopBGM ();
	}

	void Ranking()
	{
		
	}
	
	void Tutorial()
	{
		
	}
	
	void Credits()
	{
		
	}

	void Options()
	{

	}
}
