/*
 * Drives the in-game UI as a singleton observer of the game manager. It shows the game panel,
 * animates drifting background shapes, counts the displayed timer up toward the game's timer and
 * pops bonus labels. It also handles the pause, resume and volume buttons. When the game reports
 * its end, it offers a paid continue, then shows results and records a new best time. It can
 * double crystals through a rewarded video, waits for a tap, adds the crystals to the saved totals
 * and returns to the title. Pausing sets both Time.timeScale and the game manager's isPaused flag,
 * and the flag freezes every WaitForSec wait.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Linq;


/// <summary>
/// User Interface
/// </summary>
public class UIManager : Singleton<UIManager>, IGameObserver {
	// Camera
	[SerializeField] private UICamera bgCamera;
	[SerializeField] private Camera canvasCamera;
	[SerializeField] private Canvas canvas;
	[SerializeField] private Transform popupRoot;

	// Background Picto
	[SerializeField] private UISprite background;
	[SerializeField] private Transform pictoContainer;
	[SerializeField] private float[] pictoAlpha;
	[SerializeField] private float[] pictoSizes;
	[SerializeField] private float pictoFrequency;
	/// <summary>
	/// Local x positions of the four background lanes; a new shape never uses the same lane as the
	/// one before it.
	/// </summary>
	int[] bgSpawnPoints = new int[] { 403, 136, -136, -403 };
	/// <summary>
	/// Index into bgSpawnPoints of the previous spawn; AnimateBackground resets it to -1 so the
	/// first spawn may use any lane.
	/// </summary>
	int lastSpawnPoint = 0;
	[SerializeField] private GameObject cross;
	[SerializeField] private GameObject circle;

	// Timer
	private float timer = 0.0f;
	[SerializeField] private Text timeElapsed;
	[SerializeField] private Text crystalNum;
    [SerializeField]
    private Text crystalNum2;

    public GameObject bonusTime;

	// Panel
	[SerializeField] protected GameObject gamePanel;
	[SerializeField] protected GameObject pausePanel;
	[SerializeField] protected GameObject resultsPanel;

    /// <summary>
    /// Set true only after the results have been shown for a second; ShowResult loops until
    /// OnTapResultBG clears it.
    /// </summary>
    private bool waitForResultTap = false;


	private void Awake()
	{
        // Destroy takes effect at the end of the frame, so the lines below still run on a
        // duplicate.
        if( this != Singleton<UIManager>.Instance )
        {
            Destroy(this.gameObject);
        }

		gamePanel.SetActive(false);
		background.enabled=false;
	}

	void Start()
	{
		// From here on the game manager calls OnGameStateUpdate with numeric state codes.
		Singleton<GameManager>.Instance.RegisterObserver(this);
	}

    // -----------------------------------------------------------------
    // Game UI
    // -----------------------------------------------------------------

    public void StartGameUI()
	{
		// Resetting the shown timer lets UIUpdate count up from zero again on each new run.
		timer = 0.0f;

		background.enabled=true;
		gamePanel.SetActive(true);
		// The start prompt stays visible until state code 0 hides it.
		gamePanel.transform.FindChild("Text_Start").gameObject.SetActive(true);
		// Colour components are on a 0–255 scale; SetBackgroundColor divides them by 255.
		SetBackgroundColor(133f,171f,177f);
		StartCoroutine(AnimateBackground());
	}

	public void EndGameUI() 
	{
		timeElapsed.text = FormatTime(0);
		crystalNum.text = "0";
        crystalNum2.text = "0";
		background.enabled=false;
		gamePanel.SetActive(false);
		// Stops every coroutine started on this component, including AnimateBackground, UIUpdate
		// and pending KillPicto waits, before the shapes are destroyed.
		StopAllCoroutines();
		RemoveAllPicto();
	}

	void BackToTitle()
	{
		// Restores normal time in case the pause button had set it to 0.
		Time.timeScale = 1f;

		Singleton<AudioManager>.Instance.StopBGM();

        pausePanel.SetActive(false);
        resultsPanel.SetActive (false);

		Singleton<GameManager>.Instance.Reset();		
		Singleton<GameManager>.Instance.StartTitle(0);
	}

	// Destroy all picto on background
	void RemoveAllPicto()
	{
		// Destroy alone is deferred, so childCount would never drop and this loop would not end;
		// unparenting each child first is what makes it terminate.
		while(pictoContainer.childCount > 0)
		{
			GameObject child = pictoContainer.GetChild(0).gameObject;
			
			// Unparent immediately, so we can check how many children left
			child.transform.parent = null;
			
			Destroy(child);
		}
	}

	/// <summary>
	/// State code 0 hides the start text and starts the timer display, and code 20 runs the
	/// end-of-run flow. Code 10 shows the last kill's bonus seconds at its position and pulses the
	/// timer. Code 11 shows the combo bonus at the player, and any other code is ignored.
	/// </summary>
	public void OnGameStateUpdate(int updateID)
	{
		switch(updateID) 
		{
		case 0:
			gamePanel.transform.FindChild ("Text_Start").gameObject.SetActive (false);
			StartCoroutine (UIUpdate ());
			break;
		case 20:
			StartCoroutine (ShowResult());
			break;
        case 10:
			DisplayBonusLabel("+"+Singleton<GameManager>.Instance.lastKill.bonusTime + " sec", Singleton<GameManager>.Instance.lastKill.position);
            HighlightTimer();
            break;
        case 11:
            DisplayBonusLabel("Combo +" + Singleton<GameManager>.Instance.lastCombo + " sec", Singleton<GameManager>.Instance.player.transform.position);
                break;
            default:
			break;
		}
	}

    public void DisplayBonusLabel(string text , Vector3 pos)
    {
        // The label is made from the bonusTime prefab under popupRoot. The world position is
        // projected with the main camera and then mapped into popupRoot's local space through the
        // canvas camera.
        GameObject bonusLbl = (GameObject)Instantiate(bonusTime, transform.position, Quaternion.identity);
        bonusLbl.transform.SetParent(popupRoot);
		Vector2 screenPosition = Camera.main.WorldToScreenPoint(pos);
		
		// convert to local pos (centered on 0)
		Vector2 localPosition;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(popupRoot.GetComponent<RectTransform>(), screenPosition, canvasCamera, out localPosition);
		
		// set label pos
		bonusLbl.transform.localPosition = localPosition;
		bonusLbl.transform.localScale = Vector3.one;

        bonusLbl.GetComponent<Text>().text = text;

        // The label floats 70 units up from where it spawned over one second and is destroyed half
        // a second after that.
        Sequence sq = new Sequence();
            sq.Append(HOTween.To(bonusLbl.transform, 1f, new TweenParms().Prop("localPosition", new Vector3(0f, 70f, 0f), true)));
            sq.AppendCallback(delegate ()
            {
                Destroy(bonusLbl, 0.5f);
            });
            sq.Play();
    }

    private void HighlightTimer()
    {
        // The timer swells for a moment, then settles back to its size.
        Sequence sq = new Sequence();
        sq.Append(HOTween.To(timeElapsed.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.3f, 1.3f, 1f))));
        sq.Append(HOTween.To(timeElapsed.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one)));
        sq.Play();
    }

    public void SetBackgroundColor(float r, float g, float b)
	{
		HOTween.To(background, 1.0f, new TweenParms().Prop ("color", new Color(r/255.0f,g/255.0f,b/255.0f)).Ease(EaseType.Linear));

		// Each picto that is currently active also spins a full 360° about z in one second, in
		// step with the colour change.
		for(int i=0; i<pictoContainer.childCount; i++)
		{
            GameObject child = pictoContainer.GetChild(i).gameObject;
            if(child.activeInHierarchy) {
				iTween.RotateAdd(child, iTween.Hash("z", 360, "islocal", true, "time", 1,"easetype","easeOutCubic"));
			}
		}
	}

	IEnumerator AnimateBackground()
	{
		yield return null;
		// -1 matches no lane, so the first roll is never rejected.
		lastSpawnPoint = -1;

		while(true) 
		{
			int spawnPoint = UnityEngine.Random.Range(0, bgSpawnPoints.Length);
            // A repeated lane is re-rolled without yielding, so the retry happens within the same
            // frame.
            if (spawnPoint == lastSpawnPoint) continue;

            // With pictoType 0 the name is "Circle" and the circle prefab is used.
            int pictoType = 0;
            string pictoName = pictoType == 0 ? "Circle" : "Cross";

            GameObject go = null;
            // An inactive shape with the same name, left behind by KillPicto, is reused before a
            // new one is added with NGUITools.AddChild, so the container works as a pool.
            for(int i=0; i<pictoContainer.childCount; i++)
            {
                Transform tr = pictoContainer.GetChild(i);
                if(tr.name == pictoName && !tr.gameObject.activeInHierarchy){
                    go = pictoContainer.GetChild(i).gameObject;
                    break;
                }
            }

            if(go != null) {
                go.SetActive(true);
            } else {
                go = NGUITools.AddChild(pictoContainer.gameObject,
                    pictoType == 0 ? circle : cross);
            }

			// Shapes start at local y 540 and move linearly to -540 over their lifetime.
			int height = 540;
			go.transform.localPosition = new Vector3(bgSpawnPoints[spawnPoint], height, 0);
			go.transform.localRotation = Quaternion.Euler(new Vector3(0,0,UnityEngine.Random.Range(0,360)));

			UISprite sprite = go.GetComponent<UISprite>();
			// MakePixelPerfect runs before the random scale, so a reused shape starts from its
			// pixel-perfect size and not from the size of its previous use.
			sprite.MakePixelPerfect();
			sprite.alpha = pictoAlpha[UnityEngine.Random.Range(0, pictoAlpha.Length)];
			float randSize = pictoSizes[UnityEngine.Random.Range(0, pictoSizes.Length)];
			sprite.height = (int)(sprite.height * randSize);
			sprite.width = (int)(sprite.width * randSize);
			go.name = pictoName;
			
			lastSpawnPoint = spawnPoint;

			// Random.Range with int arguments excludes the upper bound: lifetime is a whole number
			// from 10 to 14 seconds and rotSpeed from 10 to 19.
			float lifetime = UnityEngine.Random.Range(10,15);
			float rotSpeed = UnityEngine.Random.Range(10,20);
			
			iTween.MoveTo(go, iTween.Hash("y", -height, "islocal", true, "time", lifetime,"easetype", "linear"));
            iTween.RotateBy(go, iTween.Hash("z", 10, "islocal", true, "speed", rotSpeed, "easetype", "linear"));

			// Both this wait and the spawn delay use WaitForSec, so shapes stop appearing and
			// expiring while the game is paused.
			StartCoroutine(KillPicto(go, lifetime));

			yield return new WaitForSec(pictoFrequency);
		}
	}

	IEnumerator KillPicto(GameObject picto, float time) {
		yield return new WaitForSec(time);
		
		// The shape is only deactivated, so AnimateBackground can reuse it.
		picto.SetActive(false);
	}

	string FormatTime(double timer)
	{
		// TimeSpan splits the seconds into parts, e.g. 3725 gives "01h 02m 05sec". Days are
		// dropped, so hours wrap after 24.
		var t = TimeSpan.FromSeconds(timer);
		var hours = t.Hours.ToString("0#");
		var minutes = t.Minutes.ToString("0#");
		var seconds = t.Seconds.ToString("0#");
		return String.Format ("{0}h {1}m {2}sec", hours, minutes, seconds); 
	}


	// -----------------------------------------------------------------

	void OnApplicationPause(bool pauseStatus)
	{
		// When the app returns from the background during a running, unpaused game, with no modal
		// dialog and no results panel showing, the pause menu is opened.
		if(!pauseStatus
           && Singleton<GameManager>.Instance.state == GameState.RUNNING 
           && !Singleton<GameManager>.Instance.isPaused
           && !Singleton<ModalDialog>.Instance.IsShowing()
           && !resultsPanel.activeInHierarchy               
		   )  Button_OnPause();
	}

	public void Button_OnPause() 
	{
		// timeScale 0 freezes scaled time, and isPaused also stops WaitForSec waits.
		Time.timeScale = 0;
		pausePanel.SetActive(true);
		Singleton<GameManager>.Instance.isPaused = true;
		AudioManager.PlayDecide();		
	}

	IEnumerator DelayUnpause() 
	{
		// Frames still advance when timeScale is 0, so this resumes two frames after the tap.
		yield return null;
		yield return null;

		Time.timeScale = 1;
		pausePanel.SetActive(false);
		Singleton<GameManager>.Instance.isPaused = false;
	}

	public void Button_OnResume() 
	{
		AudioManager.PlayDecide();
		StartCoroutine(DelayUnpause());
	}

	public void Button_BackToTitle()
	{
		AudioManager.PlayDecide();
		BackToTitle();
	}

	public void Button_OnRetryLevel() 
	{
		// Normal time is restored and the results panel hidden before the game manager restarts
		// the level.
		Time.timeScale = 1;
		AudioManager.PlayDecide();
		resultsPanel.SetActive(false);

		Singleton<GameManager>.Instance.Retry();
	}

	public void OnBGMVolumeSliderChange(float val) 
	{
		Singleton<AudioManager>.Instance.SetVolumeBGM(val);
	}
	
	public void OnSEVolumeSliderChange(float val) 
	{
		Singleton<AudioManager>.Instance.SetVolumeSE(val);
	}

	public void UpdateCrystalDisp(){    
        crystalNum.text = Singleton<GameManager>.Instance.obtainedCrystal.ToString();
        crystalNum2.text = Singleton<GameManager>.Instance.obtainedCrystal2.ToString();
    }

	// This coroutine counts the displayed timer up to the game timer
	IEnumerator UIUpdate() {

		while(true) {
			// Each pass shows the current value and then adds one second. The wait is 0.05 divided
			// by the remaining gap, so a larger gap catches up faster: a 10-second gap waits 0.005
			// s and a 1-second gap waits 0.05 s.
			while(timer < Singleton<GameManager>.Instance.timer) 
			{
				timeElapsed.text = FormatTime(timer++); 
				UpdateCrystalDisp();
				yield return new WaitForSec(0.05f/(Singleton<GameManager>.Instance.timer - timer));
			}
			// Once caught up, it checks again every frame.
			yield return null;
		}
	}

	// after timer becomes 0
	IEnumerator ShowResult()
	{
		// A continue is offered while continueCount is below 5. The first three cost 25, 50 and
		// 100 of the first crystal type, and later ones cost 1 of the second type.
		if(Singleton<GameManager>.Instance.continueCount < 5)
		{
            int cost1 = 0, cost2 = 0;

            if (Singleton<GameManager>.Instance.continueCount == 0)
            {
                cost1 = 25;
                cost2 = 0;
            }
            else if (Singleton<GameManager>.Instance.continueCount == 1)
            {
                cost1 = 50;
                cost2 = 0;
            }
            else if (Singleton<GameManager>.Instance.continueCount == 2)
            {
                cost1 = 100;
                cost2 = 0;
            }
            else if (Singleton<GameManager>.Instance.continueCount > 2)
            {
                cost1 = 0;
                cost2 = 1;
            }

            // isPaused freezes WaitForSec waits while the dialog is open; returnCode is read only
            // after the dialog coroutine finishes.
            Singleton<GameManager>.Instance.isPaused = true;
            yield return StartCoroutine(Singleton<ModalDialog>.Instance.Show(ModalDialog.Type.Continue, Singleton<StringData>.Instance.GetString("MES_CONTINUE_CONFIRM"), cost1, cost2));
		   
			if (Singleton<ModalDialog>.Instance.returnCode == ModalDialog.ReturnCode.OK)
			{
                // Crystals are deducted and saved only if both balances cover the cost. Otherwise
                // a notice is shown and the flow falls through to the results.
                if (Singleton<UserData>.Instance.crystalCount1 >= cost1 && Singleton<UserData>.Instance.crystalCount2 >= cost2) {
                    Singleton<UserData>.Instance.crystalCount1 -= cost1;
                    Singleton<UserData>.Instance.crystalCount2 -= cost2;
                    Singleton<UserData>.Instance.Save();
                    Singleton<GameManager>.Instance.isPaused = false;
                    Singleton<GameManager>.Instance.Continue();
                    yield break;
                }
                else {
                    yield return StartCoroutine(Singleton<ModalDialog>.Instance.Show(ModalDialog.Type.OK, Singleton<StringData>.Instance.GetString("MES_NOT_ENOUGH_ITEMS"), 0,0));
                }
            }
		}
        
		Singleton<GameManager>.Instance.isPaused = false;
		resultsPanel.SetActive(true);

		CanvasGroup resultGroup = resultsPanel.transform.FindChild ("Result").GetComponent<CanvasGroup>();
		resultGroup.gameObject.SetActive (true);		
		resultsPanel.transform.FindChild ("Result/Timer/D_Text_Timer").GetComponent<Text> ().text = FormatTime (timer);
        // The score is the displayed timer truncated to whole seconds.
        int secElapsed = (int)timer;

        int highScore = Singleton<UserData>.Instance.highScore;
        // Only a strictly greater time replaces the stored best. It is then saved, sent as a
        // "bestTime" analytics event with the character and crystal counts, and passed to the
        // social manager.
        if (highScore < secElapsed)
        {
            highScore = secElapsed;

            Singleton<UserData>.Instance.highScore = highScore;
            Singleton<UserData>.Instance.Save();
            
			// analytics
			{
				string eventName = "bestTime";
				var dic = new System.Collections.Generic.Dictionary<string,object>();
				dic.Add("time",secElapsed);
				dic.Add("chrID",Singleton<UserData>.Instance.playerCustomue);
				dic.Add("diamond1",Singleton<GameManager>.Instance.obtainedCrystal);
				dic.Add("diamond2",Singleton<GameManager>.Instance.obtainedCrystal2);
				UnityEngine.Analytics.Analytics.CustomEvent (eventName, dic);
			}
			
			Singleton<SocialManager>.Instance.HighScore(secElapsed);
        }

		resultsPanel.transform.FindChild ("Result/BestTime/D_Text_Timer").GetComponent<Text> ().text = FormatTime (highScore);

        setResultCrystal();

        // The double-reward button appears only when a rewarded video is ready and at least one
        // first-type crystal was earned.
        if (Singleton<AdsManager>.Instance.IsRewardedVideoReady() && Singleton<GameManager>.Instance.obtainedCrystal > 0)
        {
            resultsPanel.transform.FindChild("Result/DoubleButton").gameObject.SetActive(true);
        }
        else
        {
            resultsPanel.transform.FindChild("Result/DoubleButton").gameObject.SetActive(false);
        }


        // Taps during this second are ignored, because waitForResultTap is set true only
        // afterwards.
        yield return new WaitForSec (1f);
        waitForResultTap = true;

        while (waitForResultTap)
        {
            yield return null;
        }
        
		

		// Crystals earned this run, including any doubling from the video, are added to the saved
		// totals only after the tap. The score is then reported and the title started.
		Singleton<UserData>.Instance.crystalCount1 += Singleton<GameManager>.Instance.obtainedCrystal;
		Singleton<UserData>.Instance.crystalCount2 += Singleton<GameManager>.Instance.obtainedCrystal2;
		Singleton<UserData>.Instance.Save();
		Singleton<SocialManager>.Instance.ReportScore(secElapsed);
        
        resultGroup.gameObject.SetActive (false);
		BackToTitle();
	}

    private void setResultCrystal()
    {
        resultsPanel.transform.FindChild("Result/Crystals/c1/Text").GetComponent<Text>().text = Singleton<GameManager>.Instance.obtainedCrystal.ToString();
        resultsPanel.transform.FindChild("Result/Crystals/c2/Text").GetComponent<Text>().text = Singleton<GameManager>.Instance.obtainedCrystal2.ToString();
    }

    public void OnTapResultBG()
    {
        waitForResultTap = false;
    }

    void receiveAdsResult(ShowResult result)
    {
        if (result == UnityEngine.Advertisements.ShowResult.Finished)
        {
            // A finished video doubles only the first crystal type, and the button is hidden so it
            // cannot be used twice.
            Singleton<GameManager>.Instance.obtainedCrystal *= 2;
            setResultCrystal();
            resultsPanel.transform.FindChild("Result/DoubleButton").gameObject.SetActive(false);
        }
    }
    
    IEnumerator DoubleReward()
    {
        // The video plays only after the player confirms a yes/no dialog; receiveAdsResult handles
        // the outcome.
        yield return StartCoroutine(Singleton<ModalDialog>.Instance.Show(ModalDialog.Type.Yes_No, Singleton<StringData>.Instance.GetString("MES_MOVIE_REWARD_CONFIRM2"), 0,0));
        
        if (Singleton<ModalDialog>.Instance.returnCode == ModalDialog.ReturnCode.OK)
        {
            Singleton<AdsManager>.Instance.ShowRewardedVideo(receiveAdsResult);
        }
    }

    public void Button_DoubleReward()
    {
        AudioManager.PlayDecide();
        StartCoroutine(DoubleReward());
    }


    // =========================================================================
    // Utility
    // =========================================================================


    // 動的解像度に対応しつつ、画面中央を0,0とした座標に変換する
    public int referenceWidth
    {
        // The reference width and height are the sizes that ScreenToWorld and WorldToScreen shift
        // by half.
        get{ return 1136; }
    }

    public int referenceHeight
    {
        get{ return 640; }
    }

    public Vector3 ScreenToWorld(Vector3 pos)
    {        
        // ワールド->スクリーン変換の逆操作を行うため、画面の大きさに合わせて調整
        pos.x -= (float)referenceWidth/2;
        pos.y -= (float)referenceHeight/2;
        
        // Casting to Vector4 gives w = 0, so only the canvas's rotation and scale apply, not its
        // position, before the result is multiplied by 4. For example, the reference centre (568,
        // 320, 0) maps to (0, 0, 0).
        Vector3 outpos = canvas.transform.localToWorldMatrix * (Vector4)pos * 4;
        
        return outpos;
    }    

    public Vector3 WorldToScreen(Vector3 pos)
    {
        // This reverses ScreenToWorld: it divides by 4, applies the inverse rotation and scale
        // with w = 0, and shifts by half the reference size, so (0, 0, 0) maps back to (568, 320).
        Vector3 outpos = canvas.transform.worldToLocalMatrix * (Vector4)(pos/4);
        
        outpos.x += (float)referenceWidth/2;
        outpos.y += (float)referenceHeight/2;        
        
        return outpos;
    }
}
