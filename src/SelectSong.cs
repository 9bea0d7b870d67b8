/*
 * Toggles one track button: Song starts, stops or swaps the looping track through AudioPlayer,
 * keeping GameDJ.currentSong, the song container, the disc sprite, the button sprite, the
 * animation and the optional DanceController in step, so one song at most is current at a time.
 */
using UnityEngine;

public class SelectSong : MonoBehaviour
{
	GameDJ GS;
	AudioPlayer AS;

	UI2DSprite toggleButton;
	public Sprite songOn, songOff;

	public int songIndex;
	public bool havePlaylist = false;
	public LockItem lockitem;
	[Header("Animation")]
	UI2DSpriteAnimation anim;

	void Awake()
	{
		// Fetched in Awake because other buttons set this sprite through GameDJ.currentSong.
		toggleButton = GetComponent<UI2DSprite>();
	}

	void Start()
	{
		GS = GameDJ.Instance;
		AS = AudioPlayer.Instance;
		CheckAvailable();

		anim = GetComponent<UI2DSpriteAnimation>();
	}

	public void StartAnimation()
	{
		if (anim == null) return;
		anim.loop = true;
		anim.ResetToBeginning();
		anim.Play();
	}

	public void StopAnimation()
	{
		if (anim == null) return;
		anim.loop = false;
	}

	public void Song()
	{
		if (GS.currentSong == null)
		{
			GS.currentSong = this;
			GS.currentSong.toggleButton.sprite2D = songOn;
			GS.songContainer.SetActive(true);
			GS.currentDisc.sprite2D = GS.discs[songIndex];
			AS.PlayLoopSound(GS.trackSounds[songIndex], 0f);
            if (DanceController.Instance != null)
                DanceController.Instance.StartDance();
			GS.currentSong.StartAnimation();
		}
		else if (GS.currentSong == this)
		{
			GS.currentSong.toggleButton.sprite2D = GS.currentSong.songOff;
            GS.songContainer.SetActive(false);
			// The disc sprite is set to this song's disc even when stopping.
			GS.currentDisc.sprite2D = GS.discs[songIndex];
			AS.StopLoopSound();
			GS.currentSong.StopAnimation();
			GS.currentSong = null;
            if (DanceController.Instance != null)
                DanceController.Instance.StopDance();
        }
		else
		{
			// Switching songs first fully stops the old one, then runs the same start steps as the
			// empty case.
			GS.currentSong.toggleButton.sprite2D = GS.currentSong.songOff;
            GS.songContainer.SetActive(false);
			GS.currentDisc.sprite2D = GS.discs[songIndex];
			AS.StopLoopSound();
			GS.currentSong.StopAnimation();

			GS.currentSong = this;
			GS.currentSong.toggleButton.sprite2D = songOn;
            GS.songContainer.SetActive(true);
			GS.currentDisc.sprite2D = GS.discs[songIndex];
			AS.PlayLoopSound(GS.trackSounds[songIndex], 0f);
			GS.currentSong.StartAnimation();
            if (DanceController.Instance != null)
            {
                // The dance is stopped and started again so it restarts with the new track.
                DanceController.Instance.StopDance();
                DanceController.Instance.StartDance();
            }
		}
	}

    public void OnClick()
    {
        Song();
    }

	public void CheckAvailable()
	{
		// Only ever activates the button; when lockitem is missing, destroyed or not available,
		// the object keeps whatever active state it had, since Unity's bool test on an Object
		// fails for null or destroyed ones.
		if (havePlaylist && lockitem && lockitem.available) 
		{
			gameObject.SetActive(true);
		}
	}
}
