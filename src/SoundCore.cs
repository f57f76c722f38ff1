using UnityEngine;

public class SoundCore : MonoBehaviour
{
	public const int NUM_AUDIO_SOURCES = 4;

	private AudioSource[] audioSources = new AudioSource[NUM_AUDIO_SOURCES];

	private int nextAudioSource;

	private void Awake()
	{
		for (int i = 0; i < NUM_AUDIO_SOURCES; i++) {
			audioSources[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	/// <summary>
	/// Hands out the pool's sources in turn, so a new sound does not cut off the last ones.
	/// </summary>
	public AudioSource GetNextAudioSource()
	{
		AudioSource audioSource = audioSources[nextAudioSource];
		nextAudioSource = (nextAudioSource + 1) % NUM_AUDIO_SOURCES;
		return audioSource;
	}

	public void PlaySound(AudioSource audioSource)
	{
		audioSource.Play();
	}
}
