/*
 * Builds each of the three scenes as a GameObject tree, fills the scripts' fields and wires button
 * and slider delegates as an inspector would, and hands the root to EngineHost.Load. Load then
 * runs one frame, so each live script has run Start before the first command. Children keep the
 * order in which they are added, and Awake, Start and Update follow that depth-first order, so the
 * order of the Obj calls below decides which script initializes first. Delegates name their method
 * as a string; a name that no script on the target declares does nothing when the event fires.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Builds the three scenes from the real scripts, with their fields filled as the scenes' inspectors
/// would fill them. Sprites are blank named placeholders and audio clips are named silent clips.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// An unknown name returns false before EngineHost.Load, so no scene is replaced.
	/// </summary>
	public static bool Load(string scene)
	{
		switch (scene)
		{
			case "dj": EngineHost.Load(DJ()); break;
			case "hero": EngineHost.Load(Hero()); break;
			case "drumkit": EngineHost.Load(DrumKit()); break;
			default: return false;
		}
		EngineHost.Frame();
		return true;
	}

	/// <summary>Any object of the loaded scene by name, hidden ones included.</summary>
	public static GameObject Find(string name)
	{
		// Depth first over every root, inactive objects included; the first object with the name
		// wins and null means none, so a second object sharing a name could not be reached by
		// commands.
		return EngineHost.Roots.SelectMany(r => r.Walk(true)).FirstOrDefault(g => g.name == name);
	}

	public static T Find<T>(string name)
	{
		// With no object of that name, Find gives null and this throws NullReferenceException
		// instead of returning default.
		return Find(name).GetComponent<T>();
	}

	static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		var g = new GameObject(name);
		g.SetActive(active);
		g.transform.SetParent(parent == null ? null : parent.transform);
		return g;
	}

	static T Obj<T>(string name, GameObject parent, bool active = true) where T : Component, new()
	{
		// The component is added only after the active flag and parent are set, so AddComponent's
		// Refresh wakes it at once only when the object is active under a live parent; while a
		// scene is built its root is not yet loaded, so waking waits for EngineHost.Load.
		return Obj(name, parent, active).AddComponent<T>();
	}

	static UIButton Button(string name, GameObject parent, MonoBehaviour target, string method, bool active = true)
	{
		var button = Obj<UIButton>(name, parent, active);
		// The button's delegate calls method on target by name when the click command sends
		// OnClick.
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		var label = Obj<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	static Sprite Art(string name)
	{
		return new Sprite { name = name };
	}

	static Sprite[] Arts(string prefix, int count)
	{
		return Enumerable.Range(0, count).Select(i => Art(prefix + i)).ToArray();
	}

	static AudioClip[] Clips(float seconds, params string[] names)
	{
		// Length in sample frames is seconds times 44100, truncated: 120 s gives 5292000 and 0.5 s
		// gives 22050; each clip is stereo and not streamed.
		return names.Select(n => AudioClip.Create(n, (int)(seconds * 44100), 2, 44100, false)).ToArray();
	}

	public static GameObject DJ()
	{
		var scene = new GameObject("DJ");
		// AdMob is the first child, so its Awake sets AdMob.Instance before any later script's
		// Awake or Start runs.
		Obj<AdMob>("AdMob", scene);

		var audio = Obj<AudioPlayer>("AudioPlayer", scene);
		// The track source sits on the AudioPlayer object itself; the beats and one-shot sources
		// are child objects.
		audio.loopSoundSource = audio.gameObject.AddComponent<AudioSource>();
		audio.beatsSoundSource = Obj<AudioSource>("BeatsSource", audio.gameObject);
		audio.oneShotSoundsSource = Obj<AudioSource>("OneShotSource", audio.gameObject);

		var dj = Obj<GameDJ>("GameDJ", scene);
		dj.audio_reverb = audio.gameObject.AddComponent<AudioReverbFilter>();
		dj.audio_distortion = audio.gameObject.AddComponent<AudioDistortionFilter>();
		dj.trackSounds = Clips(120f, "Track0", "Track1", "Track2", "Track3");
		dj.beatSounds = Clips(2f, "BeatLoop", "BeatShot");
		dj.scratchSounds = Clips(0.5f, "Scratch0", "Scratch1", "Scratch2");
		dj.discs = Arts("Disc", 4);
		dj.GBsprites = Arts("Background", 3);

		var camera = Obj<Camera>("MainCamera", scene);
		camera.gameObject.tag = "MainCamera";
		camera.transform.localPosition = new Vector3(0f, 0f, -10f);

		// Shop, rewards and their dialogs.
		var rvc = Obj<RewardedVideoController>("RewardedVideoController", scene);
		GameObject shop = rvc.gameObject;
		rvc.currencyLabel = Label("Coins", shop, "0");
		rvc.successSound = Clips(1f, "Success")[0];
		rvc.denySound = Clips(1f, "Deny")[0];
		// The three dialogs start inactive; their buttons are active themselves but sit under a
		// hidden parent, so the click command rejects them as hidden until the dialog is
		// activated.
		rvc.rewardDialogUI = Obj("RewardDialog", shop, false);
		rvc.rewardAmountLabel = Label("RewardAmount", rvc.rewardDialogUI);
		Button("BtnRewardYes", rvc.rewardDialogUI, rvc, "RewardDialogYes");
		Button("BtnRewardClose", rvc.rewardDialogUI, rvc, "CloseRewardDialog");
		rvc.simpleLockDialogUI = Obj("VideoLockDialog", shop, false);
		Button("BtnVideoLockYes", rvc.simpleLockDialogUI, rvc, "SimpleLockDialogYes");
		Button("BtnVideoLockClose", rvc.simpleLockDialogUI, rvc, "CloseSimpleLockDialog");
		rvc.shopLockDialogUI = Obj("ShopLockDialog", shop, false);
		rvc.currentLockItemPriceLabel = Label("ShopPrice", rvc.shopLockDialogUI);
		rvc.buyPriceLabel = Label("BuyPrice", rvc.shopLockDialogUI);
		Button("BtnShopYes", rvc.shopLockDialogUI, rvc, "ShopLockDialogYes");
		Button("BtnShopClose", rvc.shopLockDialogUI, rvc, "CloseShopLockDialog");
		foreach (var reward in new[] { TypeOfReward.Free, TypeOfReward.Video })
		{
			// Objects are named FreeReward and VideoReward, and each label starts as FREE or
			// VIDEO, the text TimeBasedItem.Start keeps to show once its wait is over.
			var item = Obj<TimeBasedItem>(reward + "Reward", shop);
			item.rewardType = reward;
			item.timeLabel = Label(reward + "RewardTime", item.gameObject, reward.ToString().ToUpper());
		}

		// The playlist: a song bought with coins and one unlocked by a video.
		dj.playListContainer = Obj("Playlist", scene);
		Button("BtnClosePlaylist", dj.playListContainer, dj, "ClosePlayList");
		// Each lock item starts locked at price 500, keeps the controller in RVC and calls
		// ShowLockDialog when clicked.
		LockItem Lock(string name, TypeOfLock type)
		{
			var item = Obj<LockItem>(name, dj.playListContainer);
			item.typeLock = type;
			item.lockOnStart = true;
			item.price = 500;
			item.RVC = rvc;
			item.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(item, "ShowLockDialog"));
			return item;
		}
		var shopItem = Lock("ShopItem", TypeOfLock.Shop);
		var videoItem = Lock("VideoItem", TypeOfLock.Simple);
		rvc.shopLockUI = Obj("ShopLockUI", shopItem.gameObject, false);
		rvc.simpleLockUI = Obj("VideoLockUI", videoItem.gameObject, false);
		// One list holds both items, the shop item first.
		rvc.lockItems.Add(new ListOfList { listItems = { new ListItem { lockItem = shopItem }, new ListItem { lockItem = videoItem } } });

		dj.helpContainer = Obj("Help", scene);
		Button("BtnCloseHelp", dj.helpContainer, dj, "CloseHelp");

		GameObject game = dj.gameContainer = Obj("Game", scene);
		dj.Gb = Obj<UI2DSprite>("Background", game);
		Button("BtnHelp", game, dj, "OpenHelp");
		Button("BtnPlaylist", game, dj, "OpenPlayList");
		Button("BtnStop", game, dj, "StopTrack");

		dj.songContainer = Obj("DiscView", game, false);
		dj.currentDisc = Obj<UI2DSprite>("Disc", dj.songContainer);
		dj.currentDisc.gameObject.tag = "Disc";
		dj.currentDisc.gameObject.AddComponent<SphereCollider>().radius = 4f;
		dj.currentDisc.gameObject.AddComponent<Scratch>().speed = 90f;

		var pads = Obj("Pads", game);
		SelectSong Song(int index, LockItem lockItem)
		{
			// Only songs without a lock item start active: Song0 and Song1 show, while Song2 and
			// Song3 are built inactive and tied to the shop and video lock items.
			var song = Obj<SelectSong>("Song" + index, pads, lockItem == null);
			song.gameObject.AddComponent<UI2DSprite>();
			song.gameObject.AddComponent<UI2DSpriteAnimation>().frames = Arts("Song" + index + "Frame", 4);
			song.songIndex = index;
			song.songOn = Art("SongOn");
			song.songOff = Art("SongOff");
			song.havePlaylist = lockItem != null;
			song.lockitem = lockItem;
			return song;
		}
		dj.songScripts = new[] { Song(0, null), Song(1, null), Song(2, shopItem), Song(3, videoItem) };
		SelectBeats Beat(string name, int index, bool isLoop)
		{
			var beat = Obj<SelectBeats>(name, pads);
			beat.gameObject.AddComponent<UI2DSprite>();
			beat.gameObject.AddComponent<UI2DSpriteAnimation>().frames = Arts(name + "Frame", 4);
			beat.songIndex = index;
			beat.isLoop = isLoop;
			beat.beatOn = Art("BeatOn");
			beat.beatOff = Art("BeatOff");
			// Both beat pads play through the audio player's single beats source.
			beat.aSource = audio.beatsSoundSource;
			return beat;
		}
		dj.beatScripts = new[] { Beat("BeatLoop", 0, true), Beat("BeatShot", 1, false) };

		var effects = Obj("Effects", game);
		// The value is set before the delegate is added, so building a slider never calls
		// UpdateEffects; the dial beside it in the same group gets its hand and fill sprites as
		// children.
		UISlider Effect(string name, float value)
		{
			var group = Obj(name + "Group", effects);
			var slider = Obj<UISlider>(name, group);
			slider.value = value;
			slider.onChange.Add(new EventDelegate(dj, "UpdateEffects"));
			var dial = Obj<CircleSlider>(name + "Dial", group);
			dial.spriteRotate = Obj<UI2DSprite>(name + "DialHand", dial.gameObject);
			dial.spriteFill = Obj<UI2DSprite>(name + "DialFill", dial.gameObject);
			dial.endRotate = 270;
			dial.endFill = 1f;
			return slider;
		}
		// The slider command finds these by object name, for example "slider Pitch 0.7"; UISlider
		// clamps the value to 0..1.
		dj.slider_volume = Effect("Volume", 1f);
		dj.slider_pitch = Effect("Pitch", 0.5f);
		dj.slider_reverb = Effect("Reverb", 0f);
		dj.slider_distortion = Effect("Distortion", 0f);
		dj.slider_VolumeForBeats = Effect("BeatsVolume", 1f);
		dj.trackPositionSlider = Obj<UISlider>("TrackPosition", game);
		dj.trackPositionSlider.onChange.Add(new EventDelegate(dj, "UpdateTrackPosition"));

		var dance = Obj<DanceController>("Dancers", game);
		dance.cameraDancers = Obj<Camera>("DancersCamera", dance.gameObject);
		dance.dancers = new GameObject[2];
		for (int i = 0; i < dance.dancers.Length; i++)
		{
			// Dancer i and BtnDancer i share the index through NUM.
			dance.dancers[i] = Obj<Animator>("Dancer" + i, dance.gameObject).gameObject;
			Obj<BtnDancer>("BtnDancer" + i, game).NUM = i;
		}

		Obj<CloseParent>("BtnCloseBanner", Obj("Banner", game));
		Obj<OpenUrl>("BtnRate", game).andoidURL = "market://details?id=com.example.dj";
		var particles = Obj("Particles", game);
		particles.AddComponent<ParticleSystem>();
		particles.AddComponent<ParticleSystemRenderer>();
		particles.AddComponent<ParticleNoTimeScale>();
		return scene;
	}

	public static GameObject Hero()
	{
		var scene = new GameObject("Instrument");
		// GameHero starts before HeroSelect, which opens the first game at once.
		var hero = Obj<GameHero>("GameHero", scene);
		// MicInput starts recording in OnEnable, which EngineHost.Load runs for it.
		Obj<MicInput>("MicInput", scene);
		var select = Obj<HeroSelect>("HeroSelect", scene);

		select.selectContainer = Obj("Select", scene);
		select.container0 = Obj("Panel0", select.selectContainer);
		select.selectItems = Enumerable.Range(0, 3).Select(i => Obj("SelectItem" + i, select.container0, false)).ToArray();
		Button("BtnLeft", select.container0, select, "SwitchLeft");
		Button("BtnRight", select.container0, select, "SwitchRight");
		Button("BtnNext", select.container0, select, "Next");
		// Both back buttons call BtnBack but have distinct object names so that Scenes.Find
		// reaches each.
		Button("BtnBack0", select.container0, select, "BtnBack");
		select.container1 = Obj("Panel1", select.selectContainer);
		for (int i = 1; i <= 4; i++)
			Button("BtnMode" + i, select.container1, select, "SetMode" + i);
		Button("BtnBack1", select.container1, select, "BtnBack");

		// HeroSelect and GameHero hold the same End object, which starts hidden.
		select.endContainer = hero.endGameContainer = Obj("End", scene, false);
		hero.scoreEndGameUI = Label("EndScore", select.endContainer);
		Button("BtnSelect", select.endContainer, select, "ShowSelect");

		GameObject game = select.gameContainer = Obj("Game", scene);
		hero.btnMenu = Button("BtnMenu", game, select, "ShowSelect").gameObject;
		hero.mode2d = Obj("Mode2D", game);
		hero.mode3d = Obj("Mode3D", game);
		hero.mode2dGame = Obj("ModeGame", game);
		hero.backGround3d = Obj("Background3D", game);
		hero.lights = new[] { Obj("Light0", game), Obj("Light1", game) };
		hero.scoreGameUI = Label("Score", Obj("ScorePanel", game), "0");
		hero.HPBar = Obj<UI2DSprite>("HPBar", hero.mode2dGame);
		hero.maxHP = 3;
		hero.minMicLaudness = 0.2f;
		hero.easyLoopSounds = Clips(2f, "Key0", "Key1", "Key2", "Key3");
		hero.musics = new[] { Obj<AudioSource>("Music", game) };
		hero.musics[0].clip = Clips(60f, "Music")[0];
		hero.spritesPoint = Arts("Note", 4);
		hero.spriteLosePoint = Art("NoteLost");

		// Each keys group starts inactive with four active SoundButton keys named like Item0Key0;
		// a key adds its AudioSource in Awake, so only once its group is first shown.
		GameObject Keys(string name, GameObject parent)
		{
			var item = Obj(name, parent, false);
			for (int i = 0; i < 4; i++)
				Obj<SoundButton>(name + "Key" + i, item);
			return item;
		}
		var items = Obj("Items", game);
		hero.gameItems = new[] { Keys("Item0", items), Keys("Item1", items) };
		hero.gameItems_gameMode = new[] { Keys("GameItem0", hero.mode2dGame), Keys("GameItem1", hero.mode2dGame) };
		hero.items3dParent = Obj("Items3D", hero.mode3d).transform;
		hero.gameItems3d = new[] { Obj("Item3D0", hero.items3dParent.gameObject, false), Obj("Item3D1", hero.items3dParent.gameObject, false) };
		hero.btnRotateUI = Obj("BtnRotate", game);
		hero.btnRotateUI.AddComponent<UI2DSprite>();
		hero.btnRotateUI.AddComponent<UIButton>().onClick.Add(new EventDelegate(hero, "BtnRotate"));
		hero.btnRotateOff = Art("RotateOff");
		hero.btnRotateOn = Art("RotateOn");
		hero.touchPad = Obj<TouchPad>("TouchPad", hero.mode3d);
		// The touch pad starts disabled, so it neither sets the Mouse axes nor accepts drags until
		// it is enabled.
		hero.touchPad.enabled = false;

		// The prefabs stay outside the scene; only their clones are live.
		var note = new GameObject("Note");
		note.AddComponent<UI2DSprite>();
		var fall = note.AddComponent<TweenPosition>();
		fall.from = new Vector3(0f, 200f, 0f);
		// Over the default 1 s duration the note falls 600 units in scaled time; after 30 frames
		// of 1/60 s at time scale 1 it is at y -100.
		fall.to = new Vector3(0f, -400f, 0f);
		var point = note.AddComponent<Point>();
		point.min_y = -300;
		point.max_y = -200;
		fall.onFinished.Add(new EventDelegate(point, "TweenEnd"));
		hero.pointPrefab = note;

		var effect = new GameObject("GoodAndMiss");
		var rise = effect.AddComponent<TweenPosition>();
		// from stays zero, so the effect rises 60 units in 0.5 s, then EndTween runs.
		rise.to = new Vector3(0f, 60f, 0f);
		rise.duration = 0.5f;
		var goodAndMiss = effect.AddComponent<GoodAndMiss>();
		goodAndMiss.good = Obj("Good", effect);
		goodAndMiss.miss = Obj("Miss", effect);
		rise.onFinished.Add(new EventDelegate(goodAndMiss, "EndTween"));
		hero.goodAndMissPrefab = effect;
		return scene;
	}

	public static GameObject DrumKit()
	{
		var scene = new GameObject("DrumKit");
		var kit = Obj<GameDrumKit>("GameDrumKit", scene);
		// Names, clips and pads share one order: clip i and pad i both come from names[i].
		string[] names = { "Kick", "Snare", "HiHat", "Crash", "Groove" };
		kit.drumSounds = Clips(1f, names);
		kit.soundButtonsAll = names.Select((n, i) => Obj<SoundButtonDrumKit>(n, scene)).ToArray();
		// Only the last pad, Groove, loops; the rest keep the enum's first value, OneShot.
		kit.soundButtonsAll.Last().type = ButtonType.Loop;
		for (int i = 0; i < names.Length; i++)
			kit.soundButtonsAll[i].soundIndex = i;
		return scene;
	}
}
