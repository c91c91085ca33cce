/*
 * Shared audio player. The first instance creates a persistent object with a looping BGM source
 * and an SE source, both kept in static fields, so later instances share the same sources and
 * volumes. BGM restarts only when the clip changes, and a sound effect is skipped if the same clip
 * played less than 0.05 seconds earlier.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	const string	VOLUME_BGM_KEY = "VOLUME_BGM";
	const float		DEFAULT_VOLUME_BGM = 0.5f;

	const string	VOLUME_SE_KEY = "VOLUME_SE";
	const float		DEFAULT_VOLUME_SE = 0.5f;
	
	const float		MULTIPLAY_GUARD_TIME = 0.05f;
	
	public AudioClip	defaultBGM;

	public AudioClip	decideSe;
	public AudioClip	cancelSe;
	public AudioClip	noticeSe;

	/// <summary>
	/// Static, so a single persistent sound object survives scene loads and setup runs once.
	/// </summary>
	static GameObject instance = null;
	static AudioSource BGMSource;
	static AudioSource SESource;

	/// <summary>
	/// Per-instance map from each clip to the real time it last started, read by PlaySE.
	/// </summary>
	Dictionary<AudioClip, float> playing = new Dictionary<AudioClip, float>();

	public float volumeBGM {
		get {
			return BGMSource.volume;
		}
		set {
			BGMSource.volume = Mathf.Clamp01(value);
		}
	}
	
	public float volumeSE {
		get {
			return SESource.volume;
		}
		set {
			SESource.volume = Mathf.Clamp01(value);
		}
	}
	
	public bool isPlayingBGM {
		get {
			return BGMSource.isPlaying;
		}
	}

	public bool isPlayingSE {
		get {
			return SESource.isPlaying;
		}
	}

	void Awake()
	{
		if (instance == null) {
			instance = new GameObject("SoundInstance");
			DontDestroyOnLoad(instance);

			BGMSource = instance.AddComponent<AudioSource>();
			BGMSource.playOnAwake = false;
			BGMSource.loop = true;

			SESource = instance.AddComponent<AudioSource>();
			SESource.playOnAwake = false;

			// Volumes reset to their defaults only on first creation; later instances keep the
			// current volumes.
			ResetPrefs();
		}
	}

	void Start ()
	{
		if (defaultBGM != null) {
			PlayBGM(defaultBGM);
		}
	}
	
	public void SavePrefs()
	{
	}
	
	public void LoadPrefs()
	{
	}
	
	public void ResetPrefs()
	{
		BGMSource.volume = DEFAULT_VOLUME_BGM;
		SESource.volume = DEFAULT_VOLUME_SE;
	}
	
	public void PlayBGM(AudioClip clip)
	{
		PlayBGM(clip, true);
	}
	
	public void PlayBGM(AudioClip clip, bool loop)
	{
		if (clip == null) {
			BGMSource.Stop();
			BGMSource.clip = null;
			return;
		}

		// Asking for the clip already assigned leaves it as it is, even when the loop flag
		// differs.
		if (BGMSource.clip == clip) {
			return;
		}
		
		BGMSource.clip = clip;
		BGMSource.loop = loop;
		BGMSource.Play();
	}
	
	public void PlaySE(AudioClip clip)
	{
		/*
		 * 今回は重複を避けるため重複発音の抑止を行う
		 */
		float lastPlaying;
		if (!playing.TryGetValue(clip, out lastPlaying)
		    || Time.realtimeSinceStartup < 0.0f // リセットされた
		    || Time.realtimeSinceStartup - lastPlaying >= MULTIPLAY_GUARD_TIME) {
			// A clip last played at 10.00 s is skipped at 10.03 s and plays again at 10.05 s.
			playing[clip] = Time.realtimeSinceStartup;
			SESource.PlayOneShot(clip);
		}
	}
	
	public void DecideSE()
	{
		PlaySE(decideSe);
	}
	
	public void CancelSE()
	{
		PlaySE(cancelSe);
	}

	public void NoticeSE()
	{
		PlaySE(noticeSe);
	}
}
