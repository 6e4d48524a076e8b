/*
 * Runs the store panel: it builds a scrolling row of purchasable items, fetches localized prices,
 * and carries out in-app purchases and the rewards they grant. While the panel is open, coroutines
 * keep updating the price and coin labels, and OnWillClose stops them all. Purchases go through a
 * connectivity check; if prices are still loading, the product is parked in pendingPurchase and
 * bought when the price callback arrives. Rewards either add coins or set a saved flag, after
 * which the item list is rebuilt so owned products drop out. Update also polls static flags from
 * Plugin_Miririo and Server_Miririo to grant coins from outside purchases and exchanges.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SmartLocalization;

#pragma warning disable 0162


public class StoreGui : MenuPanel
{
    /// <summary>
    /// Item prefabs; a prefab's position here is its Index, kept even when earlier prefabs are
    /// skipped, and ItemSelected scrolls by it.
    /// </summary>
    public StoreItem[] storeItems;

    public Transform paddingForTV;
    public UnityEngine.UI.ScrollRect storeScroll;
    public Transform storeItemParent;

    public UnityEngine.UI.Text coinsText;

    public PackUnlockedPopup packUnlockedPopup;

    public Animator offerWallButtonAnimator;

    /// <summary>
    /// Live instances and TV padding, tracked so ClearItems can destroy them before a rebuild.
    /// </summary>
    private LinkedList<StoreItem> spawnedStoreItems = new LinkedList<StoreItem>();
    private LinkedList<Transform> paddingItems = new LinkedList<Transform>();

    /// <summary>
    /// Formatted prices keyed by product name, with the first price per key kept; empty means not
    /// yet fetched or the fetch failed.
    /// </summary>
    private Dictionary<string, string> productPrices = new Dictionary<string, string>();
    private bool isPricesDownloading = false;

    private bool PricesDownloaded { get { return productPrices.Count > 0; } }

    /// <summary>
    /// Holds at most one product waiting for prices; a later request replaces an earlier one.
    /// </summary>
    private Products? pendingPurchase = null;

    void Update()
    {
        // Each flag is cleared before it is handled, so its reward runs once per set, on a frame
        // in which this panel is active.
        if (Plugin_Miririo.OnceSuccessful)
        {
            Plugin_Miririo.OnceSuccessful = false;
            // Each known product id adds its own fixed coin amount and logs an event; unknown ids
            // grant nothing.
            switch (Plugin_Miririo.WorkingPid)
            {
                case "Coin500":
                    AddCoins(300);
                    Plugin_Miririo.Event("StoreGui", "SuccessCoin300");
                    break;
                case "Coin1500":
                    AddCoins(1500);
                    Plugin_Miririo.Event("StoreGui", "SuccessCoin1500");
                    break;
                case "Coin4000":
                    AddCoins(3000);
                    Plugin_Miririo.Event("StoreGui", "SuccessCoin3000");
                    break;
                case "Coin10000":
                    AddCoins(9000);
                    Plugin_Miririo.Event("StoreGui", "SuccessCoin9000");
                    break;
            }
        }
        if (Plugin_Miririo.OnceFailed)
        {
            Plugin_Miririo.OnceFailed = false;
            // Offline failures get the connection dialog instead of the failure message.
            if (!Server_Miririo.IsOnline)
            {
                MenuSystem.ShowNoConnectionDialog();
                return;
            }
            Plugin_Miririo.Message("兑换失败");
            return;
        }
        if (Plugin_Miririo.OneExchange)
        {
            print("Server_Miririo.reward_num=" + Server_Miririo.reward_num);
            Plugin_Miririo.OneExchange = false;
            // int.Parse throws on a non-numeric reward_num; after granting, both reward fields are
            // set to "-1".
            AddCoins(int.Parse(Server_Miririo.reward_num));
            Server_Miririo.reward_num = "-1";
            Server_Miririo.reward_type = "-1";
        }
    }

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);

        // Items are rebuilt on every open, so ownership changes since the last visit are
        // reflected.
        RefreshItems();
        RefreshCoins();

        // Prices are requested only while none are cached; UpdatePrices copies them into the items
        // once they arrive.
        RequestItemPrices();

        StartCoroutine(UpdatePrices());
        StartCoroutine(UpdateCoins());
        StartCoroutine(CheckForCompletedOffers());

        AnalyticsManager.LogEvent("StorePressed", "totalCoins", "" + AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10));
        // Resets the scroll one frame later as well as in CreateItems.
        StartCoroutine(SetScrollToZero());
    }

    IEnumerator SetScrollToZero()
    {
        yield return null;
        storeScroll.horizontalNormalizedPosition = 0.0f;
    }

    public override void OnWillClose()
    {
        base.OnWillClose();
        // Also ends the endless price and coin loops started in OnOpened.
        StopAllCoroutines();
    }


    private void RequestItemPrices()
    {
        if (productPrices.Count > 0)
        {
            return;
        }

        string[] productsToBuy = new string[] {
            Products.SmallCoinPack.ToString(),
            Products.MediumCoinPack.ToString(),
            Products.LargeCoinPack.ToString(),
            Products.UnlockPack2.ToString(),
            Products.RemoveAds.ToString(),
            Products.FreeCheckpoints.ToString(),
            Products.UnlockPack3.ToString()
        };

        // Marks the request in flight; PurchaseItem defers purchases while this is true.
        isPricesDownloading = true;
        Logger.Log("StoreGUI: Requesting product prices");
        PluginManager.Instance.Microtransactions.RequestProductData(
            productsToBuy,
            productResult =>
            {
                Logger.Log("StoreGUI: Prices arrived, success: " + productResult.success);

                isPricesDownloading = false;
                // On failure nothing is cached, so the next open requests prices again; a pending
                // purchase still proceeds below.
                if (productResult.success)
                {
                    foreach (ProductData pd in productResult.result)
                    {
                        // The store's product id is mapped back to a product name so keys match
                        // the Products.ToString() lookups in UpdatePrices.
                        string itemId = PluginManager.Instance.Microtransactions.GetProductName(pd.ProductId);
                        string itemPrice = pd.FormattedPrice;

                        if (!productPrices.ContainsKey(itemId))
                        {
                            productPrices.Add(itemId, itemPrice);
                        }
                    }
                }

                // If purchite was called earlier but prices were not known, make purchase now
                if (pendingPurchase != null)
                {
                    Logger.Log("StoreGUI: Pending purchase: " + pendingPurchase.ToString());
                    InitiatePurchase((Products)pendingPurchase);
                }
            }
        );
    }

    public void ButtonOfferWall()
    {
        // The blocker covers the screen until the connectivity check answers.
        WaitingBlocker.Instance.ShowWaitingBlocker();
        InternetChecker.Instance.IsConnected(
            connected =>
            {
                WaitingBlocker.Instance.HideWaitingBlocker();
                if (connected)
                {
                    AdvertManager.Instance.LaunchOfferWall("coin");
                    AnalyticsManager.LogEvent("OfferWallButtonPressed");
                }
                else
                {
                    MenuSystem.ShowNoConnectionDialog();
                    AnalyticsManager.LogEvent("NoInternetConnection");
                }
            }
        );
    }

    IEnumerator UpdatePrices()
    {
        while (true)
        {
            // Items whose product has no cached price keep their current text; a rebuilt item
            // picks up its price within 1.2 seconds.
            foreach (StoreItem item in spawnedStoreItems)
            {
                if (productPrices.ContainsKey(item.productToBuy.ToString()))
                {
                    item.priceText.text = productPrices[item.productToBuy.ToString()];
                }
            }
            yield return new WaitForSeconds(1.2f);
        }
    }
    IEnumerator CheckForCompletedOffers()
    {
        yield return new WaitForSeconds(5.0f);
    }

    /// <summary>
    /// Refreshes the label every second, so coins granted elsewhere appear while the store is open.
    /// </summary>
    IEnumerator UpdateCoins()
    {
        while (true)
        {
            RefreshCoins();
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void CreateItems()
    {
        // TV builds get one padding element before the items and one after them.
        if (PlatformChecker.PlatformType == PlatformTypes.ForTvs)
        {
            Transform padding = Instantiate(paddingForTV);
            padding.transform.SetParent(storeItemParent);
            padding.transform.localPosition = Vector3.zero;
            padding.transform.localScale = Vector3.one;

            paddingItems.AddLast(padding);
        }

        for (int i = 0; i < storeItems.Length; i++)
        {
            // Items for other platforms are skipped, except in the simulator, where every item is
            // built.
            if (!EnabledPlatformType.ValidPlatform(storeItems[i].platformType))
            {
                if (PlatformChecker.PlatformType != PlatformTypes.Simulator)
                {
                    continue;
                }
            }

            StoreItem go = CreateItem(storeItems[i], i);
            if (go != null)
            {
                // The first item created becomes the initial selection and receives EventSystem
                // focus; ClearItems resets this so each rebuild picks again.
                if (initiallySelected == null || initiallySelected.Length == 0)
                {
                    initiallySelected = new GameObject[] { go.gameObject };
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(go.gameObject);
                }
            }
        }

        if (PlatformChecker.PlatformType == PlatformTypes.ForTvs)
        {
            Transform padding = Instantiate(paddingForTV);
            padding.transform.SetParent(storeItemParent);
            padding.transform.localPosition = Vector3.zero;
            padding.transform.localScale = Vector3.one;

            paddingItems.AddLast(padding);
        }

        storeScroll.horizontalNormalizedPosition = 0.0f;
    }

    private StoreItem CreateItem(StoreItem itemPrefab, int index)
    {
        // Products already owned return null and are left out: pack 1 for UnlockPack2, pack 2 for
        // UnlockPack3, and RemoveAds also once the bonus removal was given.
        if (itemPrefab.productToBuy == Products.UnlockPack2 && SaveManager.Instance.IsLevelPackUnlocked(1))
        {
            return null;
        }

        if (itemPrefab.productToBuy == Products.UnlockPack3 && SaveManager.Instance.IsLevelPackUnlocked(2))
        {
            return null;
        }
        if (itemPrefab.productToBuy == Products.RemoveAds)
        {
            if (SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven())
            {
                return null;
            }
        }
        if (itemPrefab.productToBuy == Products.FreeCheckpoints && SaveManager.Instance.IsFreeCheckpointsGranted())
        {
            return null;
        }

        StoreItem go = Instantiate(itemPrefab);
        go.transform.SetParent(storeItemParent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        // The prefab's array index is passed along as the item's Index.
        go.Initialize(this, index);

        spawnedStoreItems.AddLast(go);

        return go;
    }

    private void ClearItems()
    {
        foreach (StoreItem item in spawnedStoreItems)
        {
            Destroy(item.gameObject);
        }
        foreach (Transform padding in paddingItems)
        {
            Destroy(padding.gameObject);
        }

        paddingItems.Clear();
        spawnedStoreItems.Clear();

        initiallySelected = null;
    }

    private void RefreshCoins()
    {
        coinsText.text = coinpl.translate(SaveManager.Instance.GetTotalCollectedCoins());
    }

    private void RefreshItems()
    {
        ClearItems();
        CreateItems();
    }

    public void PurchaseItem(Products product)
    {
        Logger.Log("StoreGUI: PurchaseItem: " + product.ToString());
        WaitingBlocker.Instance.ShowWaitingBlocker();

        InternetChecker.Instance.IsConnected(
            connected =>
            {
                WaitingBlocker.Instance.HideWaitingBlocker();
                if (connected)
                {
                    // While prices load, the purchase is parked and the blocker is shown again
                    // until the price callback starts it.
                    if (isPricesDownloading)
                    {
                        Logger.Log("StoreGUI: Prices still downloading, pendingPurchase: " + product.ToString());
                        pendingPurchase = product;
                        WaitingBlocker.Instance.ShowWaitingBlocker();
                    }
                    else
                    {
                        Logger.Log("StoreGUI: Prices downloaded initiating purchase: " + product);
                        InitiatePurchase(product);
                    }
                }
                else
                {
                    MenuSystem.ShowNoConnectionDialog();
                    AnalyticsManager.LogEvent("NoInternetConnection");
                }
            }
        );
    }

    private void InitiatePurchase(Products product)
    {
        // Cleared first, so a deferred purchase is not started a second time.
        pendingPurchase = null;

        Logger.Log("Store GUI Initiate Purchase: " + product.ToString());
        WaitingBlocker.Instance.ShowWaitingBlocker();
        bool autoConsume = false;
        // Only the three coin packs are bought with autoConsume set.
        if ((product == Products.SmallCoinPack) || (product == Products.MediumCoinPack) || (product == Products.LargeCoinPack))
        {
            autoConsume = true;
        }
        Logger.Log("Store GUI Buyproduct Autoconsume: " + autoConsume);
        PluginManager.Instance.Microtransactions.BuyProduct(
            product.ToString(), autoConsume,
            buyResult =>
            {
                Logger.Log("Store GUI BuyResult: " + buyResult.success);
                WaitingBlocker.Instance.HideWaitingBlocker();
                if (buyResult.success)
                {
                    Logger.Log("Purchase success!");

                    // Pack numbers here are one less than the product's number: UnlockPack2
                    // unlocks pack 1.
                    switch (product)
                    {
                        case Products.UnlockPack2:
                            UnlockPack(1);
                            break;

                        case Products.UnlockPack3:
                            UnlockPack(2);
                            break;

                        case Products.RemoveAds:
                            RemoveAds();
                            break;

                        case Products.SmallCoinPack:
                            AddCoins(ConfigDatabase.Instance.storeCoinsConfig.smallCoins);
                            break;

                        case Products.MediumCoinPack:
                            AddCoins(ConfigDatabase.Instance.storeCoinsConfig.mediumCoins);
                            break;

                        case Products.LargeCoinPack:
                            AddCoins(ConfigDatabase.Instance.storeCoinsConfig.largeCoins);
                            break;

                        case Products.FreeCheckpoints:
                            GrantFreeCheckpoints();
                            break;

                        default:
                            break;
                    }

                    AnalyticsManager.LogEvent("InAppSucceeded_" + product);
                }
                else
                {
                    string text = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");
                    // The store's error text is appended to the message only on Android.
                    if (PlatformChecker.PlatformType == PlatformTypes.Android)
                    {
                        text += "\n" + buyResult.error;
                    }

                    MenuSystem.ShowPopupMessage(
                        MessagePopup.IconType.Alert,
                        text,
                        1,
                        new Color[1] { Color.green },
                        new string[1] { LanguageManager.Instance.GetTextValue("Popup.Generic.Ok") },
                        button => { MenuSystem.popupLayer.CloseCurrent(); }
                    );

                    AnalyticsManager.LogEvent("InAppFailed_" + product, "error", buyResult.error);
                }
            }
        );
    }

    private void RemoveAds()
    {
        SaveManager.Instance.SetRemoveAdsPurchased(true);

        string message = LanguageManager.Instance.GetTextValue("Popup.Purchase.Success");
        string okButtonText = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
        MenuSystem.ShowPopupMessage(
            MessagePopup.IconType.Info,
            message,
            1,
            new[] { Database.Instance.GetColor(ColorType.ButtonGreen) },
            new[] { okButtonText },
            index => { MenuSystem.popupLayer.CloseCurrent(); }
        );

        // Rebuilding the list removes the RemoveAds item now that it is owned.
        RefreshItems();
    }

    private void GrantFreeCheckpoints()
    {
        SaveManager.Instance.SetFreeCheckpoints(true);
        // Also marks the bonus ad removal as given, which hides the RemoveAds item on the rebuild
        // below.
        SaveManager.Instance.SetBonusRemoveAdsGiven(true);

        string message = LanguageManager.Instance.GetTextValue("Popup.Purchase.Success");
        string okButtonText = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
        MenuSystem.ShowPopupMessage(
            MessagePopup.IconType.Info,
            message,
            1,
            new[] { Database.Instance.GetColor(ColorType.ButtonGreen) },
            new[] { okButtonText },
            index => { MenuSystem.popupLayer.CloseCurrent(); }
        );

        RefreshItems();
    }

    private void AddCoins(int amount)
    {
        // Coins are saved before the popup is shown, and the analytics counter grows by the same
        // amount.
        SaveManager.Instance.AddCoinsOutsideOfStage(amount);
        RefreshCoins();

        string message = string.Format(LanguageManager.Instance.GetTextValue("Store.Popup.CoinsBought.Message"), amount);
        string okButtonText = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
        MenuSystem.ShowPopupMessage(
            MessagePopup.IconType.Coins,
            message,
            1,
            new[] { Database.Instance.GetColor(ColorType.ButtonGreen) },
            new[] { okButtonText },
            index => { MenuSystem.popupLayer.CloseCurrent(); }
        );

        PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.CoinsPurchased.ToString(), amount);
    }

    private void UnlockPack(int packNumber)
    {
        SaveManager.Instance.PurchaseLevelPack(packNumber);

        Hashtable data = new Hashtable();

        // Pack names are keyed one above the pack number: pack 1 uses Stagepack.2.
        string packName = LanguageManager.Instance.GetTextValue("Stagepack." + (packNumber + 1));
        data.Add("levelPackName", packName);

        // levelpackRequirements is indexed by the pack number itself.
        int requirement = ConfigDatabase.Instance.progressConfig.levelpackRequirements[packNumber];
        data.Add("neededStars", requirement);
        data.Add("withoutStars", true);

        MenuSystem.popupLayer.OpenPanel(packUnlockedPopup, data);

        RefreshItems();
    }

    public void ItemSelected(StoreItem storeItem)
    {
        Logger.Log("Store Item selected index: " + storeItem.Index);

        // InverseLerp maps the index onto 0..1 and clamps: with 7 prefabs the range is 1 to 5, so
        // index 3 gives 0.5, index 0 gives 0 and index 6 gives 1.
        storeScroll.horizontalNormalizedPosition = Mathf.InverseLerp(1, storeItems.Length - 2, storeItem.Index);
    }

    public void AnimatinOfferWallOpen()
    {

    }
    public void AnimatinOfferWallHide()
    {

    }
}
