/*
 * Base enemy behaviour. Each frame it steers smoothly toward the player, scaled by a global speed
 * bias. While the player is dead or the enemy is stunned, it stands still. Hits count down from
 * maxHits. Each non-fatal hit makes the enemy flicker without collisions, and the final remaining
 * hit starts a red warning pulse. A fatal hit plays an explosion and rolls percentage crystal
 * drops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyController : Actor
{
	public Enemies	type;
	public int		bonusTime;

	[SerializeField]	protected float		rotationSpeed;
	[SerializeField]	protected int		maxHits;
	[SerializeField]	protected int		hitCount = 0;
	[SerializeField]	protected int		crystalDropRatio1 = 0;
	[SerializeField]	protected int		crystalDropNum1;
	[SerializeField]	protected int		crystalDropRatio2 = 0;
	[SerializeField]	protected int		crystalDropNum2;

	protected PlayerController	player;

	protected Vector3	lastDirection = Vector3.zero;
	
	/// <summary>
	/// Refills hit points on every (re)spawn.
	/// </summary>
	public override void Init()
	{
		base.Init();
		hitCount = maxHits;
	}

	/// <summary>
	/// Update dereferences player, so this cache must be filled before the first Update.
	/// </summary>
	void Start ()
	{
		player = Singleton<GameManager>.Instance.player;
	}
	
	protected override float getBiasedSpeed()
	{
		return moveSpeed * Singleton<GameManager>.Instance.speedBias;
	}

	/// <summary>
	/// Both early returns zero input and skip base.Update entirely.
	/// </summary>
	protected override void Update ()
	{
		if (player.isDead)
		{
			input = Vector3.zero;
			return;
		}

		if (isStun)
		{
			input = Vector3.zero;
			return;
		}

		base.Update ();
	}
	
	protected override void GetInput()
	{
		// Heading turns toward the player at rotationSpeed per second, then input blends toward it
		// at 10 per second.
		Vector3 inputDir = (player.transform.position - transform.position).normalized;
		inputDir.x = Mathf.Lerp(lastDirection.x, inputDir.x, Time.deltaTime*rotationSpeed);
		inputDir.y = Mathf.Lerp(lastDirection.y, inputDir.y, Time.deltaTime*rotationSpeed);
		inputDir.z = 0;	
		input = Vector3.Lerp(lastDirection, inputDir, Time.deltaTime*10);
		lastDirection = inputDir;
	}

	/// <summary>
	/// Collisions stay off for the whole flicker, so TakeDamage ignores hits during it.
	/// </summary>
	protected override IEnumerator OnDamage(System.Action onComplete)
	{
		isStun = true;

		noCollisions = true;
		GetComponent<Collider2D>().enabled = false;

		yield return StartCoroutine(Flicker());

		isStun = false;
		noCollisions = false;
		GetComponent<Collider2D>().enabled = true;

		if (onComplete != null)
		{
			onComplete();
		}
	}

	protected virtual void OnDead()
	{
		Singleton<AudioManager>.Instance.PlaySE(Singleton<AudioManager>.Instance.SE_explosion);
		var d = Instantiate(damage, transform.position, Quaternion.identity) as GameObject;
		Destroy(d, 3);
		isDead = true;
		// Random.Range(0, 100) yields 0 to 99, so each ratio is a percentage per roll. For
		// example, ratio 30 with num 3 makes three independent 30% rolls.
		for (int i = 0; i < crystalDropNum1; i++)
		{
			if (Random.Range(0, 100) < crystalDropRatio1)
			{
				Singleton<GameManager>.Instance.SpawnItem(Items.CRYSTAL, transform.position + (Vector3)Random.insideUnitCircle*0.5f);
			}
		}
		for (int i = 0; i < crystalDropNum2; i++)
		{
			if (Random.Range(0, 100) < crystalDropRatio2)
			{
				Singleton<GameManager>.Instance.SpawnItem(Items.CRYSTAL2, transform.position + (Vector3)Random.insideUnitCircle*0.5f);
			}
		}
	}

	//返り値=死亡したか?
	public virtual bool TakeDamage()
	{
		// Example with maxHits 3: the first hit leaves 2 and flickers. The second leaves 1,
		// flickers and starts ImminentDeath. The third reaches 0, calls OnDead and returns true.
		if (isDead || noCollisions)
		{
			return false;
		}

		if ((--hitCount) > 0)
		{
			StartCoroutine(OnDamage(null));

			if (hitCount == 1)
			{
				StartCoroutine(ImminentDeath());
			}
			return false;
		}
		else
		{
			OnDead();
			return true;
		}
	}

	/// <summary>
	/// Loops without end, switching between a red tint and white every 0.4 seconds, until the
	/// coroutine is stopped.
	/// </summary>
	protected IEnumerator ImminentDeath()
	{
		float flickerInterval = 0.4f;

		while (true)
		{
			spriteRenderer.color = SetSpriteColor(new Color(160.0f/255, 94.0f/255, 94.0f/255));
			yield return new WaitForSec(flickerInterval);
			spriteRenderer.color = SetSpriteColor(Color.white);
			yield return new WaitForSec(flickerInterval);
		}
	}
}
