using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using ni.events;
using ni.resources;
using ni.game.based;
using ni.tween;
using ni.tween.ease;
using ni.utils.str;

namespace ni.audio
{
	/// <summary>
	/// Sounds and musics are grouped accordingly to AudioMixerGroups in <see cref="AudioManagerSettings"/>.
	/// <para>All sound's <see cref="AudioSource"/> have <see cref="AudioSource.playOnAwake"/> = false</para>
	/// <para>Loads clips through <see cref="Core.resourceManager"/></para>
	/// <para>Uses <see cref="AudioManagerSettings"/> as settings holder</para>
	/// </summary>
	public class AudioManager
	{
		/// <summary>
		/// Never assigned before the null check below, so the constructor always creates default
		/// settings.
		/// </summary>
		private AudioManagerSettings _settings;
		
		private List<AudioSource> _soundSources = new List<AudioSource>() ;
		private List<AudioSource> _backSoundSources = new List<AudioSource>() ;
		private AudioSource _musicSource = null;
		private string _currentMusicName = null;
		private string _currentMusicPath = null;
		public AudioSource soundPlayer;

		/// <summary> Constructor. Call only once </summary>
		public AudioManager()
		{
			// Subscribes for the process lifetime; a second instance would log every message
			// twice.
			Application.logMessageReceived += HandleException;

			Debug.Log("AudioManager started");

			if(_settings == null)
			{
				Debug.LogWarning("AudioManagerSettings not found. Using default settings");
				_settings = ScriptableObject.CreateInstance<AudioManagerSettings>();
			}
			
			_settings.loadSettings();

			log.i("blue", "core", "AudioManager is up");
		}

		/// <summary>
		/// Handle exceptions written in console log 
		/// </summary>
		public void HandleException(string condition, string stackTrace, LogType type)
		{
			Debug.Log("condition = " + condition);
			Debug.Log("stackTrace = " + stackTrace);
			Debug.Log("type = " + type.ToString());
		}

		public string getCurrentMusicName()
		{
			return _currentMusicName;
		}

		public string getCurrentMusicPath()
		{
			return _currentMusicPath;
		}

		/// <summary>
		/// Getsg the current music time percentage
		/// </summary>
		public float getCurrentMusicPercentage()
		{
			if(_musicSource != null)
				return _musicSource.time / _musicSource.clip.length;
			else
				return 0f;
		}

		/// <summary>
		/// Getsg the current music time
		/// </summary>
		public float getCurrentMusicTime()
		{
			if(_musicSource != null)
				return _musicSource.time;
			else
				return 0f;
		}
		
		/// <summary>
		/// Sets the current music time to a percentage
		/// </summary>
		public void rewindMusic(float percentage)
		{
			if(_musicSource != null)
				_musicSource.time = _musicSource.clip.length * percentage;
		}

		/// <summary>
		/// Gets the clip length
		/// </summary>
		/// <param name="pathAndName">Sound file name or path</param>
		public float getClipLength(string pathAndName)
		{
			Resource<AudioClip> resource = Core.resourceManager.getResource<AudioClip>(pathAndName);
			return resource.resObject.length;
		}

		/// <summary>
		/// Plays the sound
		/// </summary>
		/// <param name="name">Sound file name without extension or path</param>
		/// <param name="sameCountLimit">How many same sounds are allowed to load. If same sounds count more NOT play sound</param>
		public void playSound(string name, bool loop = false, int sameCountLimit = 8)
		{
			//remove finished sounds from list
			for(int i = 0; i < _soundSources.Count; i++)
			{
				if(_soundSources[i] == null || isPlayingFinished(_soundSources[i]))
				{
					_soundSources.RemoveAt(i);
				}
			}
			if(string.IsNullOrEmpty(name))
			{
				Debug.Log("Sound is null or empty");
				return;
			}
			// Cap counted after pruning; with 17 or more live sounds, new ones are dropped.
			if(_soundSources.Count > 16)
			{
				Debug.Log("Too much sounds");
				return;
			}
			var cnt = 0;
			foreach(var s in _soundSources)
			{
				// Duplicates are matched by GameObject name, so the name set below must stay in
				// this exact form.
				if(s != null && s.name == "Sound: " + name)
				{
					cnt++;
				}
			}
			// Strict comparison allows sameCountLimit + 1 copies, e.g. 9 with the default 8.
			if(cnt > sameCountLimit)
			{
				Debug.Log("Too much duplicates for sound: " + name);
				return;
			}
			
			GameObject soundGameObj = new GameObject("Sound: "+name);
			AudioSource soundSrc = soundGameObj.AddComponent<AudioSource>();
			Resource<AudioClip> res = Core.resourceManager.getResource<AudioClip>(_settings.soundPath + Path.DirectorySeparatorChar + name);
			if(res == null || res.resObject == null)
			{
				log.e("red", "AudioManager", "AudioClip \"" + _settings.soundPath + Path.DirectorySeparatorChar + name + "\" not found");
				// The GameObject created above stays in the scene when the clip is missing.
				return;
			}
			soundSrc.outputAudioMixerGroup = _settings.soundAudioMixerGroup;
			soundSrc.priority = 128;
			soundSrc.loop = loop;
			soundSrc.playOnAwake = false;
			soundSrc.mute = _settings.getSoundMuted();
			soundSrc.volume = _settings.getSoundVolume();
			soundSrc.clip = res.resObject;
			soundSrc.Play();
			// Destroyed after one clip length, unless it loops.
			if(!loop)
			{
				BaseObject.destroy(soundSrc.gameObject, soundSrc.clip.length);
			}
			_soundSources.Add(soundSrc);
		}

		/// <summary>
		/// Plays the music
		/// </summary>
		/// <param name="name">Music file name without extension</param>
		/// <param name="path">Music file path without name</param>
		public void playMusic(string name, bool loop = false, string path = "")
		{
			if(string.IsNullOrEmpty(name))
			{
				Debug.Log("Music empty or null");
				return;
			}
			// Same name restarts nothing, even if a different path was requested.
			if(_currentMusicName == name)
			{
				Debug.Log("Music already playing: " + name);
				return;
			}
			
			// Fades out the old track while the new one starts, so both overlap for 0.5 s.
			stopMusic();
			
			if(SystemConstants.PlayMusic)
			{
				Resource<AudioClip> res = Core.resourceManager.getResource<AudioClip>((StringUtils.isValidString(path) ? path : _settings.musicPath) + Path.DirectorySeparatorChar + name);
				GameObject musicGameObj = new GameObject("Music: "+name);
				AudioSource musicSrc = musicGameObj.AddComponent<AudioSource>();
				UnityEngine.Object.DontDestroyOnLoad(musicSrc.gameObject);
				musicSrc.outputAudioMixerGroup = _settings.musicAudioMixerGroup;
				musicSrc.loop = loop;
				musicSrc.priority = 0;
				musicSrc.playOnAwake = false;
				musicSrc.mute = _settings.getMusicMuted();
				
				musicSrc.ignoreListenerPause = true;
				// Unlike playSound, a missing clip is not checked here.
				musicSrc.clip = res.resObject;
				musicSrc.volume = _settings.getMusicVolume();
				
				musicSrc.Play();
				_musicSource = musicSrc;
				_currentMusicName = name;
				_currentMusicPath = StringUtils.isValidString(path) ? path : _settings.musicPath;
				
				Core.eventRouter.fireEvent(new MusicPlayEvent(_currentMusicName));
			}
		}

		/// <summary>
		/// Plays the background music mixed with music
		/// </summary>
		/// <param name="name">Music file name without extension</param>
		/// <param name="path">Music file path without name</param>
		public void addBackgroundMusic(string name, bool loop = true, string path = "")
		{
			for(int i = 0; i < _backSoundSources.Count; i++)
			{
				if(_backSoundSources[i] == null || isPlayingFinished(_backSoundSources[i]))
				{
					_backSoundSources.RemoveAt(i);
				}
			}

			if(string.IsNullOrEmpty(name))
			{
				Debug.Log("Background Music empty or null");
				return;
			}

			foreach(AudioSource p in _backSoundSources)
			{
				if(p != null && p.name == "Background Music: " + name)
				{
					Debug.Log("Background Music already playing:" + name);
					return;
				}
			}
			if(SystemConstants.PlayMusic)
			{
				Resource<AudioClip> res = Core.resourceManager.getResource<AudioClip>((StringUtils.isValidString(path) ? path : _settings.soundPath) + Path.DirectorySeparatorChar + name);
				GameObject musicGameObj = new GameObject("Background Music: "+name);
				AudioSource soundSrc = musicGameObj.AddComponent<AudioSource>();
				
				if(res == null || res.resObject == null)
				{
					Debug.Log("AudioClip \"" + _settings.soundPath + Path.DirectorySeparatorChar + name + "\" not found");
					return;
				}
				
				UnityEngine.Object.DontDestroyOnLoad(soundSrc.gameObject);
				soundSrc.outputAudioMixerGroup = _settings.musicAudioMixerGroup;
				soundSrc.loop = loop;
				soundSrc.priority = 128;
				soundSrc.playOnAwake = false;
				soundSrc.mute = _settings.getMusicMuted();
				
				soundSrc.ignoreListenerPause = true;
				soundSrc.clip = res.resObject;
				soundSrc.volume = _settings.getMusicVolume();
				
				soundSrc.Play();
				_backSoundSources.Add(soundSrc);
			}
		}

		/// <summary>
		/// Stops playing the background music
		/// </summary>
		public void stopBackgroundMusic()
		{
			foreach(AudioSource _backSoundSrc in _backSoundSources)
			{
				if(_backSoundSrc != null)
				{
					// Fades from the stored music volume, not the source's current volume. Sources
					// are not removed from the list; they are pruned on the next add.
					ITween fadeTween = new Tween(0.5f, getMusicVolume(), 0f, EaseLinear.easeNone, value => {
						if(_backSoundSrc != null)
						{
							_backSoundSrc.volume = (float)value;
						}
					});
					fadeTween.setTweenCompletedDelegate(()=>{
						BaseObject.destroy(_backSoundSrc.gameObject);
						BaseObject.destroy(_backSoundSrc);
						fadeTween = null;
					});
					TweenEngine.addTween(fadeTween);
				}
			}
		}

		/// <summary>
		/// Stops playing the music
		/// </summary>
		public void stopMusic()
		{
			// Cleared before fading, so the same track can be started again immediately.
			_currentMusicName = string.Empty;
			if(_musicSource != null)
			{
				var source = _musicSource;
				ITween fadeTween = new Tween(0.5f, getMusicVolume(), 0f, EaseLinear.easeNone, value => {
					if(source != null)
					{
						source.volume = (float)value;
					}
				});
				fadeTween.setTweenCompletedDelegate(()=>{
					// Destroys only the AudioSource component; the GameObject, kept across scenes,
					// remains.
					BaseObject.destroy(source);
					fadeTween = null;
				});
				TweenEngine.addTween(fadeTween);
			}
		}

		/// <summary>
		/// Gets if music is over or not
		/// </summary>
		public bool isMusicPlayingFinished()
		{
			return _musicSource == null || isPlayingFinished(_musicSource);
		}

		/// <summary>
		/// Gets the sound volume level
		/// </summary>
		public float getSoundVolume()
		{
			return _settings.getSoundVolume();
		}

		/// <summary>
		/// Sets the sound volume. A value between 0 and 1
		/// </summary>
		public void setSoundVolume(float volume)
		{
			volume = Mathf.Clamp(volume, 0f, 1f);
			//clamp to 0..1
			_settings.setSoundVolume(volume);
		}

		/// <summary>
		/// Gets the music volume level
		/// </summary>
		public float getMusicVolume()
		{
			return _settings.getMusicVolume();
		}

		/// <summary>
		/// Sets the music volume. A value between 0 and 1
		/// </summary>
		public void setMusicVolume(float volume)
		{
			volume = Mathf.Clamp(volume, 0f, 1f);
			//clamp to 0..1
			_settings.setMusicVolume(volume);
			
			// Applies to live sources at once; muting is not re-applied here.
			if(_musicSource != null)
				_musicSource.volume = volume;

			foreach(AudioSource _backSoundSrc in _backSoundSources)
			{
				if(_backSoundSrc != null)
				{
					_backSoundSrc.volume = volume;
				}
			}
		}

		/// <summary>
		/// Treats a still-loading clip or a listener-paused source as unfinished so it is not
		/// pruned early. Throws on a null source.
		/// </summary>
		bool isPlayingFinished(AudioSource audioSource)
		{
			if(audioSource.isPlaying)
			{
				return false;
			}
			else if(audioSource.clip.loadState == AudioDataLoadState.Loading)
			{
				return false;
			}
			else if(!audioSource.ignoreListenerPause && AudioListener.pause)
			{
				return false;
			}
			return true;
		}
	}
}
