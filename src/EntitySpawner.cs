/*
 * Owns live enemies and items. Enemies are spawned just off a random screen edge, reusing
 * deactivated instances parked under per-type pool children when any exist. Items appear either at
 * a given position after an optional delay, or at a random spot that avoids two top-corner regions
 * and the player. Reset tears everything down and stops all spawning coroutines. Because Reset
 * also creates the tracking lists, it has to run before anything is spawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EntitySpawner : MonoBehaviour {

	[SerializeField]	GameObject[]	enemies;
	[SerializeField]	GameObject[]	items;

	/// <summary>
	/// Holds active enemies only; despawned ones leave this list and sit under enemyPool.
	/// </summary>
	[SerializeField]	List<EnemyController>	enemyEntities;
	List<GameObject>	itemEntities;

	public Transform	enemyPool;
	public Transform	enemyContainer;
	
	void Start () {
	}
	
	public void Reset()
	{
		// DestroyItem and DespawnEnemy remove their argument from the list, so these loops shrink
		// the list until it is empty.
		if (itemEntities != null)
		{
			while (itemEntities.Count > 0)
			{
				DestroyItem(itemEntities[0]);
			}
		}

		itemEntities = new List<GameObject>();

		if (enemyEntities != null)
		{
			while (enemyEntities.Count > 0)
			{
				DespawnEnemy(enemyEntities[0]);
			}
		}

		enemyEntities = new List<EnemyController>();

		// This ends the endless enemy spawn loops and any pending item spawns.
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Returns the live list itself, which changes as items spawn and are destroyed.
	/// </summary>
	public List<GameObject> GetItemList()
	{
		return itemEntities;
	}
	public List<EnemyController> GetEnemyList()
	{
		return enemyEntities;
	}

	public void StartSpawningEnemy(Enemies type, float interval, int count)
	{
		StartCoroutine(SpawnEnemyCoroutine(type, interval, count));
	}

	public void DespawnEnemy(EnemyController enemy)
	{
		enemy.gameObject.SetActive(false);
		// The pool child name must match the enum name; SpawnOneEnemy looks it up the same way.
		enemy.transform.parent = enemyPool.FindChild(enemy.type.ToString());

		enemyEntities.Remove(enemy);
	}

	public void DestroyItem(GameObject item)
	{
		itemEntities.Remove(item);
		Destroy(item);
	}

	public void SpawnItem(Items item)
	{
		StartCoroutine(SpawnItemCoroutine(item, Vector3.zero, true));
	}

	public void SpawnItem(Items item, Vector3 spawnPos, float delay = 0)
	{
		StartCoroutine(SpawnItemCoroutine(item, spawnPos, false, delay));
	}

	public	void	SpawnOneEnemy(Enemies type)
	{
		// Prefabs are indexed by the enum's numeric value, so array order must match Enemies.
		GameObject enemyObj = enemies[(int)type];
		float spriteExtents = GetSpriteExtent(enemyObj.GetComponent<SpriteRenderer>().sprite);
		Vector3 spawnPos = ComputeSpawnPos(spriteExtents);
		GameObject enemy = null;
		// A pooled instance is reused when one exists, and only otherwise is a new one
		// instantiated. Either way Init resets it.
		if (enemyPool.FindChild(type.ToString()).childCount > 0)
		{
			enemy = enemyPool.FindChild(type.ToString()).GetChild(0).gameObject;
			enemy.transform.position = spawnPos;
			enemy.SetActive(true);
		}
		else
		{
			enemy = Instantiate(enemyObj, spawnPos, Quaternion.identity) as GameObject;
		}

		enemy.GetComponent<EnemyController>().Init();

		enemy.transform.parent = enemyContainer.transform;

		enemyEntities.Add(enemy.GetComponent<EnemyController>());
	}

	IEnumerator		SpawnEnemyCoroutine(Enemies type, float interval, int count)
	{
		while (true)
		{
			// Spawning pauses while the game is not running, but the loop itself never ends until
			// the coroutines are stopped.
			while (Singleton<GameManager>.Instance.state != GameState.RUNNING)
			{
				yield return null;
			}
			for (int i = 0; i < count; i++)
			{
				SpawnOneEnemy(type);
			}

			yield return new WaitForSec(interval);
		}
	}

	public enum SpawnLocations{
		TOP,
		BOTTOM,
		LEFT,
		RIGHT
	}

	Vector3	ComputeSpawnPos(float spriteExtents)
	{
		Vector3 spawnPos = Vector3.zero;
		// The integer range 0 to 4 excludes 4, giving the four edges equal chance.
		SpawnLocations spawnLocation = (SpawnLocations)Random.Range(0, 4);
		float posX = 0, posY = 0;

		switch(spawnLocation)
		{
			case SpawnLocations.TOP:
				// Positions are screen pixels two sprite extents beyond an edge, so the enemy
				// starts fully off screen. The main camera converts them to world space, with z
				// forced to 0.
				posX = Random.Range(-spriteExtents*2, Screen.width+spriteExtents*2);
				posY = Screen.height+spriteExtents*2;
				break;
			case SpawnLocations.BOTTOM:
				posX = Random.Range(-spriteExtents*2, Screen.width+spriteExtents*2);
				posY = -spriteExtents*2;
				break;	
			case SpawnLocations.LEFT:
				posX = -spriteExtents*2;
				posY = Random.Range(-spriteExtents*2, Screen.height+spriteExtents*2);
				break;
			case SpawnLocations.RIGHT:
				posX = Screen.width + spriteExtents*2;
				posY = Random.Range(-spriteExtents*2, Screen.height+spriteExtents*2);
				break;
		}
		spawnPos = Camera.main.ScreenToWorldPoint(new Vector3(posX, posY, 0));
		spawnPos.z = 0;
		return spawnPos;
	}

	IEnumerator		SpawnItemCoroutine(Items type, Vector3 spawnPos, bool spawnRandom, float delay = 0)
	{
		if (delay > 0)
		{
			yield return new WaitForSec(delay);
		}

		// The game state is checked after the delay, so items queued before game over are not
		// created.
		if (Singleton<GameManager>.Instance.state == GameState.OVER)
		{
			yield break;
		}

		GameObject item = items[(int)type];
		float spriteExtents = GetSpriteExtent(item.GetComponent<SpriteRenderer>().sprite);

		if (spawnRandom)
		{
			// A new random position is retried once per frame until one passes the overlap test.
			while (IsOverlappingPlayerOrUI(item.GetComponent<CircleCollider2D>(), spriteExtents, out spawnPos))
			{
				yield return null;
			}
		}

		Singleton<AudioManager>.Instance.PlaySE(Singleton<AudioManager>.Instance.SE_itemSet);
		GameObject newItem = Instantiate(item, spawnPos, Quaternion.identity) as GameObject;
		newItem.GetComponent<GameItem>().type = type;
		itemEntities.Add(newItem);
	}

	/// <summary>
	/// Half the sprite rect width, in pixels.
	/// </summary>
	float	GetSpriteExtent(Sprite s)
	{
		return s.rect.width/2;
	}

	bool	IsOverlappingPlayerOrUI(CircleCollider2D col2d, float spriteExtents, out Vector3 spawnPos)
	{
		// Sample point inside the reference area, inset by the sprite extent.
		var posX = Random.Range(0 + spriteExtents, Singleton<UIManager>.Instance.referenceWidth - spriteExtents);
		var posY = Random.Range(0 + spriteExtents, Singleton<UIManager>.Instance.referenceHeight - spriteExtents);
		Vector3 overlapPos = new Vector3(posX, posY, 0);

		spawnPos = Singleton<UIManager>.Instance.ScreenToWorld(overlapPos);
		spawnPos.z = 0;

		// ここに入ったらrightBuntton上にスポーン
		if (overlapPos.x >= 0 && overlapPos.x < 450 && overlapPos.y >= 540)
		{
			// A true result means rejection; these two rectangles in reference coordinates block
			// the top-left and top-right regions.
			return true;
		}
		if (overlapPos.x >= 983 && overlapPos.x < Singleton<UIManager>.Instance.referenceWidth && overlapPos.y >= 540)
		{
			return true;
		}

		// Finally rejects points where a circle of the prefab collider's radius touches the Player
		// layer.
		return (Physics2D.OverlapCircle(spawnPos, col2d.radius, 1 << LayerMask.NameToLayer("Player")) != null);
	}
}
