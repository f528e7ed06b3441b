/*
 * Base for moving sprite characters: Update calls the subclass's GetInput, then Move translates
 * and tilts the transform. Init resets state and starts an endless Blink loop. OnDamage holds
 * isStun and noCollisions while Flicker runs. The color helpers change only RGB or only alpha, so
 * the two effects don't overwrite each other.
 */
using System;
using UnityEngine;
using System.Collections;

public abstract class Actor : MonoBehaviour 
{
	[SerializeField] protected float moveSpeed;
	[SerializeField] protected Sprite[] expressions;
	[SerializeField] protected SpriteRenderer spriteRenderer;
	[SerializeField] protected GameObject damage;

	protected bool noCollisions;
	protected bool isStun;
	protected float spriteExtent {get; private set;}

	public bool isDead {get; protected set;}

	protected Vector3 input = Vector3.zero;

	protected abstract void GetInput();
	protected virtual void Awake()
	{
		// Half the sprite's rect width, in texture pixels.
		spriteExtent = spriteRenderer.sprite.rect.width/2;
	}

	public virtual void Init()
	{
		isDead = false;
		noCollisions = false;
		spriteRenderer.color = SetSpriteColor(Color.white);
		
		StartCoroutine(Blink());
	}

	protected virtual void Update()
	{
		if(isDead)
		{
			// Clearing input stops leftover movement, and GetInput is skipped while dead.
			input = Vector3.zero;
			return;
		}

		GetInput();

		Move();
	}

	protected virtual float getBiasedSpeed()
	{
		return moveSpeed;
	}

	protected void Move()
	{
		transform.Translate(new Vector3(input.x, input.y) * Time.deltaTime * (getBiasedSpeed()));
		// Leans by -input.x times 50 degrees per second, and the Slerp below eases back toward
		// upright, so the sprite settles once sideways input stops.
		transform.Rotate(new Vector3(0, 0, -input.x) * Time.deltaTime * 50, Space.World);
		
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, Time.deltaTime*2);
	}
	
	IEnumerator Blink()
	{
		while(true)
		{
			yield return new WaitForSec(2);
			// Integer Range excludes the max, so this is 0 or 1: one 0.2 s blink or a double blink
			// in 0.1 s steps; expressions needs two sprites.
			var blinkType = UnityEngine.Random.Range(0, 2);
			
			if(blinkType == 0)
			{
				spriteRenderer.sprite = expressions[1];
				yield return new WaitForSec(0.2f);
				spriteRenderer.sprite = expressions[0];
			}
			else
			{
				spriteRenderer.sprite = expressions[1];
				yield return new WaitForSec(0.1f);
				spriteRenderer.sprite = expressions[0];
				yield return new WaitForSec(0.1f);
				
				spriteRenderer.sprite = expressions[1];
				yield return new WaitForSec(0.1f);
				spriteRenderer.sprite = expressions[0];
			}
		}
	}
	
	protected virtual IEnumerator OnDamage(Action onComplete)
	{
		isStun = true;
		noCollisions = true;
		
		yield return StartCoroutine(Flicker());

		isStun = false;
		noCollisions = false;

		if(onComplete != null)
			onComplete();
	}

	protected IEnumerator Flicker()
	{
		// Three off/on alpha cycles at 0.25 s, 1.25 s in all, ending opaque.
		var interval = 0.25f;

		spriteRenderer.color = SetSpriteAlpha(0);
		yield return new WaitForSec(interval);
		spriteRenderer.color = SetSpriteAlpha(1);
		yield return new WaitForSec(interval);
		
		spriteRenderer.color = SetSpriteAlpha(0);
		yield return new WaitForSec(interval);
		spriteRenderer.color = SetSpriteAlpha(1);
		yield return new WaitForSec(interval);
		
		spriteRenderer.color = SetSpriteAlpha(0);
		yield return new WaitForSec(interval);
		spriteRenderer.color = SetSpriteAlpha(1);
	}

	protected Color SetSpriteColor(Color col)
	{
		return new Color(col.r, col.g, col.b, spriteRenderer.color.a);
	}

	protected Color SetSpriteAlpha(float alphaValue)
	{
		return new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alphaValue);
	}
}
