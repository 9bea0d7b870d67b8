using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DJTests : SceneTest
{
	public DJTests() : base("dj") { }

	/// <summary>
	/// Looked up on every use, so it reads the source of whichever scene is loaded, which matters
	/// after Scenes.Load.
	/// </summary>
	static AudioSource Track => Find<AudioSource>("AudioPlayer");

	[Fact]
	public void SongPadsPlayStopAndSwitchTracks()
	{
		// A song pad starts its track looping, shows the disc, animates the pad and sets a Dance
		// trigger on the shown dancer; clicking the playing pad again stops all of that and leaves
		// only Idle.
		Run("click BtnCloseHelp", "click Song0");
		Assert.True(Track.isPlaying && Track.loop);
		Assert.Equal("Track0", Track.clip.name);
		Assert.True(Active("Disc"));
		Assert.True(Find<UI2DSpriteAnimation>("Song0").isPlaying);
		Assert.Contains(Find<Animator>("Dancer0").triggers, t => t.StartsWith("Dance"));

		Run("click Song1");
		Assert.Equal("Track1", Track.clip.name);
		Assert.Equal("Disc1", Find<UI2DSprite>("Disc").sprite2D.name);

		Run("click Song1", "wait 1");
		Assert.False(Track.isPlaying);
		Assert.False(Active("Disc"));
		Assert.False(Find<UI2DSpriteAnimation>("Song1").isPlaying);
		Assert.Equal(new[] { "Idle" }, Find<Animator>("Dancer0").triggers);
	}

	[Fact]
	public void BeatPadsLoopOrPlayOnceOverTheLoop()
	{
		var beats = Find<AudioSource>("BeatsSource");
		Run("click BtnCloseHelp", "click BeatLoop", "slider BeatsVolume 0.4");
		Assert.True(beats.isPlaying && beats.loop);
		Assert.Equal("BeatLoop", beats.clip.name);
		Assert.Equal(0.4f, beats.volume);

		// A one-shot plays over the loop without replacing it: the loop keeps playing, currentBeat
		// stays BeatLoop, and the pad shows BeatOn for less than half a second.
		Run("click BeatShot");
		Assert.True(beats.isPlaying);
		Assert.Equal("BeatShot", beats.oneShots.Single().name);
		Assert.Equal("BeatOn", Find<UI2DSprite>("BeatShot").sprite2D.name);
		Assert.Equal("BeatLoop", GameDJ.Instance.currentBeat.name);
		Run("wait 0.5");
		Assert.Equal("BeatOff", Find<UI2DSprite>("BeatShot").sprite2D.name);

		Run("click BeatLoop");
		Assert.False(beats.isPlaying);
		Assert.Null(GameDJ.Instance.currentBeat);
	}

	[Fact]
	public void EffectSlidersChangeTheAudioAndTurnTheirDials()
	{
		// The checks fit linear maps: pitch slider 0, 0.5 and 1 give 0.3, 1 and 1.7 (0.3 + 1.4 ×
		// value), reverb 0 and 0.5 give room -3000 and -1500, and volume 0.5 turns the hand to
		// -135 degrees.
		Run("click BtnCloseHelp", "click Song0", "slider Volume 0.5", "slider Pitch 0", "slider Reverb 0.5", "slider Distortion 1");
		Assert.Equal(0.5f, Track.volume);
		Assert.Equal(0.3f, Track.pitch, 3);
		Assert.Equal(-1500f, Find<AudioReverbFilter>("AudioPlayer").room);
		Assert.Equal(0.9f, Find<AudioDistortionFilter>("AudioPlayer").distortionLevel, 3);
		Assert.Equal(0.5f, Find<UI2DSprite>("VolumeDialFill").fillAmount);
		Assert.Equal(Quaternion.Euler(0, 0, -135).z, Find<Transform>("VolumeDialHand").localRotation.z, 3);
		Assert.Equal(1f, Find<UI2DSprite>("DistortionDialFill").fillAmount);

		Run("slider Pitch 1");
		Assert.Equal(1.7f, Track.pitch, 3);
		Run("slider Pitch 0.5", "slider Reverb 0");
		Assert.Equal(1f, Track.pitch, 3);
		Assert.Equal(-3000f, Find<AudioReverbFilter>("AudioPlayer").room);
	}

	[Fact]
	public void TrackPositionFollowsPlaybackAndSeeksBeyondTheBand()
	{
		var slider = Find<UISlider>("TrackPosition");
		// After 30 seconds the slider reads about 0.24; a nudge of 0.015 leaves the time near 30
		// seconds, while 0.5 seeks to about 60.
		Run("click BtnCloseHelp", "click Song0", "wait 30");
		Assert.Equal(0.24f, slider.value, 2);

		Run("slider TrackPosition " + (slider.value + 0.015f));
		Assert.Equal(30f, Track.time, 0);
		Run("slider TrackPosition 0.5");
		Assert.Equal(60f, Track.time, 0);

		// Once the song is stopped, the slider reads 0 even after being set to 0.9.
		Run("click Song0", "slider TrackPosition 0.9");
		Assert.Equal(0f, slider.value);
	}

	[Fact]
	public void ScreensStartOnHelpAndShowTheGame()
	{
		// GameDJIndex 2 picks Background2, and with lockitem_100 set Song2 shows while Song3 stays
		// hidden.
		PlayerPrefs.SetInt("GameDJIndex", 2);
		PlayerPrefs.SetInt("lockitem_100", 1);
		Scenes.Load("dj");
		Assert.True(Active("Help"));
		Assert.False(Active("Game") || Active("Playlist") || Track.isPlaying);

		Run("click BtnCloseHelp");
		Assert.False(Active("Help"));
		Assert.Equal("Background2", Find<UI2DSprite>("Background").sprite2D.name);
		Assert.True(Active("Song2"));
		Assert.False(Active("Song3"));

		Run("click BtnPlaylist");
		Assert.True(Active("Playlist"));
		Run("click BtnClosePlaylist");
		Assert.False(Active("Playlist"));

		Run("click Song0", "click BeatLoop", "click BtnStop");
		Assert.False(Track.isPlaying || Find<AudioSource>("BeatsSource").isPlaying);
		Run("click Song0", "click BtnHelp");
		Assert.True(Active("Help"));
		Assert.False(Track.isPlaying);
	}

	[Fact]
	public void DraggingTheDiscScratches()
	{
		var scratch = Find<Scratch>("Disc");
		var disc = Find<Transform>("Disc");
		var clips = Find<AudioSource>("OneShotSource").oneShots;
		Run("click BtnCloseHelp", "click Song0", "wait 0.5");
		Assert.True(disc.localRotation.z < 0f);

		// This Moved touch scratches with sign -1, speed 2 and one clip; a still touch freezes the
		// disc with sign 0, and ending or cancelling returns to sign 1 at speed 1.
		Run("touch Moved 1100 540 0 20");
		Assert.True(scratch.isMoving);
		Assert.Equal(-1, scratch.sign);
		Assert.Equal(2f, scratch.moveSpeed);
		Assert.Single(clips);

		Run("touch Stationary 1100 540 0 0");
		Quaternion held = disc.localRotation;
		Run("touch Stationary 1100 540 0 0");
		Assert.Equal(held, disc.localRotation);
		Assert.Equal(0, scratch.sign);

		Run("touch Ended 1100 540 0 0");
		Assert.Equal(1, scratch.sign);
		Assert.Equal(1f, scratch.moveSpeed);

		Run("touch Moved 1100 540 0 20", "touch Canceled 1100 540 0 0");
		Assert.False(scratch.isMoving);
		Assert.Equal(1, scratch.sign);
		Assert.Equal(1f, scratch.moveSpeed);
	}

	[Fact]
	public void ScratchSignFollowsTheTurnInEachQuadrant()
	{
		var scratch = Find<Scratch>("Disc");
		Run("click BtnCloseHelp", "click Song0");
		// Each pair is a touch and the sign it must give; at each position the opposite move gives
		// the opposite sign.
		foreach (var (touch, sign) in new[] {
			("1100 700 0 -10", 1), ("1100 700 0 10", -1), ("820 700 0 10", 1), ("820 700 0 -10", -1),
			("820 380 -10 0", 1), ("820 380 10 0", -1), ("1100 700 10 0", 1), ("1100 700 -10 0", -1) })
		{
			Run("touch Moved " + touch);
			Assert.Equal(sign, scratch.sign);
		}

		// A move of 1 counts as no scratch, with speed 0.
		Run("touch Moved 1100 540 0 1");
		Assert.False(scratch.isMoving);
		Assert.Equal(0f, scratch.moveSpeed);
		Run("touch Ended 1100 540 0 0", "touch Moved 1800 1000 0 20");
		Assert.Equal(1, scratch.sign);
	}

	[Fact]
	public void ScratchClipsPlayAtMostOncePerThreeTenthsOfASecond()
	{
		var clips = Find<AudioSource>("OneShotSource").oneShots;
		Run("click BtnCloseHelp", "click Song0");
		// Sixteen back-and-forth moves give one clip; the second comes only after 0.3 seconds
		// pass.
		for (int i = 0; i < 16; i++)
			Run("touch Moved 1100 540 0 " + (i % 2 == 0 ? 20 : -20));
		Assert.Single(clips);
		Run("wait 0.3");
		Assert.Equal(2, clips.Count);
	}

	[Fact]
	public void DancersDanceToTheTrackAndEarnCoins()
	{
		Run("click BtnCloseHelp", "click BtnDancer1");
		Assert.True(Active("Dancer1"));
		Assert.False(Active("Dancer0"));

		// Three seconds of the song earn 3 coins and a beat click 3 more; after the song stops,
		// two more seconds earn nothing and shopcurrency stores 6.
		Run("click Song0", "wait 3");
		Assert.Contains(Find<Animator>("Dancer1").triggers, t => t.StartsWith("Dance"));
		Assert.Equal(3, RewardedVideoController.Instance.currency);
		Run("click BeatLoop");
		Assert.Equal(6, RewardedVideoController.Instance.currency);

		Run("click Song0", "wait 2");
		Assert.Contains("Idle", Find<Animator>("Dancer1").triggers);
		Assert.Equal(6, PlayerPrefs.GetInt("shopcurrency"));
	}

	[Fact]
	public void SmallHelpersCloseOpenAndKeepParticlesMoving()
	{
		Run("click BtnCloseHelp", "click BtnCloseBanner");
		Assert.False(Active("Banner"));

		// The console is swapped for a StringWriter to catch the OpenURL line that BtnRate writes.
		TextWriter console = System.Console.Out;
		var output = new StringWriter();
		System.Console.SetOut(output);
		Run("click BtnRate");
		System.Console.SetOut(console);
		Assert.Contains("OpenURL: market://", output.ToString());

		var particles = Find<ParticleSystem>("Particles");
		// At timeScale 1 the particle time stays 0; at timeScale 0 it advances by about the waited
		// second.
		Run("wait 1");
		Assert.Equal(0f, particles.time);
		Time.timeScale = 0f;
		Run("wait 1");
		Assert.Equal(1f, particles.time, 1);

		// A rebuilt scene with OpenUrl.android off hides BtnRate.
		GameObject scene = Scenes.DJ();
		scene.Walk(true).First(g => g.name == "BtnRate").GetComponent<OpenUrl>().android = false;
		EngineHost.Load(scene);
		Run("click BtnCloseHelp");
		Assert.False(Active("BtnRate"));
	}
}
