using UnityEngine;

/// <summary>
/// The DJ screen's audio. loopSoundSource plays the track, beatsSoundSource the beats and
/// oneShotSoundsSource the short clips such as the scratches.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	public static AudioPlayer Instance;

	public AudioSource loopSoundSource;
	public AudioSource beatsSoundSource;
	public AudioSource oneShotSoundsSource;

	void Awake()
	{
		Instance = this;
	}

	public void PlayLoopSound(AudioClip clip, float delay)
	{
		PlayLoopSound(clip, delay, "track", true);
	}

	public void PlayLoopSound(AudioClip clip, float delay, string type, bool loop)
	{
		AudioSource source = type == "beat" ? beatsSoundSource : loopSoundSource;
		// A one-shot beat plays over the looping one instead of replacing it.
		if (!loop)
		{
			source.PlayOneShot(clip);
			return;
		}
		source.clip = clip;
		source.loop = true;
		source.PlayDelayed(delay);
	}

	public void StopLoopSound(string type = "track")
	{
		(type == "beat" ? beatsSoundSource : loopSoundSource).Stop();
	}

	public void PlaySound(AudioClip clip)
	{
		oneShotSoundsSource.PlayOneShot(clip);
	}

	public void SetLoopVolume(float value)
	{
		loopSoundSource.volume = value;
	}

	public void SetLoopPitch(float value)
	{
		loopSoundSource.pitch = value;
	}

	public void SetBeatsVolume(float value)
	{
		beatsSoundSource.volume = value;
	}
}
