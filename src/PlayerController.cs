/*
 * Drives the player character: gyro tilt becomes movement, enemy contact kills the player or uses
 * up a barrier, and collected items raise an attack level that is spent on a spinning close-range
 * attack (level 1) or homing rockets (level 2). Attack reads and clears attackLevel, then starts
 * the matching AttackLevelN coroutine by name, so the level number and the coroutine names must
 * line up. Rockets and other spawned effects are children of effectContainer, which ResetEffects
 * empties. Init must run Reset before base.Init and setCostume. Camera shakes go through one
 * shared tween, so only one plays at a time.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PlayerController : Actor 
{
	/// <summary>
	/// 中間値のバッファ
	/// </summary>
	private Vector3 intermediateValueBuf;

	/// <summary>
	/// ジャイロの初期値
	/// </summary>
	private Quaternion initialAttitude;

	//--Editor Assignmente
	/// <summary>
	/// 攻撃エフェクト
	/// </summary>
	[SerializeField]
	private ParticleSystem[] canAttackEffects;
	
	/// <summary>
	/// 回転カッター
	/// </summary>
	[SerializeField]
	private ParticleSystem attackLv1;
	
	/// <summary>
	/// ミサイル
	/// </summary>
	[SerializeField]
	private GameObject attackLv2;
	//--

	/// <summary>
	/// プレイヤーの攻撃レベル
	/// </summary>
	public int attackLevel{ get; private set; }
	
	/// <summary>
	/// 攻撃のリーチ
	/// </summary>
	[SerializeField]
	private float attackRange = 1.5f;

	/// <summary>
	/// バリアアイテムを持っているか
	/// </summary>
	[SerializeField]
	private bool hasBarrier = false;

	/// <summary>
	/// バリアのサウンドサイト
	/// </summary>
	private AudioSource barrierSE;

	//--Editor Assignmente
	/// <summary>
	/// バリアのエフェクト
	/// </summary>
	[SerializeField]
	private ParticleSystem barrierEffect;

	/// <summary>
	/// エフェクトのコンテナ
	/// </summary>
	[SerializeField]
	private Transform effectContainer;

	/// <summary>
	/// 着せ替えの差分
	/// </summary>
	[SerializeField]
	private SpriteRenderer costume;
	//--
	
	/// <summary>
	/// カメラを揺らすオブジェクト
	/// </summary>
	private Tweener shakeCamera;
	
	protected override void Awake()
	{
		// Seeds the smoothing buffer that GetInput blends each new tilt reading into.
		this.intermediateValueBuf = Input.acceleration;
	}
	
	/// <summary>
	/// プレイヤーのリセット
	/// </summary>
	public void Reset()
	{
		//入力の初期化
		this.input = Vector3.zero;
		
		//座標と角度の初期化
		this.attackLevel = 0;
		this.transform.localPosition = Vector3.zero;
		this.transform.localRotation = Quaternion.identity;
		
		//透過をOFF
		this.spriteRenderer.color = new Color (this.spriteRenderer.color.r, this.spriteRenderer.color.g, this.spriteRenderer.color.b, 0.0f);
		this.isDead = false;
		this.hasBarrier = false;

		// Kill disables the collider, so a reset must turn it back on or the player would pass
		// through enemies and items.
		this.GetComponent<Collider2D>().enabled = true;
		
		//エフェクトのリセット
		this.ResetEffects();

		//攻撃のコルーチンが終了.発生しない場合もあるので
		StopAllCoroutines ();
	}

	/// <summary>
	/// エフェクトのリセット
	/// </summary>
	private void ResetEffects()
	{
		this.attackLv1.gameObject.SetActive (false);
		this.barrierEffect.gameObject.SetActive (false);
		if (barrierSE != null) 
		{
			Singleton<AudioManager>.Instance.StopSELoop(this.barrierSE, false);
			this.barrierSE = null;
		}
		// Stops and clears every attack-ready indicator, so none stays visible after the level is
		// set back to 0.
		foreach(ParticleSystem effect in canAttackEffects)
		{
			effect.Stop();
			effect.Clear();
		}
		
		// Each child is detached before Destroy. Destroy only takes effect at the end of the
		// frame, so without the detach childCount would never drop and this loop would not end.
		while(effectContainer.childCount > 0)
		{
			GameObject obj = effectContainer.GetChild(0).gameObject;
			obj.transform.parent = null;
			Destroy (obj);
		}
	}

	/// <summary>
	/// 着せ替えをセットし、自分の表情にもセットする
	/// </summary>
	/// <param name="id">Identifier.</param>
	private void setCostume(int id)
	{
		// The costume is looked up even for id 0, because its baseID still picks the face sprites
		// below.
		Costume cos = Singleton<CostumeData> .Instance.GetCostume(id);
		// Only a positive id shows the overlay sprite, and a null entry in costumeSprites hides it
		// as well.
		if (id > 0) 
		{
			this.costume.enabled = true;
			this.costume.sprite = Singleton<CostumeData>.Instance.costumeSprites [id];
			if(this.costume.sprite == null)
			{
				this.costume.enabled = false;
			}
		} 
		else 
		{
			this.costume.enabled = false;
		}
		
		// chrSprites holds three faces per base, so baseID 2 uses indices 6, 7 and 8. Slot 0 is
		// the resting face and slot 2 is shown while attacking.
		expressions[0] = Singleton<CostumeData>.Instance.chrSprites[cos.baseID*3];
		expressions[1] = Singleton<CostumeData>.Instance.chrSprites[cos.baseID*3+1];
		expressions[2] = Singleton<CostumeData>.Instance.chrSprites[cos.baseID*3+2];
		spriteRenderer.sprite = expressions[0];

	}

	public void Init() 
	{
		this.Reset ();
		// Reset has just made the sprite fully transparent, so the alpha is raised to 1 here,
		// after Reset.
		this.spriteRenderer.color = new Color (this.spriteRenderer.color.r, this.spriteRenderer.color.g, this.spriteRenderer.color.b, 1.0f);
		//アバターを変更し、自分の表情にもセット
		base.Init();
		setCostume (Singleton<UserData> .Instance.playerCustomue);
	}

	protected override void GetInput()
	{
		//ジャイロを有効にする
		Input.gyro.enabled = true;
		if(Singleton<GameManager>.Instance.isPaused)
		{
			// While paused, the reference pose follows the device, so after resuming, tilt is
			// measured from the pose the device had at that moment.
			initialAttitude = Input.gyro.attitude;
			return;
		}
		
		//基準値周辺における現在値(角速度情報)
		Quaternion currentRotation = Quaternion.Inverse(initialAttitude) * Input.gyro.attitude;
		
		//上記を少し加工したベクトル
		Vector3 tilt = currentRotation * Vector3.forward;
		// Dropping z leaves only movement in the screen plane.
		tilt.z = 0;
		//入力の設定
		this.intermediateValueBuf = Vector3.Lerp(tilt * moveSpeed, intermediateValueBuf, 0.5f);

		// Mixing the new reading and the old buffer at 0.5 halves each change: a buffer of (2,0,0)
		// and a new value of (4,0,0) give (3,0,0). The buffer keeps updating even in states where
		// the input is later set to zero.
		this.input = this.intermediateValueBuf;
		
		// In READY, releasing a tap or click fixes the neutral gyro pose and starts the game. On
		// any other frame in READY the player does not move.
		if(Singleton<GameManager>.Instance.state == GameState.READY)
		{
			if(Input.GetMouseButtonUp(0))
			{
				//ジャイロの初期値を設定する
				initialAttitude = Input.gyro.attitude;
				Singleton<GameManager>.Instance.StartGame();
			}
			else
				input = Vector3.zero;
		}
		
		if(Singleton<GameManager>.Instance.state != GameState.RUNNING)
		{
			input = Vector3.zero;
		}
	}
	
	protected override void Update()
	{
		base.Update ();
		
		// Attacks happen only while running and not paused. Attack clears attackLevel, so repeated
		// presses do nothing until another item is collected.
		if(Singleton<GameManager>.Instance.state == GameState.RUNNING && !Singleton<GameManager>.Instance.isPaused)
		{
			//攻撃出来るレベルにあり、攻撃ボタンもしくはZを離したとき
			if((Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.Z)) && attackLevel > 0)
			{
				//攻撃コルーチン
				StartCoroutine(Attack());
			}
		}
		
		//自分の差分
		costume.color = spriteRenderer.color;
		
		//カメラに映る範囲以上に移動できないように
		ClampMovementAtEdges ();
	}

	private void ClampMovementAtEdges()
	{
		// Get the screen position of your player
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
		
		// Clamp player to screen space
		screenPos.x = Mathf.Clamp(screenPos.x, 0 + spriteExtent, Screen.width - spriteExtent);
		// Horizontally the player may use the full screen width, but vertically only the band
		// between AvoidScreen.bottom and top, inset by spriteExtent on each side.
		screenPos.y = Mathf.Clamp(screenPos.y, AvoidScreen.bottom + spriteExtent, AvoidScreen.top - spriteExtent);
		
		// Convert new screen position back to world space and update player
		transform.position = Camera.main.ScreenToWorldPoint(screenPos);
	}

	/// <summary>
	/// 攻撃処理
	/// </summary>
	private IEnumerator Attack()
	{
		//攻撃時の表情変化
		this.spriteRenderer.sprite = this.expressions [2];
		
		// The level is captured before it is cleared, so it can choose both the coroutine and the
		// indicator to stop.
		int level = attackLevel;
		if(!DebugWindow.alwaysAttack)
			attackLevel = 0;

		Singleton<GameManager>.Instance.ConsumeItem (Items.ATTACK);
		// The name picks the coroutine: level 2 runs AttackLevel2. Attack continues only after
		// that coroutine has finished.
		yield return StartCoroutine (string.Format ("AttackLevel{0}", level));
		this.canAttackEffects [level-1].Stop ();
		//攻撃が終わり次表情変化
		this.spriteRenderer.sprite = this.expressions [0];
	}

	/// <summary>
	/// 攻撃復活専用処理（アイテムは消費しない）
	/// </summary>
	private IEnumerator ReviveAttack()
	{
		//攻撃時の表情変化
		this.spriteRenderer.sprite = this.expressions [2];
		// Always uses the level 1 attack, and neither consumes an item nor changes attackLevel.
		int level = 1;
		yield return StartCoroutine (string.Format ("AttackLevel{0}", level));
		//攻撃が終わり次表情変化
		this.spriteRenderer.sprite = this.expressions [0];
	}

	/// <summary>
	/// レベル１攻撃
	/// </summary>
	private IEnumerator AttackLevel1()
	{
		int comboCount = 0;
		this.attackLv1.gameObject.SetActive (true);

		//SE再生
		Singleton<AudioManager>.Instance.PlaySE (Singleton<AudioManager>.Instance.SE_attack, false);

		float duration = 0.7f;
		float t = 0.0f;
		// t grows only by frame time. The random waits between hits are not counted, so a crowded
		// attack runs longer than 0.7 seconds.
		while(t < duration)
		{
			// Overlapping enemies are found again on each pass, so one enemy can be hit on several
			// passes.
			var hits = Physics2D.OverlapCircleAll(transform.position, attackRange, 1 << LayerMask.NameToLayer("Enemies"));
			foreach(Collider2D hit in hits)
			{
				EnemyController enemy = hit.GetComponent<EnemyController>();
				// Only hits where TakeDamage returns true count as kills.
				if(enemy.TakeDamage())
				{
					Singleton<GameManager>.Instance.RegisterKill(enemy);
					comboCount++;
				}
				//ヒットさせる時間を少しずらす
				yield return new WaitForSec(Random.Range (0.0f, 0.1f));
			}

			//画面を揺らす
			if(hits.Length > 0)
			{
				// The shake grows with the number of hits: three hits give an amplitude of 0.4 on
				// x and y.
				ShakeCamera(new Vector3(0.1f+hits.Length*0.1f, 0.1f+hits.Length*0.1f, 0.0f), 0.5f);
			}

			yield return null;
			t += Time.deltaTime;
		}
		this.attackLv1.gameObject.SetActive (false);

		//2以上であればコンボ
		if (comboCount > 1) {
			Singleton<GameManager>.Instance.AddTime (comboCount);
			Singleton<GameManager>.Instance.AddCombo (comboCount);
		}
	}

	/// <summary>
	/// レベル2攻撃
	/// </summary>
	private IEnumerator AttackLevel2()
	{
		Transform enemies = Singleton<GameManager>.Instance.GetEnemyContainer ();
		// The enemies are copied into an array first, so enemies removed during the attack do not
		// shift the indices being visited.
		Transform[] cache = new Transform[enemies.childCount];

		for(int i = 0;i < cache.Length;i++)
		{
			cache[i] = enemies.GetChild (i);
		}

		//画面を揺らす乱数と時間
		float shakeAmp = 0.0f;
		float delay = 0.0f;
		int comboCount = 0;

		for(int i = 0, j = cache.Length;i < j;i++)
		{
			Transform enemy = cache[i];

			//画面の外にある敵なら攻撃しない
			if(!GameManager.IsInsideScreen(enemy))
				continue;
			
			// Each on-screen enemy gets one rocket, each later rocket 0.1 s later and with 0.05
			// more shake: the third rocket waits 0.2 s and shakes at 0.2.
			this.StartCoroutine(LaunchRockets(enemy, shakeAmp, delay));
			shakeAmp += 0.05f;
			delay += 0.1f;
			// This counts rockets launched, not kills, and it is the number used for the combo.
			comboCount++;
			//ヒットさせる時間を少しずらす
			yield return new WaitForSec(Random.Range (0.0f, 0.05f));
		}

		//残った時間分の処理
		//1秒間待つ
		yield return new WaitForSec(1);

		//2以上であればコンボ
		if (comboCount > 1) {
			Singleton<GameManager>.Instance.AddTime (comboCount);
			Singleton<GameManager>.Instance.AddCombo (comboCount);
		}
	}

	private IEnumerator LaunchRockets(Transform cachedTarget, float shakeAmp, float delay)
	{
		yield return new WaitForSec(delay);
		
		//SE再生
		Singleton<AudioManager>.Instance.PlaySE (Singleton<AudioManager>.Instance.SE_missile, false);

		GameObject rocket = Instantiate(attackLv2, this.transform.position, Quaternion.identity) as GameObject;
		Transform cachedRocket = rocket.transform;
		// Parenting rockets to effectContainer lets ResetEffects destroy rockets still in flight.
		rocket.transform.parent = effectContainer;
		
		//ロケットの角速度
		float velocity = 0;
		//プロペラの効果に使用するランダム値
		int rand = Random.Range(-1, 2);
		float twist = Random.Range(-1.0f, 1.0f);
		// Loops until the rocket is within the hit radius, or until the target is destroyed or
		// despawned (killed by another attack, or gone) before that.
		while(cachedTarget != null && cachedTarget.gameObject.activeInHierarchy && !TargetIsHit(cachedRocket, cachedTarget))
		{
			// Steering is skipped on frames with zero delta time, so rockets stay in place while
			// time is stopped.
			if(Time.deltaTime > 0)
			{
				// The Lerp weight, deltaTime × velocity, rises from the sideways direction toward
				// the target over the first frames. At 60 fps it reaches about 0.83 once velocity
				// hits its cap of 50.
				velocity = velocity + 5;
				velocity = Mathf.Clamp (velocity, 0, 50);
				Vector3 dir = cachedTarget.position - cachedRocket.position;
				Vector3 cross = Vector3.Cross(dir, cachedRocket.forward);
				Vector3 newDir = Vector3.Lerp(Mathf.Sign(rand) * cross, dir, Time.deltaTime * velocity);
				
				if (twist > 0.3f) {
					// When twist is above 0.3, the first child circles with radius 0.5, and its
					// phase changes as the distance to the target changes.
					float coeff = dir.sqrMagnitude / 3;
					Transform prtc = cachedRocket.GetChild(0);
					prtc.transform.localPosition = new Vector3(Mathf.Sin(coeff) / 2, Mathf.Cos(coeff) / 2, 0);
				}
				// Each frame moves the rocket a tenth of newDir, so steps get shorter as the
				// rocket closes in, whatever the frame time.
				cachedRocket.Translate (newDir * 0.1f, Space.Self);
			}
			yield return null;
		}

		// The target went first: the rocket goes with it and damages nothing.
		if(cachedTarget == null || !cachedTarget.gameObject.activeInHierarchy)
		{
			Destroy (rocket);
			yield break;
		}

		//命中したら消す
		yield return new WaitForSec(0.1f);
		// The rocket stays visible for 0.1 s after it arrives, then is removed before the damage
		// is applied.
		Destroy (rocket);
		
		//的にダメージを与えて、画面を揺らして、自分も揺らす
		EnemyController enemyComp = cachedTarget.GetComponent<EnemyController> ();
		if(enemyComp.TakeDamage())
		{
			Singleton<GameManager>.Instance.RegisterKill (enemyComp);
		}
		ShakeCamera(new Vector3(0.1f+shakeAmp, 0.1f+shakeAmp, 0.0f), 0.5f);
	}
	
	/// <summary>
	/// ロケットが命中したか判定する
	/// </summary>
	/// <returns><c>true</c>, if is hit was targeted, <c>false</c> otherwise.</returns>
	/// <param name="rocket">Rocket.</param>
	/// <param name="target">Target.</param>
	private bool TargetIsHit(Transform rocket, Transform target)
	{
		// A hit means a squared distance under 0.5, which is a radius of about 0.71.
		return (rocket.position - target.position).sqrMagnitude < 0.5f;
	}

	/// <summary>
	/// 攻撃の強化し、攻撃レベルが2であれば、エフェクトを消す
	/// </summary>
	public void SetAttack()
	{
		// The level is capped at AttackItem.MAX_COUNT, and each level N uses indicator N-1. Going
		// from level 1 to 2 stops indicator 0, and ShowAttackParticle then plays indicator 1.
		if(attackLevel >= AttackItem.MAX_COUNT)
			return;
		
		if(++attackLevel > 1)
			canAttackEffects[attackLevel-2].Stop();
		
		ShowAttackParticle();
	}
	
	/// <summary>
	/// 攻撃可能のエフェクトの表示
	/// </summary>
	public void ShowAttackParticle()
	{
		if(attackLevel > 0)
			canAttackEffects[attackLevel-1].Play();
	}

	/// <summary>
	/// バリアをセットし、エフェクト、サウンドを再生する
	/// </summary>
	public void SetBarrier()
	{
		this.hasBarrier = true;
		
		// The looping barrier sound is started only once, so collecting more barriers does not
		// stack the sound.
		if(barrierSE == null)
			barrierSE = Singleton<AudioManager>.Instance.PlaySE(Singleton<AudioManager>.Instance.SE_shield, true);
		barrierEffect.gameObject.SetActive (true);
		barrierEffect.Play();
	}

	private void OnCollisionStay2D(Collision2D hit)
	{
		if(this.noCollisions)	return;
		
		if(hit.collider.tag == "Enemy")
		{
			// The barrier absorbs one enemy contact. The item is consumed through the callback
			// that OnDamage is given.
			if(hasBarrier)
			{
				hasBarrier = false;
				Singleton<AudioManager> .Instance.StopSELoop(barrierSE, false);
				barrierSE = null;
				barrierEffect.Stop();
				//アイテムを消費してバリアを使用するので
				StartCoroutine(OnDamage(() => Singleton<GameManager> .Instance.ConsumeItem(Items.BARRIER)));
			}
			else if(!DebugWindow.muteki)
			{
				Kill ();
			}
		}
	}
	
	private void Kill()
	{
		//被弾SE再生
		Singleton<AudioManager>.Instance.PlaySE (Singleton<AudioManager>.Instance.SE_explosion, false);

		//演出用のスペシャエフェクトを出してゲームオーバーに移行
		GameObject obj = Instantiate(this.damage, this.transform.position, Quaternion.identity) as GameObject;
		// The damage effect is removed after 3 seconds.
		Destroy(obj, 3.0f);
		ShakeCamera(new Vector3(0.2f, 0.2f, 0.0f), 0.2f);
		Singleton<GameManager>.Instance.GameOver();
		
		//透過をONにしておく
		this.spriteRenderer.color = new Color (this.spriteRenderer.color.r, this.spriteRenderer.color.g, this.spriteRenderer.color.b, 0.0f);
		this.isDead = true;
		
		//誤爆防止
		this.GetComponent<Collider2D>().enabled = false;
		
		
		//アイテムによって出ているエフェクトを消す
		ParticleSystem[] effects = this.GetComponentsInChildren<ParticleSystem>();
		// Stops every child particle system, which includes the barrier and attack indicators.
		for(int i = 0;i < effects.Length;i++)
		{
			effects[i].Stop ();
		}
	}
	
	/// <summary>
	/// プレイヤーを復活させる
	/// </summary>
	public void Revive()
	{
		this.isDead = false;
		this.GetComponent<Collider2D>().enabled = true;
		
		//透過をOFFにしておく
		this.spriteRenderer.color = new Color (this.spriteRenderer.color.r, this.spriteRenderer.color.g, this.spriteRenderer.color.b, 1.0f);
		//即座に攻撃を行う
		this.StartCoroutine(ReviveAttack());
		// A revived player starts with a barrier and a level 1 attack, and the indicator for the
		// kept attackLevel plays again because Kill stopped it.
		this.SetBarrier ();
		this.ShowAttackParticle ();
	}

	private void OnTriggerEnter2D(Collider2D hit)
	{
		if(hit.gameObject.tag == "Item")
		{
			GameItem item = hit.GetComponent<GameItem>();
			// The item applies its effect to this player before the GameManager records the item
			// type.
			item.GetItem(this);
			Singleton<GameManager>.Instance.GotItem(item.type);
			
			//アイテム取得SE再生
			Singleton<AudioManager>.Instance.PlaySE (Singleton<AudioManager>.Instance.SE_itemGet, false);
		}
	}

	/// <summary>
	/// カメラを揺らせるオブジェクトの開放
	/// </summary>
	private void ReleaseShake()
	{
		this.shakeCamera = null;
	}
	
	/// <summary>
	/// カメラを揺らします
	/// </summary>
	/// <param name="intensity">Intensity.</param>
	/// <param name="duration">Duration.</param>
	private void ShakeCamera(Vector3 intensity, float duration)
	{
		// While a shake is running, new shake requests are ignored. ReleaseShake clears the tween
		// when it completes, and only then can another shake start.
		if(shakeCamera == null)
			shakeCamera = HOTween.Shake(Camera.main.transform, duration, new TweenParms().Prop("localPosition", intensity, true).OnComplete(ReleaseShake), 0.1f, 0.12f);
	}
}
