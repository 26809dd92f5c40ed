using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the registered music and effect sources at the music and effect volumes, and pauses the
/// playing ones while the game is paused.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	private List<AudioSource> m_music = new List<AudioSource>();
	private List<AudioSource> m_effects = new List<AudioSource>();
	private List<AudioSource> m_paused = new List<AudioSource>();

	private float m_musicVolume = 1.0f;
	private float m_effectVolume = 1.0f;

	/// <summary>
	/// Made once the frontend is loaded: takes its main theme and effect sources, at the volumes
	/// the profile's settings hold.
	/// </summary>
	protected override void Init()
	{
		ProfileSettings settings = SingletonGameObject<Profile>.Instance().Settings();
		m_musicVolume = settings.GetMusicVolume();
		m_effectVolume = settings.GetSoundVolume();
		RegisterSound(SingletonGameObject<FrontendManager>.Instance().GetFrontendMainThemeSource(), true);
		RegisterSound(SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource(), false);
	}

	public void RegisterSound(AudioSource source, bool isMusic)
	{
		if (isMusic)
		{
			m_music.Add(source);
			source.volume = m_musicVolume;
		}
		else
		{
			m_effects.Add(source);
			source.volume = m_effectVolume;
		}
	}

	public void DeregisterSound(AudioSource source, bool isMusic)
	{
		if (isMusic)
		{
			m_music.Remove(source);
		}
		else
		{
			m_effects.Remove(source);
		}
		m_paused.Remove(source);
	}

	/// <summary>
	/// Pausing stops only the sources that play; resuming plays again only those it paused.
	/// </summary>
	public void OnPause(bool pause)
	{
		if (pause)
		{
			PauseAll(m_music);
			PauseAll(m_effects);
		}
		else
		{
			foreach (AudioSource source in m_paused)
			{
				source.Play();
			}
			m_paused.Clear();
		}
	}

	private void PauseAll(List<AudioSource> sources)
	{
		foreach (AudioSource source in sources)
		{
			if (source.isPlaying)
			{
				source.Pause();
				m_paused.Add(source);
			}
		}
	}

	public float GetMusicVolume()
	{
		return m_musicVolume;
	}

	public float GetEffectVolume()
	{
		return m_effectVolume;
	}

	public void SetMusicVolume(float volume)
	{
		m_musicVolume = volume;
		foreach (AudioSource source in m_music)
		{
			source.volume = volume;
		}
	}

	public void SetEffectVolume(float volume)
	{
		m_effectVolume = volume;
		foreach (AudioSource source in m_effects)
		{
			source.volume = volume;
		}
	}
}
