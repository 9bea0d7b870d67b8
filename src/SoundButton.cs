using UnityEngine;

/// <summary>
/// A key of the instrument. Its line is its index in GameHero.soundButtonsAll, which also picks its
/// sound from GameHero.easyLoopSounds.
/// </summary>
public class SoundButton : MonoBehaviour
{
	public bool playLoopFlag;
	AudioSource aSource;

	void Awake()
	{
		aSource = gameObject.AddComponent<AudioSource>();
		aSource.loop = true;
	}

	void OnPress(bool isPressed)
	{
		if (!isPressed)
		{
			StopLoopSound();
			return;
		}

		GameHero gh = GameHero.Instance;
		// In the rhythm game the oldest note on this key is judged.
		if (gh.mode == Mode.mode_2d_game)
		{
			Point point = GetComponentInChildren<Point>();
			if (point != null)
				point.Check(this);
		}

		// In blow mode isBlow is true only while the microphone is loud enough.
		if (gh.isBlow)
		{
			aSource.clip = gh.easyLoopSounds[System.Array.IndexOf(gh.soundButtonsAll, this)];
			aSource.Play();
			playLoopFlag = true;
		}
	}

	public void StopLoopSound()
	{
		aSource.Stop();
		playLoopFlag = false;
	}
}
