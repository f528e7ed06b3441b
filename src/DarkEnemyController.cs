/*
 * Enemy that alternates between two states. While wandering it drifts toward random nearby points.
 * After a 4 or 5 second timer it switches to attack: a faster chase of the player, which ends
 * after 1.5 seconds and returns it to wandering. Every movement update blends toward the new
 * direction instead of snapping to it. When killed while holdItem is set, it drops an attack item.
 * Init resets state so pooled instances can be reused.
 */
using UnityEngine;

public class DarkEnemyController : EnemyController
{
	public bool			holdItem = false;

	[System.Serializable]
	public struct Escape
	{
		public float	minDistance;
		public float	escapeSpeed;
	};
	[SerializeField] Escape		escapeValues;

	float		escapeDir;

	private enum State
	{
		Wandering,
		Attack
	}
	State	currentState;

	float	initialMoveSpeed;

	/// <summary>
	/// Caches the inspector speed so Init can restore it after the per-state overrides in GetInput.
	/// It also sets invalidPos, whose z of -1000 serves as the "no target" sentinel.
	/// </summary>
	void Awake()
	{
		base.Awake();
		initialMoveSpeed = moveSpeed;
		invalidPos = new Vector3(0, 0, -1000);
	}

	/// <summary>
	/// Runs on each spawn, including reuse from the pool. Wandering and a cleared target are
	/// restored here.
	/// </summary>
	public override void Init()
	{
		base.Init();
		holdItem = false;
		ChangeState(State.Wandering);
		moveSpeed = initialMoveSpeed;
		targetPos = invalidPos;
	}

	/// <summary>
	/// Scans the spawner's live item list and returns the first item whose type is ATTACK, or null
	/// when there is none.
	/// </summary>
	GameItem getAttackItem()
	{
		var items = Singleton<GameManager>.Instance.spawner.GetItemList();
		foreach (var item in items)
		{
			var z = item.GetComponent<GameItem>();
			if (z.type == Items.ATTACK)
			{
				return z;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a box of plus or minus range around the enemy in reference screen units and clamps it
	/// inside the reference area. The result is converted back to world space. Example: range 300,
	/// screen x 100, spriteExtent 32 gives left -200, which is under 64 and so becomes 32; right is
	/// 400.
	/// </summary>
	Vector3		GetRandomPosInRange(float range)
	{
		var screenPos = Singleton<UIManager>.Instance.WorldToScreen(transform.position);
		var left = screenPos.x - range;
		var bottom = screenPos.y - range;
		var right = screenPos.x + range;
		var top = screenPos.y + range;
		if (left < spriteExtent*2)
		{
			left = spriteExtent;
		}
		if (bottom < spriteExtent*2)
		{
			bottom = spriteExtent;
		}
		if (right > Singleton<UIManager>.Instance.referenceWidth - spriteExtent*2)
		{
			right = Singleton<UIManager>.Instance.referenceWidth - spriteExtent*2;
		}
		if (top > Singleton<UIManager>.Instance.referenceHeight - spriteExtent*2)
		{
			top = Singleton<UIManager>.Instance.referenceHeight - spriteExtent*2;
		}

		var posX = Random.Range(left, right);
		var posY = Random.Range(bottom, top);
		return Singleton<UIManager>.Instance.ScreenToWorld(new Vector3(posX, posY, 0));
	}

	/// <summary>
	/// Picks a new random target when none is set, then steers toward it at moveSpeed. After at
	/// least 1 second the target is dropped when closer than about 1.7 units (sqrMagnitude below 3)
	/// or after 5 seconds, so the next call picks another.
	/// </summary>
	Vector3 normalBehaviour()
	{
		if (targetPos == invalidPos)
		{
			targetPos = GetRandomPosInRange(300);
			timeSinceTarget = 0;
		}

		Vector3 dir = (targetPos - transform.position);

		timeSinceTarget += Time.deltaTime;

		if (timeSinceTarget > 1)
		{
			if (dir.sqrMagnitude < 3 || timeSinceTarget >= 5)
			{
				targetPos = invalidPos;
			}
		}
		
		return dir.normalized * moveSpeed;
	}

	Vector3		targetPos;
	Vector3		targetDir;
	bool		lastOutsideFlag = false;
	float		timeSinceTarget;

	float		timeToStateChange;
	/// <summary>
	/// Returns true when the screen position lies more than twice spriteExtent beyond any edge of
	/// the reference area.
	/// </summary>
	bool isOutside(float margin = 0)
	{
		if (margin == 0)
		{
			margin = spriteExtent*5;
		}

		var screenPos = Singleton<UIManager>.Instance.WorldToScreen(transform.position);
		if (screenPos.x < -spriteExtent*2 ||
		 screenPos.y < -spriteExtent*2 ||
		  screenPos.x > Singleton<UIManager>.Instance.referenceWidth + spriteExtent*2 ||
		   screenPos.y > Singleton<UIManager>.Instance.referenceHeight + spriteExtent*2)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Spawns the carried attack item before the base death handling runs.
	/// </summary>
	protected override void OnDead()
	{
		if (holdItem)
		{
			Singleton<GameManager>.Instance.SpawnItem(Items.ATTACK, this.transform.position);
		}
		base.OnDead();
	}

	GameObject	byeInstance;

	static	Vector3		invalidPos;

	/// <summary>
	/// Each state change clears targetPos. Random.Range with ints excludes the maximum, so the
	/// wandering timer is 4 or 5 seconds. Entering Attack restarts timeSinceTarget, which GetInput
	/// uses for the 1.5 second chase limit.
	/// </summary>
	void ChangeState(State nextState)
	{
		currentState = nextState;

		targetPos = invalidPos;

		if (currentState == State.Wandering)
		{
			timeToStateChange = Random.Range(4, 6);
		}

		if (currentState == State.Attack)
		{
			targetPos = invalidPos;
			var items = getAttackItem();
			timeSinceTarget = 0;
		}
	}

	protected override void GetInput()
	{
		// The timer only counts down while it is non-negative, so it stops just below zero until
		// ChangeState resets it.
		if (timeToStateChange >= 0)
		{
			timeToStateChange -= Time.deltaTime;
		}

		if (currentState == State.Wandering)
		{
			moveSpeed = 2f;

			var inputDir = normalBehaviour();
			// Direction turns toward the new heading at rotationSpeed per second. The result is
			// then blended into input again, at a factor of 30 per second.
			inputDir.x = Mathf.Lerp(lastDirection.x, inputDir.x, Time.deltaTime*rotationSpeed);
			inputDir.y = Mathf.Lerp(lastDirection.y, inputDir.y, Time.deltaTime*rotationSpeed);
			inputDir.z = 0;	
			input = Vector3.Lerp(lastDirection, inputDir, Time.deltaTime*30);
			lastDirection = inputDir;

			// The timer going negative is the only way out of Wandering.
			if (timeToStateChange < 0)
			{
				ChangeState(State.Attack);
			}
		}
		else if (currentState == State.Attack)
		{
			moveSpeed = 4f;
			Vector3	targetPosition;
			// After ChangeState the target is invalidPos, so the chase aims at the player's
			// current position.
			if (targetPos != invalidPos)
			{
				targetPosition = targetPos;
			}
			else
			{
				targetPosition = player.transform.position;
			}
			Vector3 dir = targetPosition - transform.position;
			var outsideFlag = isOutside(0);
			timeSinceTarget += Time.deltaTime;

			bool changeFlag = false;
			if (targetPos == invalidPos)
			{
				// Within 5 units of the player the speed drops from 4 to 2.1.
				if (dir.sqrMagnitude < 5*5)
				{
					moveSpeed = 2.1f;
				}

				if (timeSinceTarget > 1.5f)
				{
					changeFlag = true;
				}
			}
			else if (Vector3.Dot(targetDir, dir.normalized) <= 0 ||
				 (outsideFlag && lastOutsideFlag != outsideFlag))
			{
				changeFlag = true;
			}

			var inputDir = dir.normalized * moveSpeed;

			// Returning to Wandering restarts the 4 or 5 second timer and clears the target.
			if (changeFlag)
			{
				ChangeState(State.Wandering);
				inputDir = targetDir*3;
			}
			
			input = Vector3.Lerp(lastDirection, inputDir, Time.deltaTime*20);

			lastDirection = inputDir;
			lastOutsideFlag = outsideFlag;
		}
	}
}
