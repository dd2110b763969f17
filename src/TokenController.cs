using Extensions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the token balance, saved after every win, and shows it with the last win.
/// </summary>
public class TokenController : MonoBehaviour {
    public Text tokensText;
    public Text winText;
    public BetController betController;
    public int tokens;

    public void LoadTokensFromDisk() {
        // A new player starts at 0 and collects the bonus, which is available at once.
        tokens = PlayerPrefs.GetInt("tokens", 0);
        UpdateTokensText();
    }

    /// <summary>
    /// The multiplier is the bet in units of 5 that BetController keeps; the bonus passes 1.
    /// </summary>
    public void TokensWon(int amount, string message, int multiplier) {
        var won = amount * multiplier;
        tokens += won;
        PlayerPrefs.SetInt("tokens", tokens);
        PlayerPrefs.Save();
        UpdateTokensText();
        winText.text = "<color=white>" + message + ":</color> " + won.ToCommaNumberString();
        // A larger balance can cover a raise that the old one could not.
        betController.UpdateButtonStates();
    }

    private void UpdateTokensText() {
        tokensText.text = "<color=white>TOKENS:</color> " + tokens.ToCommaNumberString();
    }
}
