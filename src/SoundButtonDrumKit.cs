using UnityEngine;

/// <summary>
/// Drum pad. Its sound is soundIndex in the sounds that GameDrumKit gives for its type.
/// </summary>
public class SoundButtonDrumKit : MonoBehaviour
{
	public ButtonType type;
	public int soundIndex;
	public bool playLoopFlag;
	AudioSource aSource;

	void Awake()
	{
		aSource = gameObject.AddComponent<AudioSource>();
	}

	void OnPress(bool isPressed)
	{
		if (!isPressed)
			return;

		AudioClip clip = GameDrumKit.Instance.GetSoundsByType(type)[soundIndex];
		if (type == ButtonType.OneShot)
			aSource.PlayOneShot(clip);
		else if (playLoopFlag)
			StopLoopSound();
		else
		{
			aSource.clip = clip;
			aSource.loop = true;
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
