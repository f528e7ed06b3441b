/*
 * Persistent audio singleton with one BGM source and a pool of effect sources parented under
 * freeSources or busySources. PlaySE moves a source to busy and plays it in a coroutine. The
 * source returns to free when the clip ends, or for loops once StopSELoop clears its clip.
 * Duplicate instances destroy themselves in Awake.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : Singleton<AudioManager> 
{
	const string prefsBGMkey = "VolumeBGM";
	const string prefsSEkey = "VolumeSE";

	[SerializeField] AudioSource bgmSource;
	[SerializeField] Transform busySources;
	[SerializeField] Transform freeSources;

	float _volumeBGM;
	float _volumeSE;

	public AudioClip BGM_title;
	public AudioClip BGM_game;

	public AudioClip SE_confirm;
	public AudioClip SE_itemSet;
	public AudioClip SE_itemGet;
	public AudioClip SE_attack;
	public AudioClip SE_missile;
	public AudioClip SE_explosion;
	public AudioClip SE_shield;
	public AudioClip SE_decide;

	void Awake() 
	{
		Application.targetFrameRate = 60;
		if(Instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start(){
	}

	public void SetVolumeBGM(float volume)
	{
		// Values at or below Epsilon, negatives included, become 0; 0.5 stays 0.5.
		bgmSource.volume = (volume > Mathf.Epsilon)?volume:0f;
	}

	public void SetVolumeSE(float volume)
	{
		// Applied to each source as GetSESource hands it out, so only later effects use it.
		_volumeSE = (volume > Mathf.Epsilon)?volume:0f;
	}

	public void PlayBGM(AudioClip bgm)
	{
		if(bgm == null)
			return;

		bgmSource.clip = bgm;
		bgmSource.Play();
	}

	public void StopBGM()
	{
		bgmSource.Stop();
		bgmSource.clip = null;
	}

	AudioSource GetSESource()
	{
		AudioSource res = null;

		// An empty pool grows by one source, which the next line then takes.
		if(freeSources.childCount == 0)
		{
			var obj = new GameObject();
			obj.transform.parent = freeSources;
			res = obj.AddComponent<AudioSource>();
			res.playOnAwake = false;
		}

		res = freeSources.GetChild(0).GetComponent<AudioSource>();

		res.transform.parent = busySources;
		res.volume = _volumeSE;

		return res;
	}

	public AudioSource PlaySE(AudioClip se, bool loop = false)
	{
		if(se == null)
			return null;

		var source = GetSESource();

		source.clip = se;
		if(loop)
			StartCoroutine(IE_PlaySELoop(source));
		else
			StartCoroutine(IE_PlaySE(source));

		return source;
	}

	public void StopSELoop(AudioSource source, bool cutShort = false)
	{
		if(cutShort)
			source.Stop();

		source.clip = null;
	}

	IEnumerator IE_PlaySE(AudioSource source)
	{	
		source.Play();
		yield return new WaitForSec(source.clip.length);
		source.Stop();

		source.clip = null;

		source.transform.parent = freeSources;
	}

	IEnumerator IE_PlaySELoop(AudioSource source)
	{
		// Replays every clip length until StopSELoop nulls the clip; only then does the source go
		// back to free.
		while(source.clip != null)
		{
			source.Play();
			yield return new WaitForSec(source.clip.length);

			if(source.clip != null)
				source.Stop();
		}

		source.transform.parent = freeSources;
	}

	public static void PlayDecide()
	{
		Instance.PlaySE(Instance.SE_decide);
	}
}
