/*
 * Runs the in-game currency and the lock and reward dialogs around rewarded video ads. Awake wires
 * the AdMob shown and not-shown events to sounds and dialog closing, derives reward amounts, gives
 * the listed lock items per-position multipliers and PlayerPrefs indices, then loads the saved
 * currency; Start raises a load event. The current lock item and time-based item are attached to
 * the ad-shown event only while selected, so a finished video unlocks or rewards whichever one is
 * current. Currency changes go through AddCurrency, which saves and refreshes the label each time.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardedVideoController : MonoBehaviour {

    public static RewardedVideoController Instance;

    public delegate void RVLoadedEvent();
    public static event RVLoadedEvent OnRewardedVideoControllerLoad;

    [Header("Clear All Player Prefs")]
    public bool clearPrefsOnStart;

    public bool debug = false;

    public List<ListOfList> lockItems = new List<ListOfList>();

    /// <summary>
    /// Indexed by an item's position within its list; items past the end of this array keep their
    /// existing multiplier.
    /// </summary>
    public float[] itemsRewardMultiplier = new float[]
    {
        1f,
        1.25f,
        1.25f,
        2f,
        3f,
        4f,
        5f
    };

    [Header("LockItem Settings")]
    public bool noLockItems;

    public LockItem currentLockItem;

    [Header("Shop Settings")]
    public bool autogenerateShopPrices = false;

    public bool useCustomCurrency;

    public int currency;

    public bool dontUseMultipliers;

    List<LockItem> shopItems = new List<LockItem>();

    public UILabel multiplierLabel;

    public UILabel currencyLabel;
    public UILabel currentLockItemPriceLabel;
    public UILabel buyPriceLabel;

    [Header("Simple Lock UI")]

    public GameObject simpleLockUI;
    public GameObject simpleLockDialogUI;

    [Header("Shop Lock UI")]
    public GameObject shopLockUI;
    public GameObject shopLockDialogUI;

    [Header("Reward Settings")]
    public GameObject rewardDialogUI;

    public UILabel rewardAmountLabel;

    TimeBasedItem currentTimeBasedItem;

    public int videoRewardAmount = 2000;
    public int freeRewardAmount = 500;

    bool adsEnabled = true;

    [Header("Audio Settings")]
    public AudioClip successSound;
    public AudioClip denySound;

    AudioSource aSource;

    /// <summary>
    /// Base video reward before bonuses from owned shop items are added.
    /// </summary>
    int startVideoRewardAmount;

    TypeOfReward currentRewardType;

    int startCurrency;

	void Awake () 
    {
        Instance = this;

        AdMob.OnRewardedVideoShown += PlaySuccess;
        AdMob.OnRewardedVideoShown += CloseRewardDialog;
        AdMob.OnRewardedVideoShown += CloseSimpleLockDialog;
        AdMob.OnRewardedVideoShown += CloseShopLockDialog;

        AdMob.OnRewardedVideoNotShown += PlayDeny;
        AdMob.OnRewardedVideoNotShown += CloseRewardDialog;
        AdMob.OnRewardedVideoNotShown += CloseSimpleLockDialog;
        AdMob.OnRewardedVideoNotShown += CloseShopLockDialog;

        // The base is captured before any increase, and the free reward is a quarter of it: 2000
        // gives 500.
        startVideoRewardAmount = videoRewardAmount;

        freeRewardAmount = videoRewardAmount / 4;

        UpdateRewardLabel();

        adsEnabled = CheckForVideoAds();

        InitAudioSource();
        InitListItems();
        InitLockItems();
        
        // With no rewarded video support the whole controller is switched off, which also runs
        // OnDisable and drops its AdMob handlers.
        if (!adsEnabled)
            gameObject.SetActive(false);

        // The inspector value is kept as the starting balance and granted only when a custom
        // currency is used and nothing is saved yet.
        startCurrency = currency;
        currency = PlayerPrefs.GetInt("shopcurrency", 0);

        if (debug)
        {
            // In debug an empty balance is topped up; that call saves the key, so the
            // starting-balance check below then finds it.
            if (currency == 0)
                AddCurrency(100000);
        }

        if(useCustomCurrency && (!PlayerPrefs.HasKey("shopcurrency")))
            AddCurrency(startCurrency);

        UpdateCurrencyUI();

        if (dontUseMultipliers)
        {
            if(multiplierLabel)
                multiplierLabel.transform.parent.gameObject.SetActive(false);
        }
	}

    void Start()
    {
        // Only listeners subscribed before this Start runs receive the event.
        if (OnRewardedVideoControllerLoad != null)
            OnRewardedVideoControllerLoad();
    }
	
    void OnDisable()
    {
        AdMob.OnRewardedVideoShown -= PlaySuccess;
        AdMob.OnRewardedVideoShown -= CloseRewardDialog;
        AdMob.OnRewardedVideoShown -= CloseSimpleLockDialog;
        AdMob.OnRewardedVideoShown -= CloseShopLockDialog;

        AdMob.OnRewardedVideoNotShown -= PlayDeny;
        AdMob.OnRewardedVideoNotShown -= CloseRewardDialog;
        AdMob.OnRewardedVideoNotShown -= CloseSimpleLockDialog;
        AdMob.OnRewardedVideoNotShown -= CloseShopLockDialog;
    }

    public void FreeReward()
    {
        AddCurrency(freeRewardAmount);
    }

    public void VideoReward()
    {
        AddCurrency(videoRewardAmount);
    }

    public bool CheckForVideoAds()
    {
        if (AdMob.Instance != null)
        {
            if (!AdMob.Instance.useRewardBasedVideo)
                return false;
        }

        return true;
    }

    void InitListItems()
    {
        for (int i = 0; i < lockItems.Count; i++)
        {
            int val = 0;

            foreach (ListItem item in lockItems[i].listItems)
            {
                if (!adsEnabled)
                    item.lockItem.enabled = false;

                item.useMultiplier = !dontUseMultipliers;

                // val is the item's position in the list, so the first item gets the first
                // multiplier and the fourth gets 2.
                if (val < itemsRewardMultiplier.Length)
                {
                    item.multiplier = itemsRewardMultiplier[val];
                    val++;
                }
                else
                    Debug.LogError("LockItems array length more than ItemsRewardMultiplier array length!! LockItems array #" + i);
            }
        }
    }

    void InitLockItems()
    {
        if (noLockItems)
            return;

        if (lockItems.Count == 0)
        {
            Debug.LogError("Lock items array is empty!");
        }

        for (int i = 0; i < lockItems.Count; i++)
        {
            int val = 1;
            int j = 0;

            foreach (ListItem item in lockItems[i].listItems)
            {
                LockItem lockItem = item.lockItem;

                // Index is (list + 1) * 100 + position, so the fourth item of the second list gets
                // 203; it is set before InitLockItem so the saved-state key uses it.
                lockItem.itemIndex = (i + 1) * 100 + j;

                lockItem.InitLockItem();

                if (lockItem.typeLock == TypeOfLock.Shop)
                {
                    if (autogenerateShopPrices)
                    {
                        float multiplier = 1;

                        if (item.useMultiplier)
                            multiplier = item.multiplier;

                        // val counts only shop items in this list, from 1, but item.multiplier comes
                        // from the item's position in the whole list. With a base of 2000 and a free
                        // reward of 500, val 2 with multiplier 1.25 gives 500 + 2500 = 3000.
                        item.price = lockItem.price = freeRewardAmount * (val - 1) + (int)((startVideoRewardAmount / 2) * (val * multiplier));
                    }

                    // Only shop items are collected; their availability drives the video reward
                    // increase.
                    shopItems.Add(lockItem);

                    val++;
                }

                j++;
            }
        }

        CheckForVideoRewardIncrease();
    }

    void InitAudioSource()
    {
        aSource = gameObject.AddComponent<AudioSource>();
        aSource.spatialBlend = 0;
    }

    public void SetLockItem(LockItem item)
    {
        // If a global-lock item is already current this call only clears it and returns, leaving
        // nothing current; the passed item is stored on the next call.
        if (currentLockItem != null && currentLockItem.useGlobalLock)
        {
            ClearLockItem();
            return;
        }

        currentLockItem = item;

        if (currentLockItem.typeLock == TypeOfLock.Simple)
        {
            // A finished video will unlock this item until LockItem.Unlock or ClearLockItem
            // removes the handler.
            AdMob.OnRewardedVideoShown += currentLockItem.Unlock;
        }
        else if (currentLockItem.typeLock == TypeOfLock.Shop)
        {
            currentLockItemPriceLabel.text = currentLockItem.price.ToString();
            buyPriceLabel.text = "-" + currentLockItem.price.ToString();
        }

        if (!dontUseMultipliers)
        {
            if (item.itemIndex != 1)
            {
                if (multiplierLabel)
                {
                    // The multiplier badge is shown only when itemIndex - 1 falls inside the
                    // multiplier array, skipping position 0.
                    if ((item.itemIndex - 1) > 0)
                    {
                        if ((item.itemIndex - 1) < itemsRewardMultiplier.Length)
                        {
                            multiplierLabel.text = itemsRewardMultiplier[item.itemIndex - 1].ToString();
                            multiplierLabel.transform.parent.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    public void ClearLockItem()
    {
        if (currentLockItem != null)
        {
            // Removing a handler that was never added does nothing, so Shop items are cleared the
            // same way.
            AdMob.OnRewardedVideoShown -= currentLockItem.Unlock;
            currentLockItem = null;
        }
    }

    public void SetTimeBasedItem(TimeBasedItem item)
    {
        currentTimeBasedItem = item;
        // The item's OnVideoShown runs on each shown video until ClearTimeBasedItem removes it.
        AdMob.OnRewardedVideoShown += currentTimeBasedItem.OnVideoShown;
    }

    void ClearTimeBasedItem()
    {
        if (currentTimeBasedItem != null)
        {
            AdMob.OnRewardedVideoShown -= currentTimeBasedItem.OnVideoShown;
            currentTimeBasedItem = null;
        }
    }

    public void ShowVideoBanner()
    {
        if (AdMob.Instance)
            AdMob.Instance.ShowVideoBanner();
        else
            Debug.Log("Video Show");
    }

    void CheckForVideoRewardIncrease()
    {
        int num = 0;
        // Each owned shop item adds a quarter of the base, rounded down to a multiple of 100, or
        // of 10 when the base is under 100: base 2050 gives 512, rounded to 500, so three owned
        // items raise the reward to 3550.
        int val = 100;

        if (startVideoRewardAmount < val)
            val = val / 10;

        foreach (LockItem item in shopItems)
        {
            if (item.available)
                num = num + (((startVideoRewardAmount / 4) / val) * val);
        }

        videoRewardAmount = startVideoRewardAmount + num;
        UpdateRewardLabel();
    }

    void UpdateRewardLabel(int value = -1)
    {
        // -1 means show the current video reward; any other value is shown as given.
        if (value == -1)
            rewardAmountLabel.text = "+" + videoRewardAmount;
        else
            rewardAmountLabel.text = "+" + value;
    }

    public void UpdateLockUI(TypeOfLock typeLock, bool flag)
    {
        // The shared overlay for the item's lock type is shown while flag is false.
        if (typeLock == TypeOfLock.Simple)
            simpleLockUI.SetActive(!flag);
        else if (typeLock == TypeOfLock.Shop)
            shopLockUI.SetActive(!flag);
    }

    public void CloseLockUI(TypeOfLock typeLock)
    {
        if (typeLock == TypeOfLock.Simple)
            simpleLockUI.SetActive(false);
        else if (typeLock == TypeOfLock.Shop)
            shopLockUI.SetActive(false);

        // The multiplier badge set by SetLockItem is hidden along with the overlay.
        if (multiplierLabel)
            multiplierLabel.transform.parent.gameObject.SetActive(false);
    }

    public void ShowSimpleLockDialog()
    {
        simpleLockDialogUI.SetActive(true);
    }

    public void CloseSimpleLockDialog()
    {
        simpleLockDialogUI.SetActive(false);

        if (currentLockItem != null)
        {
            // Global-lock items stay current after the dialog closes; others are released.
            if (!currentLockItem.useGlobalLock)
                ClearLockItem();
        }
    }

    public void SimpleLockDialogYes()
    {
        // The time-based item is detached first so its reward handler does not fire for this
        // video.
        ClearTimeBasedItem();

        ShowVideoBanner();
    }

    public void ShowShopLockDialog()
    {
        shopLockDialogUI.SetActive(true);
    }

    public void CloseShopLockDialog()
    {
        shopLockDialogUI.SetActive(false);
    }

    public void ShopLockDialogYes()
    {
        // Buy checks the price again; afterwards the label and video reward are refreshed, since a
        // newly owned shop item raises the reward.
        if (CanBuy(currentLockItem.price))
        {
            CloseShopLockDialog();
            currentLockItem.Buy();
            UpdateCurrencyUI();
            CheckForVideoRewardIncrease();
            PlaySound(successSound);
        }
        else
            PlaySound(denySound);
    }

    public void ShowRewardDialog(TypeOfReward rewardType)
    {
        // Stored so RewardDialogYes knows whether to play a video or grant the reward at once.
        currentRewardType = rewardType;

        if (rewardType == TypeOfReward.Free)
            UpdateRewardLabel(freeRewardAmount);
        else if (rewardType == TypeOfReward.Video)
            UpdateRewardLabel(videoRewardAmount);

        rewardDialogUI.SetActive(true);
    }

    public void CloseRewardDialog()
    {
        ClearTimeBasedItem();

        rewardDialogUI.SetActive(false);
    }

    public void RewardDialogYes()
    {
        LockItem tempItem = currentLockItem;

        // The lock item is detached so the reward video does not unlock it.
        ClearLockItem();

        if (currentRewardType == TypeOfReward.Video)
            ShowVideoBanner();
        else if (currentRewardType == TypeOfReward.Free)
        {
            // Free rewards call the time-based handler directly without an ad; it must run before
            // CloseRewardDialog, which clears that item.
            currentTimeBasedItem.OnVideoShown();
            CloseRewardDialog();
            PlaySuccess();
            // Restored by plain assignment, so no Unlock handler is re-added.
            currentLockItem = tempItem;
        }
    }

    public void PlaySound(AudioClip clip)
    {
        aSource.PlayOneShot(clip);
    }

    void PlayDeny()
    {
        PlaySound(denySound);
    }

    void PlaySuccess()
    { 
        PlaySound(successSound); 
    }

    /// <summary>
    /// Holds the last string SecondsToTime built.
    /// </summary>
    static string result = string.Empty;

    public static string SecondsToTime(float seconds)
    {
        fractionOfSecond = seconds - (int)seconds;

        // Above an hour shows hours and minutes, otherwise minutes and seconds: 7325 gives 2h:02m,
        // 125 gives 2m:05s, and exactly 3600 gives 60m:00s.
        if (seconds > 3600)
        {
            hours = (int)seconds / 3600;

            mins = ((int)seconds / 60) - hours * 60;

            result = string.Format("{0:0}h:{1:00}m", hours, mins);
        }
        else
        {
            secs = (int)seconds % 60;

            mins = (int)seconds / 60;

            result = string.Format("{0:0}m:{1:00}s", mins, secs);
        }

        return result;
    }

    /// <summary>
    /// The multiplier applies only when multipliers are on and an index inside the array is given:
    /// value 100 with index 3 adds 200 and returns 200. Without an index the raw value is added and
    /// returned, and a negative value spends.
    /// </summary>
    public int AddCurrency(int value, int itemIndex = -1)
    {
        float multiplier = 1.0f;

        if (!dontUseMultipliers)
        {
            if (itemIndex != -1)
            {
                if (itemIndex < itemsRewardMultiplier.Length)
                    multiplier = itemsRewardMultiplier[itemIndex];
            }
        }

        currency = currency + (int)(value * multiplier);

        SaveCurrency();
        UpdateCurrencyUI();

        if (itemIndex != -1)
            return (int)(value * multiplier);

        return value;
    }

    public int GetItemRewardMultiplierByIndex(int itemIndex)
    {
        // Truncates to int, so 1.25 gives 1; an index outside the array throws.
        return (int)itemsRewardMultiplier[itemIndex];
    }

    public bool CanBuy(int price)
    {
        // A balance equal to the price is enough.
        if (currency >= price)
            return true;

        return false;
    }

    public void UpdateCurrencyUI()
    {
        currencyLabel.text = currency.ToString();

    }

    public void SaveCurrency()
    {
        PlayerPrefs.SetInt("shopcurrency", currency);
    }

    /// <summary>
    /// Scratch values shared by SecondsToTime.
    /// </summary>
    static int secs;
    static int mins;
    static int hours;
    static float fractionOfSecond;
}
