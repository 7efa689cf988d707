/*
 * Stores the audio mixer groups, resource folder paths, auto-pause flag and music fade time as
 * asset fields, plus music and sound volume and mute state that persist in PlayerPrefs. Each
 * setter changes one value and then saves all four persisted values. loadSettings reads them back;
 * when no key exists it falls back to 0.5 volume and unmuted.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Holds <see cref="ni.audio.AudioManager"/> settings
/// </summary>
public class AudioManagerSettings : ScriptableObject
{
	public AudioMixerGroup musicAudioMixerGroup;
	public AudioMixerGroup soundAudioMixerGroup;
	
	public string musicPath = "Audio/Music";
	public string soundPath = "Audio/Sounds";
	
	public bool autoPause = true;
	public float musicFadeTime = 2f;
	
	//PlayerPrefs save this data
	[Range(0, 1)]
	private float _volumeMusic = 1;
	[Range(0, 1)]
	private float _volumeSound = 1;
	private bool _mutedMusic = false;
	private bool _mutedSound = false;
	
	public AudioManagerSettings()
	{
	
	}
	
	/// <summary>
	/// All four keys are rewritten on every call, so changing one value also rewrites the other
	/// three. Mute flags are stored as 1 or 0.
	/// </summary>
	public void saveSettings()
	{
		PlayerPrefs.SetFloat("AudioManagerSettings_volumeMusic", _volumeMusic);
		PlayerPrefs.SetFloat("AudioManagerSettings_volumeSound", _volumeSound);
		PlayerPrefs.SetInt("AudioManagerSettings__mutedMusic", _mutedMusic ? 1 : 0);
		PlayerPrefs.SetInt("AudioManagerSettings__mutedSound", _mutedSound ? 1 : 0);
	}
	
	public void loadSettings()
	{
		_volumeMusic = PlayerPrefs.GetFloat("AudioManagerSettings_volumeMusic", .5f);
		_volumeSound = PlayerPrefs.GetFloat("AudioManagerSettings_volumeSound", .5f);
		// Only a stored 1 counts as muted; any other integer reads as false.
		_mutedMusic = PlayerPrefs.GetInt("AudioManagerSettings__mutedMusic", 0) == 1;
		_mutedSound = PlayerPrefs.GetInt("AudioManagerSettings__mutedSound", 0) == 1;
	}
	
	/// <summary>
	/// No clamping happens here, so the value is stored exactly as passed.
	/// </summary>
	public void setMusicVolume(float volume) 
	{
		_volumeMusic = volume;
		saveSettings();
	}
	
	public float getMusicVolume()
	{
		return _volumeMusic;
	}
	
	public void setSoundVolume(float volume) 
	{
		_volumeSound = volume;
		saveSettings();
	}
	
	public float getSoundVolume()
	{
		return _volumeSound;
	}
	
	public void setMusicMuted(bool mute) 
	{
		_mutedMusic = mute;
		saveSettings();
	}
	
	public bool getMusicMuted()
	{
		return _mutedMusic;
	}
	
	public void setSoundMuted(bool mute) 
	{
		_mutedSound = mute;
		saveSettings();
	}
	
	public bool getSoundMuted()
	{
		return _mutedSound;
	}
}
