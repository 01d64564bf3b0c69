/*
 * Plays background music and sound effects, including piano notes stepped through a per-level note
 * sequence. Awake maps clips to SoundsType by position, with the general clips first and the piano
 * clips after them. It also loads the saved volumes and caches the note arrays for music IDs 1 to
 * 100. On Messenger_StartGame, ResetMusic picks the sequence and broadcasts its name. Effects
 * reuse an idle AudioSource on this object and add a new one only when all are busy, and volume
 * changes are saved back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundController : MSingleton<SoundController> {
	
	public AudioClip[] audioClipArray;

	private Dictionary<SoundsType, AudioClip> audioDic = 
		new Dictionary<SoundsType, AudioClip>();
	
	private AudioSource audioSourceBg;

	private List<AudioSource> audioSourceEffectList = new List<AudioSource>();
	
	private float volumeBg;
	
	private float volumeEffect;
	
	/** 公开: 运动员的声音 */
	public AudioClip[] audioClipArray_Horse;
	
	/** 公开：球的声音 */
	public AudioClip[] basket;
	
	/** 公开：足球的声音 */
	public AudioClip[] football;
	
	/** 公开：琴键声音 */
	public AudioClip[] pianoAudiolClips;
	
	/// <summary>
	/// Holds the note arrays, indexed from 0, for music IDs 1 to 100.
	/// </summary>
	private List<int[]> musicArrList = new List<int[]> ();
	
	int[] currMusic = new int[] {1,1,5,5,6,6,5,4,4,3,3,2,2,1,5,5,4,4,3,3,2,5,5,4,4,3,3,2,1,1,5,5,6,6,5,4,4,3,3,2,2,1};
	
	void Awake()
	{
		base.Awake();
		
		for (int i = 0; i < audioClipArray.Length; i++)
		{
			// Example: with 10 general clips, piano clip 0 gets key 10. A lookup such as
			// SoundsType.piano_01 reaches a piano clip only if its numeric value matches that
			// position.
			audioDic.Add((SoundsType)i, audioClipArray[i]);
		}
		
		for (int i = 0; i < pianoAudiolClips.Length; i++)
		{
			audioDic.Add((SoundsType)(i + audioClipArray.Length), pianoAudiolClips[i]);
		}
		
		volumeBg = PlayerPrefs.GetFloat("PlayerPrefs_VolumeBg", 1);
		volumeEffect = PlayerPrefs.GetFloat("PlayerPrefs_VolumeEffect", 1);
		
		Messenger.AddListener("Messenger_StartGame", ResetMusic);
		for (int i = 1; i <= 100; i++)
		{
			musicArrList.Add(DataManager.GetMusicNotesByID(i));
		}
	}
	
	private void ResetMusic()
	{	
		currIndex = 0;
		string currMusicName = string.Empty;
		if (GameController.CurrGameType == GameType.Endless) {
			currMusic = musicArrList[0];
			currMusicName = DataManager.GetMusicNameByID(1);
		} else {
			// Story levels wrap over the stage count for the current AB type. With 20 stages,
			// level 23 uses array index 2 and music name ID 3, because the names are 1-based and
			// the arrays are 0-based.
			currMusic = musicArrList[(PlayerPrefsManger.CURRLEVEL - 1) % (ABTest.GetCurrABTypeStr() == "A" ? DataManager.GetStageStoryCount() : DataManager.GetStageStoryNewCount())];
			currMusicName = DataManager.GetMusicNameByID((PlayerPrefsManger.CURRLEVEL - 1) % (ABTest.GetCurrABTypeStr() == "A" ? DataManager.GetStageStoryCount() : DataManager.GetStageStoryNewCount()) + 1);
		}
		Messenger.Broadcast<string>("Messenger_ChangeMusic", currMusicName);
	}
	
	private void InitAudioClipDic()
	{
		List<AudioClip> bgClips = new List<AudioClip>();
		bgClips.Add(Resources.Load("Sounds/Bg/b_night") as AudioClip);

		for (int i = 0; i < bgClips.Count; i++)
		{
			audioDic.Add((SoundsType)i, bgClips[i]);
		}
	}
	
	
	public void PlayBg(SoundsType type)
	{
		if (audioSourceBg == null)
		{
			// The background source is created on first use and reused after that.
			audioSourceBg = gameObject.AddComponent<AudioSource>();
		}
		audioSourceBg.clip = audioDic[type];
		audioSourceBg.loop = true;
		audioSourceBg.volume = volumeBg;
		audioSourceBg.Play();
	}
	public void PlayEffect(SoundsType type, bool isLoop = false, float pitch = 1)
	{
		if (type == SoundsType.Drop_Leaf)
		{
			return;
		}
		
		// Idle sources are reused first, so the number of sources grows only to the peak number of
		// overlapping effects.
		for (int i = 0; i < audioSourceEffectList.Count; i++)
		{
			if (!audioSourceEffectList[i].isPlaying)
			{
				audioSourceEffectList[i].clip = audioDic[type];
				audioSourceEffectList[i].loop = isLoop;
				audioSourceEffectList[i].volume = volumeEffect;
				audioSourceEffectList[i].pitch = pitch;
				audioSourceEffectList[i].Play();
				
				return;
			}
		}
		
		AudioSource audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = audioDic[type];
		audioSource.loop = isLoop;
		audioSource.volume = volumeEffect;
		audioSource.pitch = pitch;
		audioSource.Play();
		audioSourceEffectList.Add(audioSource);
	}
	
	/** 公开(琴键专属): 播放钢琴琴键 */
	public void PlayPianoKey(PianoType pianoType)
	{
		// A player key press cancels any pending AutoPlay invokes.
		if (isAutoPlay)
		{
			CancelInvoke("AutoPlay");
			isAutoPlay = false;
		}
		
		// 太密集的时候 不播放
		if (Mathf.Abs(Time.unscaledTime - lastPlayTime) <= 0.1f) 
		{
			return;
		}
		
		lastPlayTime = Time.unscaledTime;
		// The pianoType argument is replaced by the next note of currMusic, and the index wraps to
		// the start after the last entry.
		pianoType = (PianoType)currMusic[currIndex];
		++currIndex;
		if (currIndex >= currMusic.Length) 
		{
			currIndex = 0;
		}
		
		if (pianoType == PianoType.piano_01)
		{
			PlayEffect(SoundsType.piano_01);
		}
		else if (pianoType == PianoType.piano_02)
		{
			PlayEffect(SoundsType.piano_02);
		}
		else if (pianoType == PianoType.piano_03)
		{
			PlayEffect(SoundsType.piano_03);
		}
		else if (pianoType == PianoType.piano_04)
		{
			PlayEffect(SoundsType.piano_04);
		}
		else if (pianoType == PianoType.piano_05)
		{
			PlayEffect(SoundsType.piano_05);
		}
		else if (pianoType == PianoType.piano_06)
		{
			PlayEffect(SoundsType.piano_06);
		}
		else if (pianoType == PianoType.piano_07)
		{
			PlayEffect(SoundsType.piano_07);
		}
		
		MSingleton<RotateMusicNoteController>.Instance.ShowNote();
		MSingleton<StaveController>.Instance.MoveCylinders();
	}
	
	private bool isAutoPlay = false;
	
	private float timetimetime;
	
	private int currMusicIndex;
	
	private int currIndex = 0;
	
	private float lastPlayTime = -10;
	
	public void AutoPlay()
	{
		// Here the note index advances before the 0.1 s check, so a call that is dropped still
		// moves on in the sequence.
		PianoType pianoType = (PianoType)currMusic[currIndex];
		++currIndex;
		if (currIndex >= currMusic.Length) 
		{
			currIndex = 0;
		}
		
		if (Mathf.Abs(Time.unscaledTime - lastPlayTime) <= 0.1f) 
		{
			return;
		}
		
		lastPlayTime = Time.unscaledTime;
		
		if (pianoType == PianoType.piano_01)
		{
			PlayEffect(SoundsType.piano_01);
		}
		else if (pianoType == PianoType.piano_02)
		{
			PlayEffect(SoundsType.piano_02);
		}
		else if (pianoType == PianoType.piano_03)
		{
			PlayEffect(SoundsType.piano_03);
		}
		else if (pianoType == PianoType.piano_04)
		{
			PlayEffect(SoundsType.piano_04);
		}
		else if (pianoType == PianoType.piano_05)
		{
			PlayEffect(SoundsType.piano_05);
		}
		else if (pianoType == PianoType.piano_06)
		{
			PlayEffect(SoundsType.piano_06);
		}
		else if (pianoType == PianoType.piano_07)
		{
			PlayEffect(SoundsType.piano_07);
		}
	}
	
	public void StopBg()
	{
		if (audioSourceBg && audioSourceBg.isPlaying)
		{
			audioSourceBg.Stop();
		}
	}
	public void StopEffect(SoundsType type)
	{
		for (int i = 0; i < audioSourceEffectList.Count; i++)
		{
			// Stops every playing source whose clip is the one mapped to type.
			if (audioDic[type] == audioSourceEffectList[i].clip && audioSourceEffectList[i].isPlaying)
			{
				audioSourceEffectList[i].Stop();
			}
		}
	}
	
	public void AdjustBg(float volume)
	{
		if (audioSourceBg) 
		{
			audioSourceBg.volume = volume;
		}
		volumeBg = volume;
		PlayerPrefs.SetFloat("PlayerPrefs_VolumeBg", volumeBg);
	}
	
	public void AdjustEffect(float volume)
	{
		for (int i = 0; i < audioSourceEffectList.Count; i++)
		{
			audioSourceEffectList[i].volume = volume;
		}
		volumeEffect = volume;
		PlayerPrefs.SetFloat("PlayerPrefs_VolumeEffect", volumeEffect);
	}
	
	/// <summary>
	/// Decides on background volume alone: above 0 it mutes both channels, otherwise it sets both
	/// to 1, and either way it logs the choice.
	/// </summary>
	public void ClickSoundOnOffBtn ()
	{
		if (volumeBg > 0) 
		{
			AdjustBg (0);
			AdjustEffect (0);
			FlurryManager.RecordFlurry (FlurryManager.Event_UI.Button_Clicks, "Sound_Off");
		} 
		else 
		{
			AdjustBg (1);
			AdjustEffect (1);
			FlurryManager.RecordFlurry (FlurryManager.Event_UI.Button_Clicks, "Sound_On");
		}
	}
	
	public bool IsSoundOn ()
	{
		return volumeBg > 0;
	}
}
