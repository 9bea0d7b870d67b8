/*
 * Gates an item behind a lock whose state is saved in PlayerPrefs under a key built from its
 * index, and unlocks it either by a watched rewarded video or by spending currency. It works with
 * the rewarded video controller, which assigns indices, tracks the current item, shows the lock
 * dialogs and owns the shared lock overlays; items without the global lock toggle their own
 * overlay instead. Unlock raises a static event so listeners can react to any item opening.
 */
using UnityEngine;

public class LockItem : MonoBehaviour {

    public TypeOfLock typeLock;
    public bool lockOnStart;
    
    public bool available;
    public bool useGlobalLock = true;

    public int itemIndex;

    public int price = 100;

    public GameObject localLockUI;

    public RewardedVideoController RVC;

    [HideInInspector]
    public bool isInitialized;

    public delegate void LockItemUnlock();
    public static event LockItemUnlock OnLockItemUnlock;

    void OnEnable()
    {
        InitLockItem();

        if(useGlobalLock)
            AdMob.OnRewardedVideoShown += InitLockItem;
    }

    void OnDisable()
    {
        RVC.CloseLockUI(typeLock);
        RVC.ClearLockItem();

        if (useGlobalLock)
            AdMob.OnRewardedVideoShown -= InitLockItem;
    }

    public void InitLockItem()
    {
        if (RVC == null)
            RVC = RewardedVideoController.Instance;

		available = PlayerPrefs.GetInt("lockitem_" + itemIndex, 0) == 1;

        if (RVC.debug)
            available = true;

        // The first call only marks the item initialized; saved state is applied to the UI and the
        // controller from the second call on.
        if (!isInitialized)
            isInitialized = true;
        else
        {
            if (useGlobalLock)
                RVC.SetLockItem(this);

            if (lockOnStart)
            {
                if(!available)
                    Lock();
                else
                    Unlock();
            }
            else
                Unlock();
        }
    }

    /// <summary>
    /// flag is the item's availability, so whichever overlay is used shows only while the item is
    /// locked.
    /// </summary>
    void UpdateLockUI(bool flag)
    {
        if (useGlobalLock)
        {
            if (RVC != null)
                RVC.UpdateLockUI(typeLock, flag);
        }
        else
        {
            if (localLockUI != null)
                localLockUI.SetActive(!flag);
            else
                Debug.LogWarning("Item's local LockUI not found!");
        }
    }

    public void ShowLockDialog()
    {
        if (RVC != null)
        {
            RVC.SetLockItem(this);

            if (typeLock == TypeOfLock.Simple)
            {
                RVC.ShowSimpleLockDialog();
            }
            else if (typeLock == TypeOfLock.Shop)
            {
                RVC.ShowShopLockDialog();
            }
        }
    }

    public void Unlock()
    {
        available = true;
        PlayerPrefs.SetInt("lockitem_" + itemIndex, 1);
        UpdateLockUI(available);

        // Drops the handler the controller adds for Simple items, so a video unlocks this item
        // once.
        AdMob.OnRewardedVideoShown -= Unlock;

        if (OnLockItemUnlock != null)
            OnLockItemUnlock();
    }

    public void Lock()
    {
        available = false;
        PlayerPrefs.SetInt("lockitem_" + itemIndex, 0);
        UpdateLockUI(available);
       
    }

    public virtual void Buy()
    {
        if (RVC.CanBuy(price))
        {
            // Spending passes no item index, so the price is deducted without a multiplier.
            RVC.AddCurrency(-price);
            Unlock();
        }
    }
}
