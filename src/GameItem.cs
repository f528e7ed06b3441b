/*
 * Base for pickups. On start each plays a short bounce; on pickup it fades, grows and is removed
 * through the spawner.
 */
using UnityEngine;
using Holoville.HOTween;

public abstract class GameItem : MonoBehaviour
{
	[HideInInspector]
	public Items type;

	void Start()
	{
		// Relative scale and position tweens play there and back once, so the item ends where it
		// began.
		HOTween.To(this.transform, 0.5f, new TweenParms().
			Prop("localScale", new Vector3(0.2f, 0.2f, 0), true).
			Prop("localPosition", new Vector3(0.0f, 0.2f, 0), true).
			Ease(EaseType.EaseOutCubic).
			Loops(2, LoopType.Yoyo));
		OnStart();
	}

	public virtual void OnStart()
	{
		
	}

	public virtual Items GetItem(PlayerController player = null)
	{
		// Disabling the collider prevents repeated pickups during the 0.8 second fade. Removal
		// then runs through the spawner so its item list stays in sync.
		GetComponent<Collider2D>().enabled = false;

		HOTween.To(GetComponent<Renderer>().material, 0.8f, new TweenParms().
			Prop("color", new Color(0, 0, 0, -1), true));
			
		HOTween.To(transform, 0.8f,
			new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1f)).OnComplete(DestroyItem));

		return type;
	}

	protected	void	DestroyItem()
	{
		Singleton<GameManager>.Instance.spawner.DestroyItem(gameObject);
	}
}
