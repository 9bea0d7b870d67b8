/*
 * Tests shop purchases, video unlocks and coin rewards in the "dj" scene. Each test starts from
 * empty PlayerPrefs and clicks through the UI with typed commands. It then checks which objects
 * are active, label texts, the last sound played and the shared RewardedVideoController. Calling
 * Scenes.Load("dj") partway through a test keeps PlayerPrefs, so the reloaded scene shows what was
 * saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : SceneTest
{
	public ShopTests() : base("dj") { }

	static RewardedVideoController Shop => RewardedVideoController.Instance;
	/// <summary>
	/// Reads the name of the newest one-shot clip on the controller's AudioSource, which is "Deny"
	/// or "Success" after each attempt.
	/// </summary>
	static string LastSound => Find<AudioSource>("RewardedVideoController").oneShots.Last().name;

	[Fact]
	public void ShopItemIsBoughtWhenTheCoinsCoverThePrice()
	{
		Run("click BtnCloseHelp", "click BtnPlaylist");
		Assert.True(Active("ShopLockUI") && Active("VideoLockUI"));

		Run("click ShopItem", "click BtnShopYes");
		Assert.Equal("Deny", LastSound);
		Assert.False(Find<LockItem>("ShopItem").available);

		// The reload keeps PlayerPrefs. Claiming the free reward here gives 500 coins, which
		// matches the 500 price, so the purchase succeeds and leaves 0 coins.
		Scenes.Load("dj");
		Run("click BtnCloseHelp", "click FreeReward", "click BtnRewardYes", "click BtnPlaylist", "click ShopItem");
		Assert.Equal("500", Find<UILabel>("ShopPrice").text);
		Run("click BtnShopYes");
		Assert.Equal("Success", LastSound);
		Assert.True(Find<LockItem>("ShopItem").available);
		Assert.False(Active("ShopLockUI") || Active("ShopLockDialog"));
		Assert.Equal(0, Shop.currency);
		Assert.Equal(2500, Shop.videoRewardAmount);

		Scenes.Load("dj");
		Assert.True(Find<LockItem>("ShopItem").available);
		Run("click BtnCloseHelp");
		Assert.True(Active("Song2"));

		// Building the scene by hand lets autogenerateShopPrices be set before loading. With it
		// set, the price reads 1000, so 0 coins are denied.
		PlayerPrefs.DeleteAll();
		GameObject scene = Scenes.DJ();
		scene.GetComponentsInChildren<RewardedVideoController>()[0].autogenerateShopPrices = true;
		EngineHost.Load(scene);
		EngineHost.Frame();
		Run("click BtnCloseHelp", "click BtnPlaylist", "click ShopItem", "click BtnShopYes");
		Assert.Equal("1000", Find<UILabel>("ShopPrice").text);
		Assert.Equal("Deny", LastSound);
		Assert.Equal(0, Shop.currency);
	}

	[Fact]
	public void SimpleItemUnlocksOnlyWhenAVideoIsShown()
	{
		Run("click BtnCloseHelp", "click BtnPlaylist", "click VideoItem");
		Assert.True(Active("VideoLockDialog"));
		Run("click BtnVideoLockYes");
		Assert.Equal("Deny", LastSound);
		Assert.False(Active("VideoLockDialog"));
		Assert.False(Find<LockItem>("VideoItem").available);

		Scenes.Load("dj");
		AdMob.Instance.MakeVideoAvailableForTest();
		Run("click BtnCloseHelp", "click BtnPlaylist", "click VideoItem", "click BtnVideoLockYes");
		Assert.Equal("Success", LastSound);
		Assert.True(Find<LockItem>("VideoItem").available);
		Assert.False(Active("VideoLockUI"));
		// Key "lockitem_101" matches the video item's itemIndex of 101 checked in the price test.
		Assert.Equal(1, PlayerPrefs.GetInt("lockitem_101"));
	}

	[Fact]
	public void RewardsAreGrantedSavedAndWaitedFor()
	{
		Run("click BtnCloseHelp", "click FreeReward");
		Assert.True(Active("RewardDialog"));
		Assert.Equal("+500", Find<UILabel>("RewardAmount").text);
		Run("click BtnRewardYes", "wait 1");
		Assert.False(Active("RewardDialog"));
		Assert.Equal("500", Find<UILabel>("Coins").text);
		Assert.Equal("9m:58s", Find<UILabel>("FreeRewardTime").text);
		// The free reward is now on its countdown, so clicking it again opens no dialog.
		Run("click FreeReward");
		Assert.False(Active("RewardDialog"));

		Run("click VideoReward");
		Assert.Equal("+2000", Find<UILabel>("RewardAmount").text);
		Run("click BtnRewardYes");
		Assert.Equal("Deny", LastSound);
		Assert.False(Active("RewardDialog"));
		Assert.Equal(500, Shop.currency);

		AdMob.Instance.MakeVideoAvailableForTest();
		Run("click VideoReward", "click BtnRewardYes");
		Assert.Equal(2500, Shop.currency);
		Assert.Equal("9m:59s", Find<UILabel>("VideoRewardTime").text);

		Scenes.Load("dj");
		Assert.Equal(2500, Shop.currency);
		Assert.Equal("2500", Find<UILabel>("Coins").text);
	}

	[Fact]
	public void CurrencyMultipliersAndPricesFollowTheirRules()
	{
		// A start of 0 plus 200, 100 and -50 gives the saved 250. With multipliers off, adding 100
		// brings the total to 350, which is exactly the CanBuy limit.
		Assert.Equal(200, Shop.AddCurrency(100, 3));
		Assert.Equal(100, Shop.AddCurrency(100, 7));
		Assert.Equal(-50, Shop.AddCurrency(-50));
		Assert.Equal(250, PlayerPrefs.GetInt("shopcurrency"));
		Shop.dontUseMultipliers = true;
		Assert.Equal(100, Shop.AddCurrency(100, 3));

		Assert.True(Shop.CanBuy(350));
		Assert.False(Shop.CanBuy(351));
		Assert.Equal(new[] { 100, 101 }, new[] { "ShopItem", "VideoItem" }.Select(n => Find<LockItem>(n).itemIndex));

		// 3600 seconds still shows minutes, 3725 shows hours and minutes with seconds dropped, and
		// 125.7 loses its fraction.
		Assert.Equal("60m:00s", RewardedVideoController.SecondsToTime(3600f));
		Assert.Equal("1h:02m", RewardedVideoController.SecondsToTime(3725f));
		Assert.Equal("2m:05s", RewardedVideoController.SecondsToTime(125.7f));
	}

	[Fact]
	public void LockItemAppliesItsSavedStateFromTheSecondInit()
	{
		var item = Find<LockItem>("ShopItem");
		Run("click BtnCloseHelp", "click BtnPlaylist");
		PlayerPrefs.SetInt("lockitem_100", 1);
		// Clearing isInitialized makes the next call a first init. That call reads the saved flag
		// but leaves ShopLockUI shown, and only the second call hides it.
		item.isInitialized = false;
		item.InitLockItem();
		Assert.True(item.available);
		Assert.True(Active("ShopLockUI"));

		item.InitLockItem();
		Assert.False(Active("ShopLockUI"));
	}
}
