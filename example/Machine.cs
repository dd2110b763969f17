/*
 * Builds the machine by creating each controller, giving it fresh texts and buttons, linking the
 * controllers that call one another, and filling every AudioSource field of AudioController by
 * reflection. Start then sends the scene-start messages to the components array in its order. Run
 * maps a one-word command, with an optional integer, to a guarded button press, a direct call, a
 * clock advance or a message. It then reports the texts with their tags stripped, the buttons that
 * take clicks, the lamp patterns and the sources that played. Build must come first, since Send
 * walks components and only Build fills it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: builds and wires the machine's objects as the scene does, sends the
/// engine's messages and routes the button presses.
/// </summary>
public class Machine {
    public BetController betController = new BetController();
    public BetLineController betLineController = new BetLineController();
    public BonusController bonusController = new BonusController();
    public AudioController audioController = new AudioController();
    public TokenController tokenController = new TokenController();
    public LightController lightController = new LightController();
    public GameController gameController = new GameController();
    /// <summary>
    /// Set by Build; Send delivers each message to these in array order.
    /// </summary>
    public MonoBehaviour[] components;

    public static Machine Build() {
        var machine = new Machine();
        var bet = machine.betController;
        bet.betText = new Text();
        bet.linesText = new Text();
        bet.totalText = new Text();
        bet.betUpButton = new Button();
        bet.betDownButton = new Button();
        bet.moreLinesButton = new Button();
        bet.fewerLinesButton = new Button();
        bet.tokenController = machine.tokenController;
        bet.lightController = machine.lightController;
        bet.betLineController = machine.betLineController;
        machine.betLineController.lightController = machine.lightController;
        var bonus = machine.bonusController;
        bonus.bonusButton = new Button();
        bonus.bonusText = new Text();
        bonus.tokenController = machine.tokenController;
        bonus.gameController = machine.gameController;
        var tokens = machine.tokenController;
        tokens.tokensText = new Text();
        tokens.winText = new Text();
        tokens.betController = bet;
        var lights = machine.lightController;
        // Five payline objects and five lamps, all active when created, indexed as
        // LightController's comments give.
        lights.betLines = Enumerable.Range(0, 5).Select(i => new GameObject()).ToArray();
        lights.betLights = Enumerable.Range(0, 5).Select(i => new GameObject()).ToArray();
        // The scene starts with one line selected, so only the first lamp is lit.
        foreach (var lamp in lights.betLights.Skip(1)) {
            lamp.SetActive(false);
        }

        // Every public AudioSource field of AudioController gets its own source, so a new sound
        // field there needs no change here.
        foreach (var field in SourceFields()) {
            field.SetValue(machine.audioController, new AudioSource());
        }

        // Send uses this order, so tokens and lights get each message before the bet and bonus
        // controllers.
        machine.components = new MonoBehaviour[] {
            tokens, lights, machine.gameController, machine.audioController, machine.betLineController, bet, bonus
        };
        return machine;
    }

    /// <summary>
    /// As the engine starts the scene; the first OnApplicationPause comes as each object starts.
    /// </summary>
    public void Start() {
        // OnEnable, then Start, then the first unpause, in the order the comment above describes.
        Send("OnEnable");
        Send("Start");
        Send("OnApplicationPause", false);
    }

    /// <summary>
    /// The value reaches only receivers whose method takes a parameter; a component without the
    /// method is skipped.
    /// </summary>
    public void Send(string message, object value = null) {
        foreach (var component in components) {
            component.SendMessage(message, value);
        }
    }

    /// <summary>
    /// Carries out one command and returns what it said followed by the machine's state.
    /// </summary>
    public string Run(string command) {
        var words = command.Split(' ');
        // The second word becomes the number if it parses, else 0: "wait 10" gives 10, while
        // "wait" or "wait x" gives 0.
        var number = words.Length > 1 && int.TryParse(words[1], out var n) ? n : 0;
        var said = "";
        switch (words[0]) {
            // The five button commands go through Press, so a greyed button reports instead of
            // acting; lock and unlock call the controller directly.
            case "betup": said = Press(betController.betUpButton, betController.BetUp); break;
            case "betdown": said = Press(betController.betDownButton, betController.BetDown); break;
            case "morelines": said = Press(betController.moreLinesButton, betController.IncreaseLines); break;
            case "fewerlines": said = Press(betController.fewerLinesButton, betController.DecreaseLines); break;
            case "bonus": said = Press(bonusController.bonusButton, bonusController.OpenedBonus); break;
            case "lock": betController.DisableButtons(); break;
            case "unlock": betController.EnableButtons(); break;
            // Sets how many reels count as spinning, which the bonus reads; nothing else changes
            // it here.
            case "spinners": gameController.spinnersGoing = number; break;
            // Advances the shared game clock, resuming every coroutine whose wait ends within that
            // many seconds.
            case "wait": MonoBehaviour.PassTime(number); break;
            case "pause": bonusController.OnApplicationPause(true); break;
            case "resume": bonusController.OnApplicationPause(false); break;
            case "hide": Send("OnDisable"); break;
            case "show": Send("OnEnable"); break;
            // Any other command is taken as the exact, case-sensitive name of a public instance
            // method declared on AudioController, such as PlayPayoutSound, and invoked with no
            // arguments.
            default:
                var sound = typeof(AudioController).GetMethod(command,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (sound == null) {
                    said = "unknown command\n";
                }
                else {
                    sound.Invoke(audioController, null);
                }
                break;
        }

        var bet = betController;
        var texts = new[] {
            bet.betText, bet.linesText, bet.totalText, tokenController.tokensText, tokenController.winText, bonusController.bonusText
        };
        var buttons = new[] { bet.betUpButton, bet.betDownButton, bet.moreLinesButton, bet.fewerLinesButton, bonusController.bonusButton };
        var names = new[] { "betup", "betdown", "morelines", "fewerlines", "bonus" };
        // Tags such as <color=white> are removed, so "<color=white>BET:</color> 5" reads "BET: 5";
        // buttons are listed by command name in the names order.
        said += string.Join(" | ", texts.Select(text => Regex.Replace(text.text, "<[^>]*>", ""))) +
                "\nbuttons:" + string.Concat(names.Where((name, i) => buttons[i].interactable).Select(name => " " + name)) +
                "\npaylines: " + Lit(lightController.betLines) + " lamps: " + Lit(lightController.betLights) + "\nplayed:";
        // A reported source is stopped, as its clip would end, so that the next state shows only
        // what the next command started.
        foreach (var field in SourceFields()) {
            var source = (AudioSource)field.GetValue(audioController);
            if (source.isPlaying) {
                said += " " + field.Name;
                source.Stop();
            }
        }

        return said + "\n";
    }

    /// <summary>
    /// Returns the refusal text without calling click when the button is greyed, and an empty
    /// string after a click.
    /// </summary>
    private static string Press(Button button, Action click) {
        if (!button.interactable) {
            return "the button is not interactable\n";
        }

        click();
        return "";
    }

    /// <summary>
    /// "1" for each object that is active, "0" for each that is not, in order.
    /// </summary>
    public static string Lit(GameObject[] objects) {
        // For example, five objects with only the last inactive give "11110".
        return string.Concat(objects.Select(o => o.activeSelf ? "1" : "0"));
    }

    /// <summary>
    /// Build and Run share this list, so the sources reported are exactly those Build created.
    /// </summary>
    private static FieldInfo[] SourceFields() {
        return typeof(AudioController).GetFields().Where(f => f.FieldType == typeof(AudioSource)).ToArray();
    }
}
