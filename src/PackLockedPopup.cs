/*
 * Shows a locked level pack's star progress and lets the player unlock the pack early with coins.
 * OnOpened reads the pack number into a field, and the unlock button path reuses it. If the player
 * has enough coins, ButtonUnlockEarly deducts them and starts a store purchase. A successful
 * purchase records the unlocked pack, refreshes the level select screen and opens
 * PackUnlockedPopup. If coins are short, a coin popup is opened with the shortfall.
 */
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PackLockedPopup : MenuPanel
{
	public const string starsData = "stars";
	public const string collectedStarsData = "collectedStars";
	public const string levelPackNumberData = "levelPackNumber";

	public Text message;
	public Text starsText;

	public PackUnlockedPopup packUnlockedPopup;
	
	public NotEnoughCoinsPopup slotmachineCoinPopup;

	private int levelPackNumber;

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);

		// All three keys must be present as boxed ints, or the casts throw.
		int stars = (int)data[starsData];
		int collectedStarsCount = (int)data[collectedStarsData];
		levelPackNumber = (int)data[levelPackNumberData];

		string messageKey = LanguageManager.Instance.GetTextValue("StageSelect.PackLockedPopup.Message");

        string message="";
        // Only packs 1 and 2 get an extra price hint appended, and it matches the 5000-per-pack
        // cost below. Other packs get an empty suffix.
        if (levelPackNumber == 1)
        {
            message = "或者用5000金币提前解锁。";
        }
        else if (levelPackNumber == 2)
        {
            message = "或者用10000金币提前解锁。";
        }

		// The localized message receives the remaining star count. For example, 30 required and 12
		// collected gives 18.
		this.message.text = string.Format(messageKey, stars - collectedStarsCount) + message;
		this.starsText.text = string.Format("{0}/{1}", collectedStarsCount, stars);
	}

    #region 玩家支付金币的方式提前解锁
    public void ButtonUnlockEarly()
    {
        // Cost grows with the pack number: pack 1 costs 5000 and pack 2 costs 10000.
        if ((5000 * levelPackNumber) <= coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()))
        {
            // Coins are deducted here, before InitiatePurchase starts the store purchase.
            SaveManager.Instance.ReduceCoins(5000 *levelPackNumber);//消耗金币
            InitiatePurchase(levelPackNumber);
        }
        else {
            // In this branch coins are below the cost, so this equals cost minus coins. For
            // example, 3000 coins for pack 2 gives 7000.
            int difference = Mathf.Abs(coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()) - 5000 * levelPackNumber);

            Hashtable data = new Hashtable();
            data.Add("difference", difference);
            MenuSystem.popupLayer.OpenPanel(slotmachineCoinPopup, data);
        }
    }
    #endregion

    private void InitiatePurchase(int packNumber)
    {
        Products product = Products.UnlockPack2;

        // Pack 1 maps to UnlockPack2 and pack 2 to UnlockPack3. Any other number returns before
        // the waiting blocker is shown.
        switch (packNumber)
        {
            case 1:
                product = Products.UnlockPack2;
                break;
            case 2:
                product = Products.UnlockPack3;
                break;
            default:
                return;
        }

        WaitingBlocker.Instance.ShowWaitingBlocker();
        PluginManager.Instance.Microtransactions.BuyProduct(product.ToString(), buyResult =>
        {
            // The blocker is hidden for both success and failure.
            WaitingBlocker.Instance.HideWaitingBlocker();
            if (buyResult.success)
            {
                Logger.Log("Purchase success!");
                // The callback uses the levelPackNumber field, not the packNumber argument.
                SaveManager.Instance.PurchaseLevelPack(levelPackNumber);

                AnalyticsManager.LogEvent("InAppSucceeded_" + product, null);

                ShowPackUnlockedPopup(levelPackNumber);
            }
            else
            {
                string error = LanguageManager.Instance.GetTextValue("Popup.Purchase.Failed");
                // Only on Amazon is the raw store error appended to the localized message.
                if(PlatformChecker.PlatformType == PlatformTypes.Amazon) error += "\n" + buyResult.error;
                MenuSystem.ShowPopupMessage(MessagePopup.IconType.Alert, error, 1, new Color[] {Color.green}, new string[] { LanguageManager.Instance.GetTextValue("Popup.Generic.Ok")}, (button) =>
                {
                    MenuSystem.popupLayer.CloseCurrent();
                });

                AnalyticsManager.LogEvent("InAppFailed_" + product, "error", buyResult.error);

            }
        });

    } 

    private void ShowPackUnlockedPopup(int packNumber)
    {
        Hashtable data = new Hashtable();

        // The name key is offset by one, so pack 1 reads "Stagepack.2".
        string packName = LanguageManager.Instance.GetTextValue("Stagepack." + (packNumber + 1));
        data.Add(PackUnlockedPopup.LevelPackNameData, packName);

        int neededStars = ConfigDatabase.Instance.progressConfig.levelpackRequirements[packNumber];
        data.Add(PackUnlockedPopup.NeededStarsData, neededStars);
        // PackUnlockedPopup only checks that this key exists, so the true value itself is not
        // read.
        data.Add(PackUnlockedPopup.WithoutStarsData, true);

		// The level select screen is refreshed before the popup opens, so it reflects the new
		// unlock.
		LevelSelectGui gui = FindObjectOfType<LevelSelectGui>();
		gui.RefreshSelf();

        MenuSystem.popupLayer.OpenPanel(packUnlockedPopup, data);
    }
}
