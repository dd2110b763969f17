/*
 * Keeps the per-line bet and the number of paylines in step with the token balance and the
 * on-screen labels. Each change goes through BetUp, BetDown, IncreaseLines or DecreaseLines, which
 * refresh the labels and then work out which of the four buttons may be pressed. The result is
 * stored in private flags as well as on the buttons. DisableButtons greys out every button, and
 * EnableButtons restores them from those stored flags without re-checking the balance, so
 * UpdateButtonStates must have run since the balance last changed. The selected line count is
 * saved with PlayerPrefs and replayed on Start.
 */
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BetController : MonoBehaviour {
    public Text betText;
    public Text linesText;
    public Text totalText;
    public Button betUpButton;
    public Button betDownButton;
    public Button moreLinesButton;
    public Button fewerLinesButton;

    public TokenController tokenController;
    public LightController lightController;
    public BetLineController betLineController;
    private bool BetDownInteractable;
    private bool FewerLinesInteractable;

    public int currentBet = 5;
    private bool BetUpInteractable;
    private bool MoreLinesInteractable;
    public int numberOfLinesSelected = 1;
    public int multiplier = 1;

    private void Start() {
        // The balance is loaded before the lines are replayed. IncreaseLines is then called once
        // per extra line, so each step re-saves the count and refreshes the lights; a saved value
        // of 3 gives two calls, 1 to 2 and then 2 to 3.
        var numberOfLinesToLoad = PlayerPrefs.GetInt("numberOfLinesSelected", 1);
        tokenController.LoadTokensFromDisk();
        while (--numberOfLinesToLoad > 0) {
            IncreaseLines();
        }
    }

    private void OnEnable() {
        // The balance is reloaded before the button states are computed, because every
        // affordability check compares against tokenController.tokens.
        tokenController.LoadTokensFromDisk();
        UpdateCurrentBetText();
        UpdateButtonStates();
        betLineController.ShowLines(numberOfLinesSelected);
    }

    public void DisableButtons() {
        betUpButton.interactable = false;
        betDownButton.interactable = false;
        moreLinesButton.interactable = false;
        fewerLinesButton.interactable = false;
    }

    public void EnableButtons() {
        betUpButton.interactable = BetUpInteractable;
        betDownButton.interactable = BetDownInteractable;
        moreLinesButton.interactable = MoreLinesInteractable;
        fewerLinesButton.interactable = FewerLinesInteractable;
    }

    public void BetUp() {
        IncrementBet();
        UpdateButtonStates();
    }

    public void BetDown() {
        DecrementBet();
        UpdateButtonStates();
    }

    public void IncreaseLines() {
        // The pre-increment saves the new count. No range check is made here, so the 1 to 5 range
        // depends on the button states that UpdateButtonStates set.
        PlayerPrefs.SetInt("numberOfLinesSelected", ++numberOfLinesSelected);
        PlayerPrefs.Save();
        UpdateCurrentBetText();
        UpdateButtonStates();
        lightController.BetLightUp();
        betLineController.ShowLines(numberOfLinesSelected);
    }

    public void DecreaseLines() {
        PlayerPrefs.SetInt("numberOfLinesSelected", --numberOfLinesSelected);
        PlayerPrefs.Save();
        UpdateCurrentBetText();
        UpdateButtonStates();
        lightController.BetLightDown();
        betLineController.ShowLines(numberOfLinesSelected);
    }

    /// <summary>
    /// Each check sets the live button and also stores its result for EnableButtons to restore
    /// after DisableButtons.
    /// </summary>
    public void UpdateButtonStates() {
        if (CanIncrementBet()) {
            BetUpInteractable = true;
            betUpButton.interactable = true;
        }
        else {
            BetUpInteractable = false;
            betUpButton.interactable = false;
        }

        if (CanDecrementBet()) {
            BetDownInteractable = true;
            betDownButton.interactable = true;
        }
        else {
            BetDownInteractable = false;
            betDownButton.interactable = false;
        }

        if (CanIncrementLines()) {
            MoreLinesInteractable = true;
            moreLinesButton.interactable = true;
        }
        else {
            MoreLinesInteractable = false;
            moreLinesButton.interactable = false;
        }

        if (CanDecrementLines()) {
            FewerLinesInteractable = true;
            fewerLinesButton.interactable = true;
        }
        else {
            FewerLinesInteractable = false;
            fewerLinesButton.interactable = false;
        }
    }

    private void UpdateCurrentBetText() {
        betText.text = "<color=white>BET:</color> " + currentBet.ToCommaNumberString();
        linesText.text = "<color=white>LINES:</color> " + numberOfLinesSelected;
        // TOTAL is the per-line bet times the line count, for example 25 × 3 = 75.
        totalText.text = "<color=white>TOTAL:</color> " +
                         (currentBet * numberOfLinesSelected).ToCommaNumberString();
    }

    /// <summary>
    /// The step grows with the bet: 5 steps to 25, then 25 steps to 100, then 100 steps to 1000,
    /// and so on up to 1,000,000. At 1,000,000 or above no branch matches and the bet is left
    /// unchanged.
    /// </summary>
    private void IncrementBet() {
        if (currentBet < 25) {
            currentBet += 5;
        }
        else if (currentBet < 100) {
            currentBet += 25;
        }
        else if (currentBet < 1000) {
            currentBet += 100;
        }
        else if (currentBet < 10000) {
            currentBet += 1000;
        }
        else if (currentBet < 100000) {
            currentBet += 10000;
        }
        else if (currentBet < 1000000) {
            currentBet += 100000;
        }

        // multiplier counts units of the base bet of 5; a bet of 75 gives 15.
        multiplier = currentBet / 5;

        UpdateCurrentBetText();
    }

    /// <summary>
    /// Mirrors IncrementBet with strict greater-than tests, so a boundary value drops by the
    /// smaller step and retraces the upward path: 1000 goes to 900 and 100 goes to 75.
    /// </summary>
    private void DecrementBet() {
        if (currentBet > 1000000) {
            currentBet -= 1000000;
        }
        else if (currentBet > 100000) {
            currentBet -= 100000;
        }
        else if (currentBet > 10000) {
            currentBet -= 10000;
        }
        else if (currentBet > 1000) {
            currentBet -= 1000;
        }
        else if (currentBet > 100) {
            currentBet -= 100;
        }
        else if (currentBet > 25) {
            currentBet -= 25;
        }
        else {
            currentBet -= 5;
        }

        multiplier = currentBet / 5;

        UpdateCurrentBetText();
    }

    /// <summary>
    /// Uses the same thresholds as IncrementBet. A raise is allowed only if the next bet times the
    /// selected lines fits the balance; a bet of 20 on 3 lines needs 25 × 3 = 75 tokens. Returns
    /// false at 1,000,000 or above.
    /// </summary>
    private bool CanIncrementBet() {
        if (currentBet < 25) {
            if ((currentBet + 5) * numberOfLinesSelected <= tokenController.tokens) {
                return true;
            }
        }
        else if (currentBet < 100) {
            if ((currentBet + 25) * numberOfLinesSelected <= tokenController.tokens) {
                return true;
            }
        }
        else if (currentBet < 1000) {
            if ((currentBet + 100) * numberOfLinesSelected <= tokenController.tokens) {
                return true;
            }
        }
        else if (currentBet < 10000) {
            if ((currentBet + 1000) * numberOfLinesSelected <= tokenController.tokens) {
                return true;
            }
        }
        else if (currentBet < 100000) {
            if ((currentBet + 10000) * numberOfLinesSelected <= tokenController.tokens) {
                return true;
            }
        }
        else if (currentBet < 1000000) {
            if ((currentBet + 100000) * numberOfLinesSelected <= tokenController.tokens) {
                return true;
            }
        }

        return false;
    }

    public bool CanDecrementBet() {
        // Lowering is allowed only while the bet is at least 10, so the final 5-token step down
        // never goes below 5.
        return currentBet >= 10;
    }

    private bool CanIncrementLines() {
        // A new line must stay within five lines and remain affordable at the current bet; a bet
        // of 50 on 2 lines needs 150 tokens to add a third.
        return numberOfLinesSelected < 5 && currentBet * (numberOfLinesSelected + 1) <= tokenController.tokens;
    }

    public bool CanDecrementLines() {
        return numberOfLinesSelected > 1;
    }
}
