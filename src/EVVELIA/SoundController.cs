/*
 * Plays music and sound effects through AudioSources added to its own GameObject: two for music
 * and twenty for effects. Each music index pairs an intro clip with a looping clip. PlayBGM
 * cancels any pending load and starts BGMLoad, which fades out current music, schedules intro and
 * loop back to back on the DSP clock, and records the index in lastBgm. Effects are looked up by
 * id in SE_NAME_, loaded on demand through the download manager's clip loader and cached in
 * _listSeData. PlaySE takes a source round-robin from GetSeIndex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVVELIA;

namespace EVVELIA
{
public class SoundController : MonoBehaviour 
{
	/// <summary>
	/// Jingles follow the effects in SE_NAME_: PlayJINGLE(1) plays id 49, JGL01, while
	/// PlayJINGLE(0) lands on id 48, SE48v2.
	/// </summary>
	public const int JINGLE_TOP = 48;		// SEXXX

	/// <summary>
	/// SE ids of the battle.
	/// </summary>
	public class SE
	{
		public const int BEAT_MONSTER = 33;
	}
	
	const int _MAX_SE_NUM = 20;

	const int _MAX_BGM_NUM = 2;

	/// <summary>
	/// Index 0 plays the intro once and index 1 the loop; SetBgmVolume sets both alike, so index 0
	/// is read as the current music volume.
	/// </summary>
	AudioSource[] _audioSouceBgm = new AudioSource[_MAX_BGM_NUM];
	AudioSource[] _audioSouceSe = new AudioSource[_MAX_SE_NUM];

	const int _ID_SE_OK = 1;
	const int _ID_SE_BACK = 3;

	const string _SE_LABEL = "VHS_SE";
	
	/// <summary>
	/// Index of the effect source used last; GetSeIndex starts its search just after it.
	/// </summary>
	int _seCount;

	float _nextsetime;
	
	/// <summary>
	/// With _nextsetime, blocks replaying the same effect id within 0.03 seconds of its last start.
	/// </summary>
	int _lastseid;

	/// <summary>
	/// One cached effect clip keyed by its SE_NAME_ index; ClearSE drops entries whose protect is
	/// false.
	/// </summary>
	class SndData
	{
		public string	_fileName;
		public int		_ID;
		public AudioClip	_audioClip;
		public bool		_protect;

        public SndData(int id, string filename, AudioClip audioclip, bool protect)
		{
			_ID = id;
			_fileName = filename;
			_audioClip = audioclip;
			_protect = protect;
		}

		~SndData()
		{
			_audioClip = null;
		}

		public string fileName
		{
			get{return _fileName;}
			set{_fileName = value;}
		}
			
		public int ID
		{
			get{return _ID;}
			set{_ID = value;}
		}
			
		public AudioClip audioClip
		{
			get{return _audioClip;}
			set{_audioClip = value;}
		}

		public bool protect
		{
			get{return _protect;}
			set{_protect = value;}
		}
	}
	
	/// <summary>
	/// Index of the music last started successfully, or -1 when none; PlayBGM ignores a request
	/// equal to it.
	/// </summary>
	int _lastBgm = -1;
	int _requestBgm = -1;

	/// <summary>
	/// Stored before any early return in PlayBGM, so PlayBGMForOption can replay the last request.
	/// </summary>
	int _optionbgm;

	List<SndData> _listSeData = new List<SndData>();

	/// <summary>
	/// Music index n uses entries 2n and 2n+1, e.g. index 2 gives BGM02v4_in and BGM02v4_lp.
	/// </summary>
	static string[] BGM_NAME_ = new string[]
	{
		"BGM00_in",   "BGM00_lp",
		"BGM01_T_in", "BGM01_T_lp",
		"BGM02v4_in", "BGM02v4_lp",
		"BGM03v2_in", "BGM03v2_lp",
		"BGM04v3_in", "BGM04v3_lp",
		"BGM05v3_in", "BGM05v3_lp",
		"BGM06v3_in", "BGM06v3_lp",
		"BGM07v3_in", "BGM07v3_lp",
		"BGM08v2_in", "BGM08v2_lp",
		"BGM09_in",   "BGM09_lp",
		"BGM10_in",   "BGM10_lp",
		"BGM11_in",   "BGM11_lp",
		"BGM12v2_in", "BGM12v2_lp",
		"BGM13_in",   "BGM13_lp"
	};

	/// <summary>
	/// Indexed directly by effect id, so id 1 is SE01v4.
	/// </summary>
	public static string[] SE_NAME_ = new string[]
	{
		"",
		"SE01v4","SE02v2","SE03v2","SE04v2","SE05v3",
		"SE06v2","SE07v2","SE08v2","SE09v3","SE10v2",
		"SE11v2","SE12v3","SE13","SE14v2","SE15v2",
		"SE16v2","SE17","SE18","SE19","SE20",
		"SE21","SE22","SE23","SE24","SE25",
		"SE26v2","SE27v2","SE28","SE29v2","SE30v2",
		"SE31v2","SE32v2","SE33","SE34","SE35",
		"SE36v2","SE37","SE38","SE39","SE40v2",
		"SE41v2","SE42","SE43v3","SE44v2","SE45v3",
		"SE46","SE47","SE48v2",
		"JGL01","JGL02","JGL03"
	};
	
	public int lastBgm{ get{return _lastBgm;} set{_lastBgm = value;}}
	public int requestBgm{ get{return _requestBgm;} set{_requestBgm = value;}}

	void Awake()
	{	
		for(int i = 0; i < _MAX_BGM_NUM; i++)
			_audioSouceBgm[i] = gameObject.AddComponent<AudioSource>();

		for(int i = 0; i < _MAX_SE_NUM; i++)
			_audioSouceSe[i] = gameObject.AddComponent<AudioSource>();
		
		SetBgmVolume(_MAX_BGM_VOLUME);
		SetSeVolume(_MAX_SE_VOLUME);
	}

	public void Initialize()
	{
	}

	public void LoadSE(int[] loadlist)
	{
		if(loadlist == null)
			return;

		foreach(int id in loadlist)
		{
			// Ids already cached are skipped, so duplicates load only once.
			if(_listSeData.FindIndex(datase => datase.ID == id) == -1)
			{
				string filename = SE_NAME_[id];
				AudioClip clip = VGDownloader.DownloadManager.GetAudioClipLoader()(filename, "BGM");
				bool protect = false;
				// A null clip is only logged and leaves the id uncached, so PlaySE tries loading
				// it again next time.
				if(clip != null)
					_listSeData.Add(new SndData(id, filename, clip, protect));
				else
					Debug.Log("SE[ " + id + " ] = NULL ");
			}
		}
	}

	public void ClearSE()
	{
		// LoadSE adds every entry with protect false, so this removes all of them.
		_listSeData.RemoveAll(datase => datase.protect == false);
	}
	
	public void PlayBGMForOption()
	{
		PlayBGM(_optionbgm);
	}

	public void PlayBGM(int bgm)
	{
		_optionbgm = bgm;
		if(bgm == _lastBgm)
			return;
		
		if (bgm == -1)
			return;

		Debug.Log("PlayBGM() bgm = " + bgm);

		// Kept even when music is disabled in LocalStore, where the method returns right after.
		_requestBgm = bgm;
		
		if(LocalStore.useBGM == false)
			return;

		// A newer request cancels a load still in progress.
		if(playbgmcoroutine != null)
		{
			StopCoroutine(playbgmcoroutine);
			playbgmcoroutine = null;
		}
	
		playbgmcoroutine = BGMLoad(bgm);
		StartCoroutine(playbgmcoroutine);
	}

	IEnumerator playbgmcoroutine;

	IEnumerator BGMLoad(int bgm)
	{
		// Current music fades by 0.02 per frame to zero first; from 0.5 that takes about 25
		// frames.
		if(_audioSouceBgm != null && _lastBgm != -1)
		{
			float bgmvolume = _audioSouceBgm[0].volume;
			while(true)
			{
				bgmvolume -= 0.02f;
				if(bgmvolume < 0.0f)
					bgmvolume = 0.0f;
				SetBgmVolume(bgmvolume);
				yield return null;
				
				if(bgmvolume == 0.0f)
				{
					StopBGM();
					break;
				}
			}
		}		
				
		AudioClip[] bgm_clip = new AudioClip[2];
		bgm_clip[0] = VGDownloader.DownloadManager.GetAudioClipLoader()(BGM_NAME_[bgm*2], "BGM");
		bgm_clip[1] = VGDownloader.DownloadManager.GetAudioClipLoader()(BGM_NAME_[bgm*2+1], "BGM");

		if(bgm_clip[0] != null && bgm_clip[1] != null)
		{
			_audioSouceBgm[0].playOnAwake = false;
			_audioSouceBgm[0].clip = bgm_clip[0];
			_audioSouceBgm[0].loop = false;
			_audioSouceBgm[1].playOnAwake = false;
			_audioSouceBgm[1].clip = bgm_clip[1];
			_audioSouceBgm[1].loop = true;
		
			// 予約再生開始時刻を定義
			double scheduledtime0 = AudioSettings.dspTime + 0.1f;	// 開始までのマージンを0.1f(0.1秒)取る
			// The loop starts exactly when the intro ends, e.g. an intro of 12.0 s starting at DSP
			// time 100.1 hands over at 112.1.
			double scheduledtime1 = scheduledtime0 + bgm_clip[0].length;

			_audioSouceBgm[1].timeSamples = 1152;
			_audioSouceBgm[0].PlayScheduled(scheduledtime0);	//バックグランド音楽のAudioSourceを予約再生
			_audioSouceBgm[1].PlayScheduled(scheduledtime1);		//ループ部分のAudioSourceを予約再生

			bgm_clip[0] = null;
			bgm_clip[1] = null;
			bgm_clip = null;

			// Only a successful load updates lastBgm; if either clip is missing it becomes -1, so
			// the same index can be requested again.
			_lastBgm = _requestBgm;
			_requestBgm = -1;
		}
		else
		{
			_lastBgm = -1;
		}
	
		// Volume returns to the maximum on both outcomes, undoing the fade-out.
		SetBgmVolume(_MAX_BGM_VOLUME);
	}

	public void StopBGM(int frames = 0)
	{
		if(playbgmcoroutine != null)
		{
			StopCoroutine(playbgmcoroutine);
			playbgmcoroutine = null;
		}
	
		// With 0 frames the music stops at once at volume 0; otherwise a coroutine fades over that
		// many frames.
		if(frames == 0)
		{
			SetBgmVolume(0.0f);

			for(int i = 0; i < _MAX_BGM_NUM; i ++)
				_audioSouceBgm[i].Stop();
	
	    		_lastBgm = -1;
		}
		else
		{
			StartCoroutine(VolumeDownStopBGM(frames));
		}
	}
	
	IEnumerator VolumeDownStopBGM(int frames)
	{
		int maxframes = frames;
		
		float currentvolume = _audioSouceBgm[0].volume;

	    	while(frames > 0)
	    	{
	    		// Linear fade from the starting volume: 4 frames at 0.5 give 0.5, 0.375, 0.25 and
	    		// 0.125, then the sources stop.
	    		float bgmvolume = ((float)currentvolume) * frames / maxframes;
			SetBgmVolume(bgmvolume);
			frames--;
			yield return null;
	    	}

		for(int i = 0; i < _MAX_BGM_NUM; i ++)
			_audioSouceBgm[i].Stop();
	
		_lastBgm = -1;
	}

	const float _MAX_BGM_VOLUME = 0.5f;
	const float _MIN_BGM_VOLUME = 0.1f;
	const float _MAX_SE_VOLUME = 0.4f;
	const float _MIN_SE_VOLUME = 0.1f;
	/// <summary>
	/// Per-frame step of ChangeVolume; going from 0.5 to 0.1 takes about 40 frames.
	/// </summary>
	const float _CHANGE_VOLUME = 0.01f;
	
	public void ChangeBgmVolumeToMax()
	{
		if(_audioSouceBgm[0].volume >= _MAX_BGM_VOLUME)
			return;

		StartCoroutine(ChangeVolume(_MAX_BGM_VOLUME));
	}
	
	public void ChangeBgmVolumeToMin()
	{
		if(_audioSouceBgm[0].volume <= _MIN_BGM_VOLUME)
			return;

		StartCoroutine(ChangeVolume(_MIN_BGM_VOLUME));
	}

	public void ChangeBgmVolumeToMute()
	{
		if(_audioSouceBgm[0].volume <= 0.0f)
			return;
			
		StartCoroutine(ChangeVolume(0.0f));
	}
	
	IEnumerator ChangeVolume(float tovolume)
	{
		float fromvolume = _audioSouceBgm[0].volume;
		
		float currentvolume = fromvolume;
		
		// The direction is chosen once, and the final step is clamped so the target is never
		// overshot.
		float changevolume = (fromvolume < tovolume) ? _CHANGE_VOLUME : -_CHANGE_VOLUME;
		
		while(true)
		{
			currentvolume += changevolume;
			if(changevolume > 0 && currentvolume >= tovolume)
			{
				SetBgmVolume(tovolume);
				break;
			}
			else if(changevolume < 0 && currentvolume <= tovolume)
			{
				SetBgmVolume(tovolume);
				break;
			}
			else
				SetBgmVolume(currentvolume);
				
			yield return null;
		}
	}

	public void PlayJINGLE(int jingle)
	{
		PlaySE(JINGLE_TOP + jingle, false, 1.0f);
	}

	public void SetBgmVolume(float volume)
	{
		for(int i = 0; i < _MAX_BGM_NUM; i ++)
		{		
			if(_audioSouceBgm[i] == null)
				_audioSouceBgm[i] = gameObject.AddComponent<AudioSource>();
	
			_audioSouceBgm[i].volume = volume;
		}
	}

	public void SetSeVolume(float volume)
	{
		for(int i = 0; i < _MAX_SE_NUM; i++)
		{		
			if(_audioSouceSe[i] == null)
			{
				Debug.Log("SoundController.SetSeVolume( _audioSouceSe[ " + i + " ] = NULL )");
				_audioSouceSe[i] = gameObject.AddComponent<AudioSource>();
			}
			_audioSouceSe[i].volume = volume;
		}
	}

	public void SetBgmMute(bool mute)
	{
		for(int i = 0; i < _MAX_BGM_NUM; i ++)
		{		
			if(_audioSouceBgm[i] == null)
			{
				Debug.LogError("SoundController.SetBgmVolume( _audioSouceBgm[ " + i + " ] = NULL )");
				_audioSouceBgm[i] = gameObject.AddComponent<AudioSource>();
			}
			
			_audioSouceBgm[i].mute = mute;
		}
	}

	public AudioSource PlaySE(int se, bool loop = false, float pitch = 1.0f)
	{
		if(LocalStore.useSE == false)
			return null;

		int seIndex = GetSeIndex();
		
		if(seIndex == -1)		//利用可能なAudioSorceが一つもなかった時、終了
			return null;

		// The same id is ignored until 0.03 s after its last start; a different id plays at once.
		if(se == _lastseid && Time.time < _nextsetime)
			return null;
		
		SndData data = _listSeData.Find(datase => datase.ID == se);
		
		if(data == null)
		{
			Debug.Log("SoundController.PlaySE( Loading:" + se + " )");

			// Unknown ids are loaded here; if that fails, null is returned and nothing plays.
			LoadSE(new int[]{se});
			
			data = _listSeData.Find(datase => datase.ID == se);
		}

		if(data == null)
			return null;

		_seCount = seIndex;

		_audioSouceSe[seIndex].clip = data.audioClip;		//あらかじめ登録してあるAUDIOCLIPを代入
		_audioSouceSe[seIndex].Play();
		_audioSouceSe[seIndex].loop = loop;
		_audioSouceSe[seIndex].pitch = pitch;

		_nextsetime = Time.time + 0.03f;
		_lastseid = se;
		// Returned so a caller can stop or adjust a looping effect.
		return _audioSouceSe[seIndex];	
	}
	
	int GetSeIndex()
	{
		// Checks all 20 sources once, wrapping from just after the last used one; with _seCount 19
		// the order is 0 through 19.
		int start = _seCount + 1;
		int end = start + _MAX_SE_NUM;
		
		int i = 0;
		for(int n = start; n < end; n++)
		{
			i = n % _MAX_SE_NUM;
				if(_audioSouceSe[i].isPlaying == false)
					return i;
		}

		// When every source is playing, the first non-looping one is taken and its effect is cut
		// off; -1 only when all 20 loop.
		for(int n = start; n < end; n++)
		{
			i = n % _MAX_SE_NUM;
				if(_audioSouceSe[i].loop == false)
					return i;
		}

		return -1;
	}
}
}
