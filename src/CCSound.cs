/*
 * Static front over the SoundManager for music and one-shot sounds, plus direct AudioSource
 * playback on individual GameObjects. A lazily created instance holds the SoundManager and a list
 * of GameObjects given sounds. Pause, unpause and stop walk that list after dropping destroyed
 * entries. Sound names come from GameAudioData. The enable flag gates background music and
 * GameObject playback but not the SoundManager Play paths, which rely on the layer mute instead.
 */
using System.Collections.Generic;
using TabTale;
using UnityEngine;

public class CCSound{
    private static CCSound _this  ;
	/// <summary>
	/// This is a static flag, so it holds before the instance exists and is read directly by the
	/// GameObject Play overloads.
	/// </summary>
	private static bool m_SoundEnable = true;

	public SoundManager m_SoundManager;
	public List<GameObject> m_SoundList;
    public string bgMusic = string.Empty;

	/// <summary>
	/// Created on first use. The SoundManager is fetched through CCTool.GetInstance only at that
	/// moment.
	/// </summary>
	private static CCSound Instance
    {
		get {
            if (_this == null)
            {
                _this = new CCSound();
				_this.m_SoundManager = CCTool.GetInstance<SoundManager>();
            }
			return _this;
        }
    }
		
    public CCSound()
    {
		m_SoundList = new List<GameObject>();
    }

	public static void PlayBgMusic(GameSceneID ID)
	{
        string musicName = GameAudioData.Instance.GetBgName(ID);
        PlayBgMusic(musicName);
	}

	public static void PlayBgMusic(GameAudioType Type)
	{
        string musicName = GameAudioData.Instance.GetAudioName(Type);
		PlayBgMusic(musicName);
	}

	/// <summary>
	/// bgMusic is stored even while sound is disabled, so the last requested track stays known.
	/// Otherwise the Music layer is stopped and the new track plays looping.
	/// </summary>
	public static void PlayBgMusic(string musicName)
	{
        Instance.bgMusic = musicName;

		if(m_SoundEnable == false)
		{
			return;
		}

        Instance.m_SoundManager.StopSoundLayer(SoundLayer.Music);
		List<string> soundList = new List<string>(){  musicName  };
		Instance.m_SoundManager.PlaySound(soundList,SoundLayer.Music,true);
    }

	public static bool IsLayerMuted(SoundLayer layer)
	{
		return Instance.m_SoundManager.IsLayerMuted( layer);
	}

	public static void StopBgMusic()
	{
        Instance.m_SoundManager.StopSoundLayer(SoundLayer.Music);
	}

	public static void PauseBgMusic()
	{
		Instance.m_SoundManager.PauseSoundLayer(SoundLayer.Music);
	}

	public static void ResumBgMusic()
	{
		Instance.m_SoundManager.UnPauseSoundLayer(SoundLayer.Music);
	}

	public static void PauseSound()
	{
		Instance.m_SoundManager.PauseAllLayers();
		Instance.PauseGameobjectSound();
	}

	public static void UnPauseSound()
	{
		Instance.m_SoundManager.UnPauseAllLayers();
		Instance.UnPauseGameobjectSound();
	}

	public static void PauseGameObjectSound()
	{
		Instance.PauseGameobjectSound();
	}

	public static void UnPauseGameObjectSound()
	{
		Instance.UnPauseGameobjectSound();
	}

	public static void Play(GameAudioType Type)
	{
		string musicName = GameAudioData.Instance.GetAudioName(Type);
		Play(musicName);
	}

	public static void PlayTimedSound(GameAudioType Type, float timeToPlay)
	{
		string musicName = GameAudioData.Instance.GetAudioName(Type);
		List<string> soundList = new List<string>(){  musicName  };
		Instance.m_SoundManager.PlayTimedSound(soundList, SoundLayer.Main, timeToPlay);
	}

	public static void Play(string musicName)
	{
		List<string> soundList = new List<string>(){  musicName  };
		Instance.m_SoundManager.PlaySound(soundList,SoundLayer.Main,false);
	}

	/// <summary>
	/// Enabling unmutes all layers. Disabling mutes them and also stops and unloads every tracked
	/// GameObject clip before the flag changes.
	/// </summary>
	public static void SetSoundEnable(bool enable)
	{
        if (Instance == null || Instance.m_SoundManager == null)
        {
            return;
        }

		if(enable == true)
		{
			Instance.m_SoundManager.UnMuteAllLayers(true);
		}
		else
		{
			Instance.m_SoundManager.MuteAllLayers();
		}

		if(enable == false)
		{
			Instance.StopGameObjectSound();
		}

		m_SoundEnable = enable;
	}

	public static bool GetSoundEnable()
	{
		return m_SoundEnable;
	}

    public static void Play(GameObject pGameObject, GameAudioType pTargetType, bool pIsLoop = false)
    {
        string musicName = GameAudioData.Instance.GetAudioName(pTargetType);
        Play(pGameObject, musicName, pIsLoop);
    }

	/// <summary>
	/// Clips load from Resources under the Sounds/ folder. An empty name, disabled sound or missing
	/// clip returns before anything plays, though an AudioSource may already have been added.
	/// </summary>
	public static void Play(GameObject pGameObject, string pAudioName, bool pIsLoop = false)
	{
		if (pAudioName == string.Empty)
		{
			return;
		}

		if(!CCSound.GetSoundEnable())
		{
			return;
		}

        pAudioName = "Sounds/" + pAudioName;

        AudioSource source = pGameObject.GetComponent<AudioSource>();
        if (source == null)
        {
			source = pGameObject.AddComponent<AudioSource>();
        }      
		
		AudioClip clip = Resources.Load (pAudioName, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			return;
		}

		if (source.clip != null && source.clip.name == pAudioName)
		{
			if (source.loop)
			{
				return;
			}
			if (source.loop)
			{
				source.loop = false;
			}
			else
			{
				source.loop = true;
				if (!source.isPlaying)
				{
					source.Play();
				}
			}
		}
		// The previous clip is unloaded from memory before the new one is assigned.
		if (source.clip != null)
		{
            Resources.UnloadAsset(source.clip);
            source.clip = null;
		}

        source.loop = pIsLoop;
		source.clip = clip;
		source.Play ();
        // The same GameObject can be added more than once. CheckGameObjectSound removes only
        // destroyed entries.
        Instance.m_SoundList.Add(pGameObject);

		Instance.CheckGameObjectSound ();
    }

	/// <summary>
	/// Replays whatever clip the existing AudioSource already holds. Objects without an AudioSource
	/// are ignored.
	/// </summary>
	public static void Play(GameObject pGameObject, bool pIsLoop = false)
	{
		if(!CCSound.GetSoundEnable())
		{
			return;
		}

		AudioSource source = pGameObject.GetComponent<AudioSource> ();
		if (source == null)
		{
			return;
		}

		source.loop = pIsLoop;
		source.Play ();
        Instance.m_SoundList.Add(pGameObject);

		Instance.CheckGameObjectSound ();
	}

    /// <summary>
    /// Unloads and clears the clip and removes one matching entry from the list. Objects without an
    /// AudioSource are left untouched.
    /// </summary>
    public static void Stop(GameObject pGameObject)
    {
        AudioSource source = pGameObject.GetComponent<AudioSource>();
        if (source != null)
        {
            Resources.UnloadAsset(source.clip);
            source.clip = null;
            Instance.m_SoundList.Remove(pGameObject);
        }
    }

	public void StopGameObjectSound()
	{
		CheckGameObjectSound ();

        // The loop walks backwards because Stop removes entries from m_SoundList during the loop.
        for (int i = m_SoundList.Count - 1; i >= 0; i--)
		{
			GameObject obj = m_SoundList[i];
			if (obj != null)
			{
                Stop(obj);
			}
		}
		m_SoundList.Clear ();
	}

	/// <summary>
	/// Rebuilds the list with only GameObjects that still exist. Unity's overloaded null check
	/// treats destroyed objects as null.
	/// </summary>
	public void CheckGameObjectSound()
	{
		List<GameObject> soundList = new List<GameObject> ();
		foreach (GameObject obj in m_SoundList)
		{
			if (obj != null)
			{
				soundList.Add (obj);
			}
		}
		m_SoundList.Clear ();
		m_SoundList = soundList;
	}

	public void PauseGameobjectSound()
	{
		CheckGameObjectSound ();

        // After pruning, every entry is a live object, so GetComponent is safe to call on each
        // one.
        for (int i = 0, max = m_SoundList.Count; i < max; i++)
		{
			GameObject obj = m_SoundList[i];
			AudioSource source = obj.GetComponent<AudioSource> ();
			if(source != null)
			{
				source.Pause ();
			}
		}
	}	

	public void UnPauseGameobjectSound()
	{
		CheckGameObjectSound ();

        for (int i = 0, max = m_SoundList.Count; i < max; i++)
		{
			GameObject obj = m_SoundList[i];
			AudioSource source = obj.GetComponent<AudioSource> ();
			if(source != null)
			{
				source.UnPause ();
			}
		}
	}

}
