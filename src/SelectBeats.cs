/*
 * Toggles one beat pad: Beat starts or stops its clip on AudioPlayer's "beat" channel, swaps the
 * button sprite, runs the pad animation and records the playing looping pad in GameDJ.currentBeat.
 * Non-looping pads play once and flash their sprite instead of staying lit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectBeats : MonoBehaviour
{
	GameDJ GS;
	AudioPlayer AS;

	[HideInInspector]
	public UI2DSprite toggleButton;
	public Sprite beatOn, beatOff;
	public int songIndex;
	[Header("Animation")]
	UI2DSpriteAnimation anim;
	public bool isLoop = true;

	public AudioSource aSource;


	void Awake()
	{
		// Fetched in Awake because other pads change this sprite through GameDJ.currentBeat.
		toggleButton = GetComponent<UI2DSprite>();
	}

	void Start()
	{
		GS = GameDJ.Instance;
		AS = AudioPlayer.Instance;

		anim = GetComponent<UI2DSpriteAnimation>();
	}

	public void StartAnimation()
	{
		if (anim == null) return;

		DanceController.Instance.Beat();
		anim.loop = isLoop;
		anim.ResetToBeginning();
		anim.Play();
	}

	public void StopAnimation()
	{
		if (anim == null) return;
		anim.loop = false;
	}

	public void Beat()
	{
		if (GS.currentBeat == null)
		{
			GS.currentBeat= this;
			GS.currentBeat.toggleButton.sprite2D = beatOn;
			AS.PlayLoopSound(GS.beatSounds[songIndex], 0f, "beat", isLoop);
            GS.UpdateBeatsVolume();
            GS.currentBeat.StartAnimation();
			// One-shot pads never stay current, so they neither block other pads nor get stopped
			// by them.
			if (!isLoop) GS.currentBeat = null;
		}
		else if (GS.currentBeat == this)
		{
			GS.currentBeat.toggleButton.sprite2D = GS.currentBeat.beatOff;
			AS.StopLoopSound("beat");
			GS.currentBeat.StopAnimation();
			GS.currentBeat = null;
		}
		else
		{
			// Only a looping pad replaces the current one; a one-shot plays on top of it and
			// leaves currentBeat unchanged.
			if (isLoop)
			{
				GS.currentBeat.toggleButton.sprite2D = GS.currentBeat.beatOff;
				AS.StopLoopSound("beat");
				GS.currentBeat.StopAnimation();

			}
			toggleButton.sprite2D = beatOn;
			StartAnimation();
            AS.PlayLoopSound(GS.beatSounds[songIndex], 0f, "beat", isLoop);
            GS.UpdateBeatsVolume();
            if (isLoop) GS.currentBeat = this;
		}
		if (isLoop == false)
		{
			if (gameObject.activeInHierarchy)
				StartCoroutine(Effect_Cor(0.5f));
		}
	}


	public void OnClick()
	{
		Beat();
	}

	public void StartEffect()
	{
		if (gameObject.activeInHierarchy)
			StartCoroutine(Effect_Cor(0.1f));
	}
	IEnumerator Effect_Cor(float time)
	{
		toggleButton.sprite2D = beatOn;
		// Realtime wait, so the flash ends even when Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(time);
		toggleButton.sprite2D = beatOff;
	}
}
