/*
 * Acts as the shared hub of the DJ screen: SelectSong, SelectBeats and Scratch reach it through
 * Instance to read the sound arrays and to read and swap currentSong and currentBeat. Every frame
 * Update copies the loop source's playback fraction into the position slider, while
 * UpdateTrackPosition seeks the source when the slider is dragged. UpdateEffects maps slider
 * values onto AudioPlayer settings and the reverb and distortion filters. Start runs CloseHelp,
 * opens and closes the playlist, refreshes song availability, then OpenHelp, so the screen begins
 * with help shown and the current song and beat stopped.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameDJ : MonoBehaviour
{
	public static GameDJ Instance;

	[Header("Main Settings")]
	public GameObject songContainer;
	public GameObject gameContainer;
	public GameObject helpContainer;
	public GameObject playListContainer;
	public int levelIndex;

	[Header("GameBackground")]
	public UI2DSprite Gb;
	public Sprite[] GBsprites;

	[Header("Disc Views")]
	public Sprite[] discs;
	public UI2DSprite currentDisc;

	[Header("Tracks")]
	public SelectSong[] songScripts;
	public SelectSong currentSong;

	[Header("Beats")]
	public SelectBeats[] beatScripts;
	public SelectBeats currentBeat; 

	[Header("Game Sounds")]
	public AudioClip[] trackSounds;
	public AudioClip[] beatSounds;
	public AudioClip[] scratchSounds;

	[Header("Effects For New 2D Mode")]
	public AudioReverbFilter  audio_reverb;
	public AudioDistortionFilter audio_distortion;

	public UISlider slider_volume;
	public UISlider slider_pitch;
	public UISlider slider_reverb;
	public UISlider slider_distortion;
	public UISlider slider_VolumeForBeats;


	[Header("Slider Track")]
	public UISlider trackPositionSlider;
	float trackPositionValue = 0f;



    public void UpdateTrackPosition()
    {
		// Update writes the slider every frame with the same value it stores here, so only a jump
		// of more than 0.02 counts as a user drag; without this check each frame would seek the
		// source to where it already is.
		if (Mathf.Abs(trackPositionValue - trackPositionSlider.value) <= 0.02f) return;
		if (currentSong != null)
		{
			trackPositionValue = trackPositionSlider.value;
			// Seeks by fraction of clip length; for a 120 s clip and slider 0.5 the time becomes
			// 59.99 s.
			AudioPlayer.Instance.loopSoundSource.time = AudioPlayer.Instance.loopSoundSource.clip.length * trackPositionValue - 0.01f;
		}
		else
			trackPositionSlider.value = 0f;
			
	}

	private void Update()
	{
		if(trackPositionSlider != null)
		{
			if (currentSong != null)
			{
				// Uses the same 0.01 offset as the seek; 30 s into a 120 s clip gives 0.24.
				trackPositionValue = AudioPlayer.Instance.loopSoundSource.time / AudioPlayer.Instance.loopSoundSource.clip.length -0.01f;
                trackPositionSlider.value = trackPositionValue;

            }
		}
	}

    public void UpdateEffects()
	{
		float value;
		if (slider_volume != null)
		{
			value = slider_volume.value;
			AudioPlayer.Instance.SetLoopVolume(value);
		}
		if (slider_pitch != null)
		{
			// Maps 0..1 to pitch 0.3..1.7, so slider 0.5 gives 1.0, normal speed.
			value = 0.3f + slider_pitch.value * (1.7f - 0.3f);
			AudioPlayer.Instance.SetLoopPitch(value);
		}
		if (slider_reverb != null)
		{
			// Slider 0 gives room -3000 and slider 1 gives 0.
			value = -3000f + slider_reverb.value * 3000f;
			audio_reverb.room = value;
		}
		if (slider_distortion != null)
		{
			// A full slider gives distortion 0.9, the highest value used here.
			value = slider_distortion.value * 0.9f;
			audio_distortion.distortionLevel = value;
		}

		UpdateBeatsVolume();

		UpdateCircle(slider_volume);
		UpdateCircle(slider_pitch);
		UpdateCircle(slider_reverb);
		UpdateCircle(slider_distortion);
		UpdateCircle(slider_VolumeForBeats);
	}
	void UpdateCircle(UISlider _slider)
	{
		if (_slider == null) return;

		// The dial is looked up under the slider's parent, so each CircleSlider must share a
		// parent with its UISlider; a null result is skipped.
		CircleSlider s = _slider.transform.parent.GetComponentInChildren<CircleSlider>();
		if (s != null) s.UpdateValue(_slider.value);
	}

	private void Awake()
	{
		// Set in Awake so the Start methods of the song, beat and scratch scripts can read it.
		Instance = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void UpdateBeatsVolume()
	{
		if(currentBeat != null)
		{ 
			if (currentBeat.aSource != null)
			{
				if (slider_VolumeForBeats != null)
					currentBeat.aSource.volume = slider_VolumeForBeats.value;
				
			}
			else
				Debug.Log("currentBeat.aSource == null");
		}

		if (slider_VolumeForBeats != null)
			AudioPlayer.Instance.SetBeatsVolume(slider_VolumeForBeats.value);
		
	}


	void Start()
	{
		CloseHelp();
		OpenPlayList();
		ClosePlayList();
		foreach (var item in songScripts)
		{
			item.CheckAvailable();
		}

		OpenHelp();
	}

	public void StopTrack()
	{
		// Both are the current items, so calling their toggles takes the branch that stops them;
		// currentBeat only ever holds a looping beat because SelectBeats clears it right away for
		// one-shot beats.
		if (currentSong) currentSong.Song();
		if (currentBeat) currentBeat.Beat();
	}

	public void Open()
	{
		Time.timeScale = 1f;
		// The saved index picks the background and must lie within GBsprites; a missing key yields
		// 0.
		levelIndex = PlayerPrefs.GetInt("GameDJIndex", 0);
		if(Gb != null)
		{
			Gb.sprite2D = GBsprites[levelIndex];
		}
	}

	public void OpenHelp()
	{
		gameContainer.SetActive(false);
		helpContainer.SetActive(true);
		StopTrack();
	}

	public void CloseHelp()
	{
		foreach (var item in songScripts)
		{
			item.CheckAvailable();
		}

		gameContainer.SetActive(true);
		helpContainer.SetActive(false);
		Open();
	}

	public void OpenPlayList()
	{
		playListContainer.SetActive(true);
	}

	public void ClosePlayList()
	{
		playListContainer.SetActive(false);
	}
}
