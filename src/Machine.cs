/*
 * Drives the slot machine display: the price and shortfall texts, the spinner image, the ball
 * sprite of a result and the legacy rolling animation. Each setup call begins with ClearScreen,
 * which also stops the alternating-text coroutine, so at most one such loop runs at a time.
 * SetNotEnoughCoins starts that loop, which reads the saved coin total again on every pass.
 * StartSpinning and StopSpinning bracket the roll, and ShowResult fills in the won character
 * afterwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;

public class Machine : MonoBehaviour
{
    public Text infoText;
    public Text nameText;
    public Button spinButton;
    public CharacterSpinner spinner;
    public BallSpriteAnimation spawner;
    public ParticleSystem fireworksPrefab;

    /// <summary>
    /// Held so ClearScreen can stop the loop started by SetNotEnoughCoins.
    /// </summary>
    private IEnumerator changingTextCoroutine;
    /// <summary>
    /// Localized format strings, loaded when a mode is set; ChangingText reads both fields on every
    /// pass.
    /// </summary>
    private string haveCoins = string.Empty;
    private string dontHaveCoins = string.Empty;

    public void ClearScreen()
    {
        infoText.text = string.Empty;
        nameText.text = string.Empty;
        spinner.HideAll();
        spawner.Clear();
        if (changingTextCoroutine != null)
        {
            StopCoroutine(changingTextCoroutine);
        }
    }

    public void SetNotEnoughCoins()
    {
        ClearScreen();
        haveCoins = LanguageManager.Instance.GetTextValue("Slotmachine.Text.HaveCoins");
        dontHaveCoins = LanguageManager.Instance.GetTextValue("Slotmachine.Text.DontHaveCoins");
        infoText.text = string.Format(haveCoins, ConfigDatabase.Instance.slotmachineConfig.characterCost.ToString());
        spinButton.gameObject.SetActive(true);

        changingTextCoroutine = ChangingText();
        StartCoroutine(changingTextCoroutine);
    }

    public void SetEnoughCoins()
    {
        ClearScreen();
        haveCoins = LanguageManager.Instance.GetTextValue("Slotmachine.Text.HaveCoins");
        infoText.text = string.Format(haveCoins, ConfigDatabase.Instance.slotmachineConfig.characterCost.ToString());
        spinButton.gameObject.SetActive(true);
    }

    public void StartSpinning()
    {
        ClearScreen();
        spinner.StartSpinning();
        animation.Play("Slotmachine rolling");
    }

    public void StopSpinning()
    {
        spinner.StopSpinning();
        animation.Stop();
        // The rolling clip moves the machine, so its local pose is put back after stopping.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    public void ShowResult(CharacterId character)
    {
        spawner.Clear();
        spawner.Initialize(Database.Instance.GetBallPrefab(character).spriteResourceName);
        // The key is built from the enum name, so every CharacterId needs a matching
        // Character.Name entry.
        nameText.text = LanguageManager.Instance.GetTextValue("Character.Name." + character.ToString());
    }

    IEnumerator ChangingText()
    {
        while (true)
        {
            infoText.text = string.Format(haveCoins, ConfigDatabase.Instance.slotmachineConfig.characterCost.ToString());
            yield return new WaitForSeconds(2.5f);

            // The shortfall is shown as a positive count: with a cost of 500 and 320 converted
            // coins, difference is -180 and 180 is shown.
            int difference = coinpl.SwitchToReallyNumber(SaveManager.Instance.GetTotalCollectedCoins()) - ConfigDatabase.Instance.slotmachineConfig.characterCost;
            infoText.text = string.Format(dontHaveCoins, Mathf.Abs(difference).ToString());
            yield return new WaitForSeconds(2.5f);
        }
    }
}
