/*
 * Drives the "hero" scene, which starts in the rhythm game (mode_2d_game on GameItem0), through
 * Run commands and direct calls on GameHero and HeroSelect. Tests cover the selection screen, the
 * blow, press and 3D modes, and the rhythm game's notes, score and HP. The helpers read notes as
 * the Point components under GameItem0, each note's key as its parent's name, and the latest
 * GoodAndMiss effect under a key.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HeroTests : SceneTest
{
	public HeroTests() : base("hero") { }

	static GameHero Hero => GameHero.Instance;
	static Point[] Notes() => Scenes.Find("GameItem0").GetComponentsInChildren<Point>();
	static string KeyOf(Point note) => note.transform.parent.gameObject.name;
	static GoodAndMiss Effect(string key) => Scenes.Find(key).GetComponentsInChildren<GoodAndMiss>().Last();

	/// <summary>Lets three notes fall past to end the rhythm game, then goes to the selection.</summary>
	static void ToSelect() => Run("wait 6", "click BtnSelect");

	[Fact]
	public void SelectSwitchesItemsAndPanelsAndOpensTheChosenMode()
	{
		Assert.Equal(Mode.mode_2d_game, Hero.mode);
		Assert.Same(Scenes.Find("GameItem0"), Hero.activeGameItem);
		Assert.False(Active("Select"));

		ToSelect();
		// Cleared here so the later null check shows that Next and BtnBack1 request no scene and
		// only BtnBack0 asks for "menu".
		SceneManager.requestedScene = null;
		var select = HeroSelect.Instance;
		// The index wraps both ways: left from 0 gives 2 and right from 2 gives 0.
		Run("click BtnLeft");
		Assert.Equal(2, select.itemIndex);
		Assert.True(Active("SelectItem2") && !Active("SelectItem0"));
		Run("click BtnRight");
		Assert.Equal(0, select.itemIndex);
		Assert.True(Active("SelectItem0") && !Active("SelectItem2"));
		Run("click BtnRight", "click BtnNext");
		Assert.True(Active("Panel1") && !Active("Panel0"));
		Run("click BtnBack1");
		Assert.True(Active("Panel0") && !Active("Panel1"));
		Assert.Null(SceneManager.requestedScene);
		Run("click BtnBack0");
		Assert.Equal("menu", SceneManager.requestedScene);

		Run("click BtnNext", "click BtnMode2");
		Assert.Equal(Mode.mode_2d_press, Hero.mode);
		Assert.Same(Scenes.Find("Item1"), Hero.activeGameItem);
		Assert.True(Active("Item1Key0") && !Active("Select"));
	}

	[Fact]
	public void RhythmGameScoresHitsCostsHPForMissesAndEnds()
	{
		Assert.True(Find<AudioSource>("Music").isPlaying);
		Run("wait 2.9");
		Point[] notes = Notes();
		Assert.True(notes.Length >= 3);
		Assert.All(notes, n => Assert.StartsWith("GameItem0Key", KeyOf(n)));
		// After 2.9 seconds the lowest note sits between -300 and -200, where a press scores.
		Point oldest = notes.OrderBy(n => n.transform.localPosition.y).First();
		Assert.InRange(oldest.transform.localPosition.y, -300f, -200f);
		string key = KeyOf(oldest);
		Run("press " + key, "release " + key);
		// A hit removes the note, so the object tests false.
		Assert.False(oldest);
		Assert.Equal("1", Find<UILabel>("Score").text);
		Assert.True(Effect(key).good.activeSelf && !Effect(key).miss.activeSelf);

		// A note still above -200 is pressed too early: it costs one of three HP, shows the miss
		// effect and turns to NoteLost.
		Point early = Notes().OrderBy(n => n.transform.localPosition.y).First();
		Assert.True(early.transform.localPosition.y > -200f);
		key = KeyOf(early);
		Run("press " + key, "release " + key);
		Assert.Equal(2f / 3f, Find<UI2DSprite>("HPBar").fillAmount, 3);
		Assert.True(Effect(key).miss.activeSelf && !Effect(key).good.activeSelf);
		Assert.Equal("NoteLost", early.GetComponent<UI2DSprite>().sprite2D.name);

		// The game ends once the notes have passed; the end score stays 1 because a miss takes HP,
		// not score.
		Run("wait 5");
		Assert.True(Active("End") && !Active("Game"));
		Assert.Equal("Score: 1", Find<UILabel>("EndScore").text);
		Assert.False(Find<AudioSource>("Music").isPlaying);
	}

	[Fact]
	public void PressModePlaysKeysAndRotateButtonTogglesDragIn3D()
	{
		ToSelect();
		Run("click BtnNext", "click BtnMode3", "press Item0Key1");
		var sound = Find<AudioSource>("Item0Key1");
		Assert.True(sound.isPlaying && sound.loop);
		Assert.Equal("Key1", sound.clip.name);
		Run("release Item0Key1");
		Assert.False(sound.isPlaying);

		Transform items = Scenes.Find("Items3D").transform;
		// Without rotate mode a drag leaves the 3D items unturned; after BtnRotate it turns them,
		// and a second click freezes them again.
		Run("drag 30 0", "wait 0.05");
		Assert.Equal(Quaternion.identity, items.localRotation);
		Run("click BtnRotate", "drag 30 0", "wait 0.05");
		Assert.Equal("RotateOn", Find<UI2DSprite>("BtnRotate").sprite2D.name);
		Quaternion turned = items.localRotation;
		Assert.NotEqual(Quaternion.identity, turned);
		Run("click BtnRotate", "drag 30 0", "wait 0.05");
		Assert.Equal(turned, items.localRotation);
	}

	[Fact]
	public void BlowModeSoundsOnlyWhileTheMicIsLoud()
	{
		ToSelect();
		Run("click BtnNext", "click BtnMode1", "press Item0Key0");
		var key0 = Find<AudioSource>("Item0Key0");
		var key2 = Find<AudioSource>("Item0Key2");
		Assert.False(key0.isPlaying);

		// In blow mode a pressed key sounds only while the mic level is loud, and several keys can
		// sound at once.
		Run("mic 0.5", "wait 0.05", "press Item0Key0", "press Item0Key2");
		Assert.True(key0.isPlaying && key2.isPlaying);
		Run("mic 0", "wait 0.05");
		Assert.False(key0.isPlaying || key2.isPlaying);
	}

	[Fact]
	public void OpenGameTurnsOnEachModeAndIgnoresAnUnknownOne()
	{
		Hero.Mistake();
		HeroSelect.Instance.ShowSelect(); // what BtnMenu does
		Run("click BtnNext", "click BtnMode1");
		Assert.Equal(Mode.mode_2d_blow, Hero.mode);
		Assert.True(Active("Item0Key0") && Active("Mode2D"));
		Assert.Equal(new[] { "Item0Key0", "Item0Key1", "Item0Key2", "Item0Key3" }, Hero.soundButtonsAll.Select(b => b.name));

		HeroSelect.Instance.ShowSelect();
		Run("click BtnMode2");
		Assert.Equal(Mode.mode_2d_press, Hero.mode);
		// isBlow stays true after leaving blow mode.
		Assert.True(Hero.isBlow);

		HeroSelect.Instance.ShowSelect();
		Run("click BtnMode3");
		Assert.Equal(Mode.mode_3d_press, Hero.mode);
		Assert.True(Active("Item3D0") && Active("BtnRotate") && Active("Background3D") && !Active("Item3D1"));

		HeroSelect.Instance.ShowSelect();
		Run("click BtnMode4");
		Assert.Equal(Mode.mode_2d_game, Hero.mode);
		// The rhythm mode refills HP to 3 and the bar to full, despite the earlier Mistake.
		Assert.Equal(3, Hero.curHP);
		Assert.Equal(1f, Find<UI2DSprite>("HPBar").fillAmount);
		Assert.True(Active("ScorePanel") && Active("GameItem0Key0") && !Active("BtnMenu"));

		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		// An unknown mode logs an error and keeps the current mode and item; the finally restores
		// the console even if OpenGame throws.
		try { Hero.OpenGame(1, 7); }
		finally { Console.SetOut(console); }
		Assert.Contains("Error", log.ToString());
		Assert.Equal(Mode.mode_2d_game, Hero.mode);
		Assert.Same(Scenes.Find("GameItem0"), Hero.activeGameItem);
	}

	[Fact]
	public void MistakesEmptyTheHPBarAndScoreCountsOnlyInTheRhythmGame()
	{
		// Two calls in a row raise scoreGame to 1 only.
		Hero.AddScore();
		Hero.AddScore();
		Assert.Equal(1, Hero.scoreGame);

		var bar = Find<UI2DSprite>("HPBar");
		// Each mistake takes a third of the bar; the third empties it, shows End and clears
		// gameStarted.
		Hero.Mistake();
		Assert.Equal(2f / 3f, bar.fillAmount, 3);
		Hero.Mistake();
		Assert.Equal(1f / 3f, bar.fillAmount, 3);
		Assert.False(Active("End"));
		Hero.Mistake();
		Assert.Equal(0f, bar.fillAmount);
		Assert.True(Active("End") && !Hero.gameStarted);

		// Outside the rhythm game, AddScore leaves the score at 1.
		Hero.OpenGame(0, 2);
		Hero.AddScore(5);
		Assert.Equal(1, Hero.scoreGame);
	}

	[Fact]
	public void NotesScoreAtBothEndsOfTheRangeAndAreJudgedOnce()
	{
		Run("wait 2");
		foreach (float y in new[] { -200f, -300f })
		{
			// Each pass moves the first note to an edge of the band and presses its key; both
			// edges score.
			Point note = Notes()[0];
			note.transform.localPosition = new Vector3(0f, y, 0f);
			Run("press " + KeyOf(note));
		}
		Assert.Equal(2, Hero.scoreGame);

		Point low = Notes()[0];
		low.transform.localPosition = new Vector3(0f, -300.5f, 0f);
		// Just below -300 a press misses; pressing twice costs one HP only, and the note stays.
		Run("press " + KeyOf(low), "press " + KeyOf(low));
		Assert.Equal(2, Hero.curHP);
		Assert.Equal(2, Hero.scoreGame);
		Assert.True(low);
	}
}
