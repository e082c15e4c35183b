using UnityEngine;

/// <summary>
/// Kept across scenes. One looping BGM that fades in and out over the given milliseconds, and
/// sound effects. While m_bBGMEnabled is false no BGM starts.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
	public bool m_bBGMEnabled = true;

	private AudioSource m_bgm;
	private AudioSource m_se;
	private float m_fFadeFrom;
	private float m_fFadeTo;
	private float m_timeFade;
	private float m_timeFadeEnd;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		m_bgm = gameObject.AddComponent<AudioSource>();
		m_bgm.loop = true;
		m_se = gameObject.AddComponent<AudioSource>();
		// nSound 1 is music off.
		m_bBGMEnabled = GameState.nSound != 1;
	}

	void Update()
	{
		if (m_timeFadeEnd <= m_timeFade) return;
		float f = Mathf.Min(1f, (Time.time - m_timeFade) / (m_timeFadeEnd - m_timeFade));
		m_bgm.volume = m_fFadeFrom + (m_fFadeTo - m_fFadeFrom) * f;
		if (f >= 1f) {
			m_timeFadeEnd = m_timeFade;
			if (m_fFadeTo == 0f) m_bgm.Stop();
		}
	}

	void Fade(float fTo, int fadeMs)
	{
		m_fFadeFrom = m_bgm.volume;
		m_fFadeTo = fTo;
		m_timeFade = Time.time;
		m_timeFadeEnd = Time.time + fadeMs / 1000f;
		if (fadeMs <= 0) {
			m_bgm.volume = fTo;
			m_timeFadeEnd = m_timeFade;
			if (fTo == 0f) m_bgm.Stop();
		}
	}

	/// <summary>
	/// Plays the BGM of that name, fading in to the volume; the same BGM goes on playing.
	/// </summary>
	public void PlayBGM(string name, int fadeMs, float volume)
	{
		if (!m_bBGMEnabled) return;
		if (!m_bgm.isPlaying || m_bgm.clip.name != name) {
			m_bgm.Stop();
			m_bgm.clip = Resources.Load<AudioClip>(name);
			m_bgm.volume = 0f;
			m_bgm.Play();
		}
		Fade(volume, fadeMs);
	}

	/// <summary>
	/// Fades the BGM out and stops it.
	/// </summary>
	public void StopBGM(int fadeMs)
	{
		if (!m_bgm.isPlaying) return;
		Fade(0f, fadeMs);
	}

	public void PlaySE(string name, float volume = 1f)
	{
		m_se.PlayOneShot(Resources.Load<AudioClip>(name), volume);
	}
}
