using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's state and rules: the flow from the title through play to the results, the timer,
/// kills and items. Observers are told 0 at the start, 10 for a kill's bonus time, 11 for a combo
/// and 20 at game over.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	public PlayerController	player;
	public EntitySpawner	spawner;
	[SerializeField]	GameObject	titlePanel;

	public GameState	state;
	public bool			isPaused;
	// Seconds survived, bonus time included: the score.
	public float		timer;
	public float		speedBias = 1;
	public int			obtainedCrystal;
	public int			obtainedCrystal2;
	public int			continueCount;
	public int			lastCombo;

	/// <summary>
	/// The last kill that gave bonus time, and where it happened.
	/// </summary>
	public struct Kill
	{
		public int		bonusTime;
		public Vector3	position;
	}
	public Kill		lastKill;

	List<IGameObserver>	observers = new List<IGameObserver>();

	void Start()
	{
		Singleton<SocialManager>.Instance.Login();
		// EntitySpawner's lists are made in Reset.
		Reset();
		StartTitle(1);
	}

	void Update()
	{
		if (state == GameState.RUNNING && !isPaused)
		{
			timer += Time.deltaTime;
			speedBias = 1 + timer / 100;
		}
	}

	/// <summary>
	/// At launch the title waits for the boot screen's fade.
	/// </summary>
	public void StartTitle(float delay)
	{
		state = GameState.TITLE;
		StartCoroutine(ShowTitle(delay));
	}

	IEnumerator ShowTitle(float delay)
	{
		yield return new WaitForSec(delay);
		titlePanel.SetActive(true);
		Singleton<AudioManager>.Instance.PlayBGM(Singleton<AudioManager>.Instance.BGM_title);
	}

	/// <summary>
	/// The title panel's Play button. The game starts on the first tap.
	/// </summary>
	public void ReadyGame()
	{
		titlePanel.SetActive(false);
		state = GameState.READY;
		player.Init();
		Singleton<UIManager>.Instance.StartGameUI();
		Singleton<AudioManager>.Instance.PlayBGM(Singleton<AudioManager>.Instance.BGM_game);
	}

	public void StartGame()
	{
		state = GameState.RUNNING;
		NotifyObservers(0);

		spawner.StartSpawningEnemy(Enemies.TRIANGLE, 2, 1);
		spawner.StartSpawningEnemy(Enemies.CIRCLE, 5, 1);
		spawner.StartSpawningEnemy(Enemies.DARK, 15, 1);
		spawner.StartSpawningEnemy(Enemies.RARE, 30, 1);

		spawner.SpawnItem(Items.ATTACK);
		spawner.SpawnItem(Items.BARRIER);
	}

	public void GameOver()
	{
		state = GameState.OVER;
		NotifyObservers(20);
	}

	public void Continue()
	{
		continueCount++;
		state = GameState.RUNNING;
		player.Revive();
	}

	public void Retry()
	{
		Reset();
		ReadyGame();
	}

	public void Reset()
	{
		spawner.Reset();
		player.Reset();
		Singleton<UIManager>.Instance.EndGameUI();

		timer = 0;
		obtainedCrystal = 0;
		obtainedCrystal2 = 0;
		continueCount = 0;
		lastCombo = 0;
		speedBias = 1;
		isPaused = false;
		state = GameState.TITLE;
	}

	public void RegisterObserver(IGameObserver observer)
	{
		observers.Add(observer);
	}

	void NotifyObservers(int updateID)
	{
		foreach (IGameObserver observer in observers)
		{
			observer.OnGameStateUpdate(updateID);
		}
	}

	/// <summary>
	/// The dead enemy goes back to the pool; its bonus time, if any, is added.
	/// </summary>
	public void RegisterKill(EnemyController enemy)
	{
		spawner.DespawnEnemy(enemy);

		if (enemy.bonusTime > 0)
		{
			lastKill.bonusTime = enemy.bonusTime;
			lastKill.position = enemy.transform.position;
			AddTime(enemy.bonusTime);
			NotifyObservers(10);
		}
	}

	public void AddTime(int seconds)
	{
		timer += seconds;
	}

	public void AddCombo(int count)
	{
		lastCombo = count;
		NotifyObservers(11);
	}

	/// <summary>
	/// Another attack item comes until the attack level can go no higher.
	/// </summary>
	public void GotItem(Items type)
	{
		if (type == Items.ATTACK && player.attackLevel < AttackItem.MAX_COUNT)
		{
			spawner.SpawnItem(Items.ATTACK);
		}
	}

	/// <summary>
	/// A used item is put on the field again.
	/// </summary>
	public void ConsumeItem(Items type)
	{
		spawner.SpawnItem(type);
	}

	public void SpawnItem(Items type, Vector3 position)
	{
		spawner.SpawnItem(type, position);
	}

	public Transform GetEnemyContainer()
	{
		return spawner.enemyContainer;
	}

	public static bool IsInsideScreen(Transform t)
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(t.position);
		return screenPos.x >= 0 && screenPos.x <= Screen.width && screenPos.y >= 0 && screenPos.y <= Screen.height;
	}
}
