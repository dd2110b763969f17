/*
 * Runs a timed bonus. Collecting it grants 500 tokens and stores the current UTC time in
 * PlayerPrefs. The button then stays disabled, showing a countdown, until four hours after that
 * time. Enable reads the stored time, which defaults to DateTime.MinValue so a first run can
 * collect at once, and starts BonusStateUpdater. BonusStateUpdater disables the button, starts
 * CountDown and waits out the remaining time in real seconds. Coroutines stop on disable and pause
 * and restart on resume.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BonusController : MonoBehaviour {
    public Button bonusButton;
    public Text bonusText;
    public TokenController tokenController;
    public GameController gameController;
    private string lastOpenedString;
    private DateTime lastOpenedDateTime;
    private bool startup = true;

    private void OnEnable() {
        Enable();
    }

    private void OnDisable() {
        StopAllCoroutines();
    }

    public void OnApplicationPause(bool paused) {
        // The first pause callback is skipped, since OnEnable has already started the updater.
        if (startup) {
            startup = false;
            return;
        }

        if (paused) {
            StopAllCoroutines();
        }
        else {
            Enable();
        }
    }

    public void OpenedBonus() {
        tokenController.TokensWon(500, "COLLECTED", 1);
        lastOpenedDateTime = DateTime.UtcNow;
        lastOpenedString = lastOpenedDateTime.ToString("G");
        PlayerPrefs.SetString("lastOpenedBonus", lastOpenedString);
        PlayerPrefs.Save();
        StartCoroutine("BonusStateUpdater");
    }

    public void Enable() {
        lastOpenedString = PlayerPrefs.GetString("lastOpenedBonus", DateTime.MinValue.ToString("G"));
        lastOpenedDateTime = DateTime.Parse(lastOpenedString);
        StartCoroutine("BonusStateUpdater");
    }

    private IEnumerator BonusStateUpdater() {
        if (lastOpenedDateTime.AddHours(4) > DateTime.UtcNow) {
            bonusButton.interactable = false;
            var seconds = (float)(lastOpenedDateTime.AddHours(4) - DateTime.UtcNow)
                .TotalSeconds;
            StartCoroutine(CountDown(seconds));
            yield return new WaitForSecondsRealtime(seconds);
        }

        // The button is re-enabled only while no reels are spinning.
        if (gameController.spinnersGoing == 0) {
            bonusButton.interactable = true;
        }

        bonusText.text = "COLLECT BONUS";
    }

    private IEnumerator CountDown(float seconds) {
        while (!bonusButton.interactable) {
            // seconds drops by one per real second, so 3600.4 shows Bonus in 01:00:00. The loop
            // ends only once the button becomes interactable.
            var timeSpan = TimeSpan.FromSeconds(seconds--);
            var buttonText = string.Format("Bonus in {0:D2}:{1:D2}:{2:D2}",
                timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            if (timeSpan.Hours == 0 && timeSpan.Minutes == 0 && timeSpan.Seconds <= 0) {
                buttonText = "COLLECT BONUS";
            }

            bonusText.text = buttonText;

            yield return new WaitForSecondsRealtime(1f);
        }
    }
}
