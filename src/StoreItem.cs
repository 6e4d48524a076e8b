/*
 * Shows one coin pack in the store and routes its button presses. Initialize must run first: it
 * stores the owning StoreGui and index and fills the coin and price labels from ConfigDatabase for
 * the chosen product. The generic buy button and selection then go back through that StoreGui,
 * while the fixed-amount buttons call Plugin_Miririo directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoreItem : MonoBehaviour, ISelectHandler
{
  public Products productToBuy;
  public Text priceText;
  public Text coinText;
  public EnabledPlatformTypes platformType = EnabledPlatformTypes.ALL;
  Plugin_Miririo plugin = new Plugin_Miririo();

  #region Private members
  private StoreGui storeGui;

  private int index;

  #endregion

  #region Helper methods

  public int Index
  {
    get { return index; }
  }

  #endregion

  public void Initialize(StoreGui storeGui, int index)
  {
    this.index = index;
    this.storeGui = storeGui;

    // Each listed product reads the same-named field from both the coin config and the price
    // config; any other value leaves the labels' existing text in place.
    switch (productToBuy)
    {
      case Products.SmallCoinPack300:
        coinText.text = ConfigDatabase.Instance.storeCoinsConfig.smallCoins_300.ToString();
        priceText.text = ConfigDatabase.Instance.storeCoinsPriceConfig.smallCoins_300.ToString();
        break;
      case Products.SmallCoinPack:
        coinText.text = ConfigDatabase.Instance.storeCoinsConfig.smallCoins.ToString();
        priceText.text = ConfigDatabase.Instance.storeCoinsPriceConfig.smallCoins.ToString();
        break;
      case Products.MediumCoinPack:
        coinText.text = ConfigDatabase.Instance.storeCoinsConfig.mediumCoins.ToString();
        priceText.text = ConfigDatabase.Instance.storeCoinsPriceConfig.mediumCoins.ToString();
        break;
      case Products.LargeCoinPack:
        coinText.text = ConfigDatabase.Instance.storeCoinsConfig.largeCoins.ToString();
        priceText.text = ConfigDatabase.Instance.storeCoinsPriceConfig.largeCoins.ToString();
        break;
      default:

        break;
    }
    // The suffix is appended after the switch, so it is added on every path, the default one
    // included.
    priceText.text += "元";
  }

  public void ButtonBuyPressed()
  {
    storeGui.PurchaseItem(productToBuy);
  }

  public void ButtonBuyPressed500()
  {
    plugin.Buy("Coin500",true);
    Plugin_Miririo.Event("StoreGui","Coin300");
  }
  public void ButtonBuyPressed1500()
  {
    plugin.Buy("Coin1500",true);
    Plugin_Miririo.Event("StoreGui","Coin1000");
  }
  public void ButtonBuyPressed4000()
  {
    plugin.Buy("Coin4000",true);
    Plugin_Miririo.Event("StoreGui","Coin3000");
  }
  public void ButtonBuyPressed10000()
  {
    plugin.Buy("Coin10000",true);
    Plugin_Miririo.Event("StoreGui","Coin9000");
  }

  public void Exchange() {
    // When Server_Miririo reports offline, only the failure flag is set and no exchange is
    // attempted.
    if (!Server_Miririo.IsOnline){
      Plugin_Miririo.OnceFailed=true;
      return;
    }
    Plugin_Miririo.Exchange();
  }
  public void OnSelect(BaseEventData eventData)
  {
    // Selection is forwarded only on the UNITY platform type; storeGui stays null until Initialize
    // has run.
    if (PlatformChecker.PlatformType == PlatformTypes.UNITY)
    {
      storeGui.ItemSelected(this);
    }
  }
}
