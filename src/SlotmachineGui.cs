/*
 * Runs the character slot machine panel: it shows the coin total, sets the machine to its
 * affordable or unaffordable mode, and handles a spin. A spin checks connectivity and funds,
 * charges the price, draws and saves a character, then runs a timed coroutine that shows the win
 * and restores the buttons. The drawn id is kept in a field so the coroutine can display it later.
 * Analytics events are logged on opening, on each spin press and for each paid spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SlotmachineGui : MenuPanel
{
    public StoreGui storeGui;
    public MenuPanel slotmachineCoinPopup;
    public Transform machineParent;
    public Machine machine;
    public UnityEngine.UI.Button menuButton;
    public UnityEngine.UI.Button addCoinButton;

    public UnityEngine.UI.Text coinsText;

    /// <summary>
    /// Raised when a paid spin starts rolling and when it stops, for listeners outside this panel.
    /// </summary>
    public static Action onVendingMachineRolling = () => { };
    public static Action onVendingMachineEnd = () => { };

    /// <summary>
    /// Set by AddRandomCharacter before Spin starts, and read by Spin when it shows the result.
    /// </summary>
    private CharacterId winnedCharacter;

    public override void OnOpened(Hashtable data)
    {
        base.OnOpened(data);
        RefreshCoins();

        InitMachine();

        AnalyticsManager.LogEvent("SlotmachinePressed", "totalCoins", "" + AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10));
    }

    private void RefreshCoins()
    {
        coinsText.text = coinpl.translate(SaveManager.Instance.GetTotalCollectedCoins());
    }

    private void InitMachine()
    {
        // Compares converted coins with the cost: 500 converted coins against a cost of 500 gives
        // 0, which counts as enough.
        int difference = coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()) - ConfigDatabase.Instance.slotmachineConfig.characterCost;
        if (difference < 0)
        {
            machine.SetNotEnoughCoins();
        }
        else
        {
            machine.SetEnoughCoins();
        }
    }

    private void AddRandomCharacter()
    {
        winnedCharacter = GetRandomCharacter();
        Logger.Log("Winned character: " + winnedCharacter.ToString());

        SaveManager.Instance.AddOwnedCharacter(winnedCharacter);
        // The won character also becomes the one in use.
        SaveManager.Instance.SetUsedCharacter(winnedCharacter);

        AnalyticsManager.LogEvent("CharacterSpinned", "characterId", winnedCharacter.ToString());
    }

    public void ButtonMoreCoinsPressed()
    {
        Hashtable data = new Hashtable(1);
        this.MenuSystem.guiLayer.OpenPanel(storeGui, data);
    }

    public void ButtonSpinPressed()
    {
        // Nothing is charged or logged while offline.
        if (!Server_Miririo.IsOnline)
        {
            MenuSystem.ShowNoConnectionDialog();
            return;
        }
        Plugin_Miririo.Event("SlotMachine", "ButtonSpinPressed");
        int totalCoins = SaveManager.Instance.GetTotalCollectedCoins();

        int price = ConfigDatabase.Instance.slotmachineConfig.characterCost;
        Dictionary<string, string> dict = new Dictionary<string, string>();

        // Raw saved coins are compared with the price converted by SwitchToLockNumber, whereas the
        // popup's shortfall below uses converted coins against the plain price.
        bool haveCoins = totalCoins >= coinpl.SwitchToLockNumber(price);
        dict.Add("haveCoins", haveCoins ? "true" : "false");
        dict.Add("totalCoins", "" + AnalyticsManager.RoundDown(totalCoins, 10));
        AnalyticsManager.LogEvent("SpinPressed", dict);

        if (totalCoins < coinpl.SwitchToLockNumber(price))
        {
            int difference = Mathf.Abs(coinpl.SwitchToReallyNumber(totalCoins) - price);
            Hashtable data = new Hashtable();
            data.Add("difference", difference);

            this.MenuSystem.popupLayer.OpenPanel(slotmachineCoinPopup, data);
            Plugin_Miririo.Event("SlotMachine", "LackOfMoney");

            return;
        }

        // Buttons stay hidden for the six seconds of Spin, so a second spin cannot start during
        // the animation.
        HideButtons();

        // Coins are taken and the character saved before the animation, so both stay applied even
        // if Spin never finishes.
        SaveManager.Instance.ReduceCoins(price);

        AddRandomCharacter();

        RefreshCoins();

        StartCoroutine(Spin());

        PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.CharacterSpinned.ToString(), price);
    }

    IEnumerator Spin()
    {
        onVendingMachineRolling();

        machine.StartSpinning();
        // Three seconds of rolling, then the result is shown for three more before the machine is
        // reset.
        yield return new WaitForSeconds(3);

        machine.StopSpinning();
        onVendingMachineEnd();

        machine.ShowResult(winnedCharacter);

        yield return new WaitForSeconds(3);

        if (SaveManager.Instance.GetAllOwnedCharacters().Count == 2 && !SaveManager.Instance.IsRateItSuppressed())
        {
            
        }

        // Re-evaluates affordability with the reduced coin total, which may switch the machine
        // into its not-enough mode.
        InitMachine();

        ShowButtons();

        CheckForCollectEmAllAchievement();
    }

    /// <summary>
    /// Draws from the characters not yet owned, never Egg; once every one is owned, it draws from
    /// all non-Egg characters instead.
    /// </summary>
    private CharacterId GetRandomCharacter()
    {
        Database.CharacterEntry[] characters = Database.Instance.GetAllCharacters();

        List<CharacterId> characterIds = new List<CharacterId>();
        List<CharacterId> notOwnedCharacterIds = new List<CharacterId>();

        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i].id != CharacterId.Egg)
            {
                characterIds.Add(characters[i].id);
                notOwnedCharacterIds.Add(characters[i].id);
            }
        }

        List<CharacterId> ownedCharacters = SaveManager.Instance.GetAllOwnedCharacters();
        notOwnedCharacterIds.RemoveAll(ownedCharacters.Contains);
        if (notOwnedCharacterIds.Count == 0)
        {
            notOwnedCharacterIds = characterIds;
        }

        // A random column of row 1 in the server setting table supplies the index: with 4
        // candidates, a value of "2" picks the third, while a non-number or "7" falls back to a
        // random index from 0 to 3.
        string value = Server_Miririo.Online_GameSetting_List[1, UnityEngine.Random.Range(0, notOwnedCharacterIds.Count)];

        int index;
        if (!int.TryParse(value, out index) || index < 0 || index >= notOwnedCharacterIds.Count)
        {
            index = UnityEngine.Random.Range(0, notOwnedCharacterIds.Count);
        }

        return notOwnedCharacterIds[index];
    }

    private void HideButtons()
    {
        menuButton.gameObject.SetActive(false);
        machine.spinButton.gameObject.SetActive(false);
        addCoinButton.gameObject.SetActive(false);
    }

    private void ShowButtons()
    {
        menuButton.gameObject.SetActive(true);
        machine.spinButton.gameObject.SetActive(true);
        addCoinButton.gameObject.SetActive(true);
    }

    private void CheckForCollectEmAllAchievement()
    {
        // Every database entry is checked, Egg included, although the draw never yields Egg.
        Database.CharacterEntry[] characters = Database.Instance.GetAllCharacters();

        bool hasAll = true;
        foreach (Database.CharacterEntry ch in characters)
        {
            if (!SaveManager.Instance.HasOwnedCharacter(ch.id))
            {
                hasAll = false;
                break;
            }
        }

        if (hasAll)
        {
            Logger.Log("Achievement Unlocked: Collect 'em all!");
            PluginManager.Instance.GamePlatform.UnlockAchievement(Achievements.CollectEmAll.ToString(), null);

            AnalyticsManager.CheckedLogEvent("Achievement_CollectEmAll", null);
        }

    }
}
