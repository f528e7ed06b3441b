/*
 * A second crystal kind that adds one to the game manager's second crystal count when picked up.
 * It then disables its collider and runs half-second fade, grow and half-turn tweens, and the
 * rotation tween destroys it at the end. A coroutine started in OnStart removes it uncounted after
 * 5 seconds, with a smaller growth.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class CrystalItem2 : GameItem 
{
	public Sprite crystalSprite;

	public override Items GetItem(PlayerController player)
	{		
		GameManager.Instance.obtainedCrystal2++;
		this.GetComponent<Collider2D>().enabled = false;
		HOTween.To(this.GetComponent<Renderer>().material, 0.5f, new TweenParms().Prop("color", new Color(0, 0, 0, -1), true) );
		HOTween.To(this.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1.8f, 1.8f, 1.0f)) );
		HOTween.To(this.transform, 0.5f, new TweenParms().Prop("localRotation", Quaternion.Euler(0,0,180)).OnComplete(this.DestroyItem));

		return type;
	}

	public override void OnStart()
	{
		base.OnStart();
		StartCoroutine(AutoRelease());
	}
	
	IEnumerator AutoRelease()
	{
		yield return new WaitForSec(5f);
		this.GetComponent<Collider2D>().enabled = false;
		// As a relative tween, this lowers alpha by 1 from its current value.
		HOTween.To(this.GetComponent<Renderer>().material, 0.5f, new TweenParms().Prop("color", new Color(0, 0, 0, -1), true));
		HOTween.To(this.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1.0f)).OnComplete(this.DestroyItem));
	}
}
