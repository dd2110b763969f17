/*
 * Drives the controllers through a machine built and started as the example host does, each test
 * seeding cleared preferences with a balance and a line count. Each test then asserts the texts,
 * button states, lights and saved values that follow. Timed behaviour is checked by advancing the
 * shared clock with PassTime, which resumes the waiting coroutines. The clock is never reset, so
 * tests measure only time passed after their own actions.
 */
using System.Linq;
using Extensions;
using UnityEngine;
using Xunit;

// The stand-in's clock and PlayerPrefs are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, then the rules they rest on, through the machine as example/ builds and starts it.
/// </summary>
public class MachineTests {
    /// <summary>
    /// Preferences are cleared and seeded before Build and Start, so the values the controllers
    /// load on starting are these and not those saved by an earlier test.
    /// </summary>
    private static Machine StartMachine(int tokens, int lines = 1) {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("tokens", tokens);
        PlayerPrefs.SetInt("numberOfLinesSelected", lines);
        var machine = Machine.Build();
        machine.Start();
        return machine;
    }

    [Fact]
    public void BetStepsThroughItsBands() {
        var bet = StartMachine(1000).betController;
        // From the starting bet of 5, eight raises step through these bands; at 200 on one line
        // the total is 200 and the multiplier 200 / 5 = 40.
        Assert.Equal(new[] { 10, 15, 20, 25, 50, 75, 100, 200 }, Enumerable.Range(0, 8).Select(i => {
            bet.BetUp();
            return bet.currentBet;
        }));
        Assert.Equal("<color=white>TOTAL:</color> 200", bet.totalText.text);
        Assert.Equal(40, bet.multiplier);
        // Eight lowerings retrace the bands back down to 5.
        Assert.Equal(new[] { 100, 75, 50, 25, 20, 15, 10, 5 }, Enumerable.Range(0, 8).Select(i => {
            bet.BetDown();
            return bet.currentBet;
        }));
        Assert.Equal("<color=white>BET:</color> 5", bet.betText.text);
    }

    [Fact]
    public void LinesAreSavedAndRestored() {
        // Three raises and one lowering from one line leave three lines and three lit lamps.
        var machine = StartMachine(1000);
        machine.betController.IncreaseLines();
        machine.betController.IncreaseLines();
        machine.betController.IncreaseLines();
        machine.betController.DecreaseLines();
        Assert.Equal("<color=white>LINES:</color> 3", machine.betController.linesText.text);
        Assert.Equal("11100", Machine.Lit(machine.lightController.betLights));
        // Preferences are not cleared, so this second machine reads back the saved line count and
        // relights three lamps.
        var restored = Machine.Build();
        restored.Start();
        Assert.Equal(3, restored.betController.numberOfLinesSelected);
        Assert.Equal("11100", Machine.Lit(restored.lightController.betLights));
    }

    [Fact]
    public void ChosenPaylinesFlashForASecond() {
        var machine = StartMachine(1000);
        // Showing three lines lights the first three paylines; one second of game time turns them
        // all off again.
        machine.betLineController.ShowLines(3);
        Assert.Equal("11100", Machine.Lit(machine.lightController.betLines));
        MonoBehaviour.PassTime(1);
        Assert.Equal("00000", Machine.Lit(machine.lightController.betLines));
    }

    [Fact]
    public void LockGreysTheBetButtonsAndUnlockRestoresThem() {
        var bet = StartMachine(1000).betController;
        var buttons = new[] { bet.betUpButton, bet.betDownButton, bet.moreLinesButton, bet.fewerLinesButton };
        bet.DisableButtons();
        Assert.All(buttons, button => Assert.False(button.interactable));
        bet.EnableButtons();
        // At the lowest bet and one line, bet down and fewer lines stay grey after unlocking.
        Assert.Equal(new[] { true, false, true, false }, buttons.Select(button => button.interactable));
    }

    [Fact]
    public void BonusPaysAndCountsDownFourHours() {
        // From a zero balance the bonus pays 500 and greys its button while it counts down.
        var machine = StartMachine(0);
        var bonus = machine.bonusController;
        bonus.OpenedBonus();
        Assert.Equal(500, machine.tokenController.tokens);
        Assert.False(bonus.bonusButton.interactable);
        // The wait is the remaining time as a float, which rounds up to 4 hours when the routine
        // starts within half a millisecond of the collection.
        Assert.Matches("^Bonus in 0(3:59:59|4:00:00)$", bonus.bonusText.text);
        // Four hours of game time end the countdown and re-enable the button.
        MonoBehaviour.PassTime(4 * 3600);
        Assert.True(bonus.bonusButton.interactable);
        Assert.Equal("COLLECT BONUS", bonus.bonusText.text);
    }

    [Fact]
    public void WinIsSavedAndCanCoverARaise() {
        // With 5 tokens on one line, the raise to 10 is not covered; a win of 5 at multiplier 1
        // brings the balance to 10, saves it and re-enables the raise.
        var machine = StartMachine(5);
        Assert.False(machine.betController.betUpButton.interactable);
        machine.tokenController.TokensWon(5, "WIN", 1);
        Assert.Equal(10, PlayerPrefs.GetInt("tokens"));
        Assert.Equal("<color=white>TOKENS:</color> 10", machine.tokenController.tokensText.text);
        Assert.Equal("<color=white>WIN:</color> 5", machine.tokenController.winText.text);
        Assert.True(machine.betController.betUpButton.interactable);
    }

    [Fact]
    public void PayoutPlaysPayoutAndSmallWin() {
        // The payout sound starts Payout and SmallWin but not ReelSpinning.
        var audio = StartMachine(0).audioController;
        audio.PlayPayoutSound();
        Assert.True(audio.Payout.isPlaying && audio.SmallWin.isPlaying);
        Assert.False(audio.ReelSpinning.isPlaying);
    }

    [Fact]
    public void RaiseNeedsTheNextStepOnEveryLine() {
        var bet = StartMachine(75, 3).betController;
        bet.BetUp();
        bet.BetUp();
        bet.BetUp();
        // (20 + 5) * 3 = 75 is covered; (25 + 25) * 3 = 150 is not.
        Assert.True(bet.betUpButton.interactable);
        bet.BetUp();
        Assert.False(bet.betUpButton.interactable);
    }

    [Fact]
    public void LinesAreCappedAtFiveAndByTheBalance() {
        // Five lines cannot be raised further; with 10 tokens, two lines at 5 cost 10, and a third
        // would need 15.
        Assert.False(StartMachine(1000, 5).betController.moreLinesButton.interactable);
        var bet = StartMachine(10).betController;
        bet.IncreaseLines();
        Assert.False(bet.moreLinesButton.interactable);
    }

    [Fact]
    public void BetStopsAtTheTopBand() {
        // From 900,000 one raise lands on the top band, 1,000,000, greying the button; a further
        // direct call leaves the total at 2 × 1,000,000.
        var bet = StartMachine(10000000, 2).betController;
        bet.currentBet = 900000;
        bet.BetUp();
        Assert.False(bet.betUpButton.interactable);
        bet.BetUp();
        Assert.Equal("<color=white>TOTAL:</color> 2,000,000", bet.totalText.text);
        // Groups of three digits use commas whatever the culture.
        Assert.Equal("1,234,567", 1234567.ToCommaNumberString());
    }

    [Fact]
    public void BonusStaysGreyWhileReelsSpin() {
        // A reel still spinning when the countdown ends keeps the bonus button grey.
        var machine = StartMachine(0);
        machine.bonusController.OpenedBonus();
        machine.gameController.spinnersGoing = 1;
        MonoBehaviour.PassTime(4 * 3600);
        Assert.False(machine.bonusController.bonusButton.interactable);
    }

    [Fact]
    public void PauseStopsTheCountdownAndResumeRestartsIt() {
        // Start's OnApplicationPause(false) is skipped, so this pause is the one that counts.
        var bonus = StartMachine(0).bonusController;
        bonus.OpenedBonus();
        // While paused, ten seconds leave the countdown text unchanged; after resuming, ten
        // seconds change it.
        bonus.OnApplicationPause(true);
        var paused = bonus.bonusText.text;
        MonoBehaviour.PassTime(10);
        Assert.Equal(paused, bonus.bonusText.text);
        bonus.OnApplicationPause(false);
        var resumed = bonus.bonusText.text;
        MonoBehaviour.PassTime(10);
        Assert.NotEqual(resumed, bonus.bonusText.text);
    }
}
