// Stand-in for the Unity engine, which cannot run here: only the members that src/, example/ and
// tests/ call, with Unity's names. Nothing is drawn and no sound is played; routines run on one
// clock of game time that only MonoBehaviour.PassTime moves.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
    /// <summary>
    /// A script component: runs its coroutines on the shared game clock and takes engine messages
    /// by method name.
    /// </summary>
    public class MonoBehaviour {
        private sealed class Routine {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
        }

        private static readonly List<Routine> waiting = new List<Routine>();
        private static double now;

        /// <summary>
        /// Runs the routine at once up to its first yield, as Unity does.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            Step(new Routine { owner = this, body = routine });
        }

        public void StartCoroutine(string methodName) {
            StartCoroutine((IEnumerator)FindMethod(methodName).Invoke(this, null));
        }

        public void StopAllCoroutines() {
            waiting.RemoveAll(routine => routine.owner == this);
        }

        /// <summary>
        /// Calls the named method, private ones included, and does nothing where there is none, as
        /// Unity's SendMessage does with DontRequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            var method = FindMethod(methodName);
            if (method != null) {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        /// <summary>
        /// The host's call: lets that much game time pass, resuming each waiting routine in time
        /// order when its wait ends, those started meanwhile included.
        /// </summary>
        public static void PassTime(double seconds) {
            var end = now + seconds;
            Routine next;
            // OrderBy is stable, so routines due at once resume in the order they waited.
            while ((next = waiting.Where(r => r.resumeAt <= end).OrderBy(r => r.resumeAt).FirstOrDefault()) != null) {
                waiting.Remove(next);
                now = next.resumeAt;
                Step(next);
            }

            now = end;
        }

        private MethodInfo FindMethod(string methodName) {
            return GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        private static void Step(Routine routine) {
            if (!routine.body.MoveNext()) {
                return;
            }

            var wait = routine.body.Current as WaitForSeconds;
            routine.resumeAt = now + (wait == null ? 0 : wait.seconds);
            waiting.Add(routine);
        }
    }

    /// <summary>
    /// Yielded by a routine to resume it after that many seconds of game time.
    /// </summary>
    public class WaitForSeconds {
        internal readonly double seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// As WaitForSeconds: there is one clock here for game and real time.
    /// </summary>
    public class WaitForSecondsRealtime : WaitForSeconds {
        public WaitForSecondsRealtime(float time) : base(time) {
        }
    }

    /// <summary>
    /// A scene object that is only switched on and off; a new one is active.
    /// </summary>
    public class GameObject {
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) {
            activeSelf = value;
        }
    }

    /// <summary>
    /// Plays nothing: Play marks the source as playing, and Stop, which the host calls as a clip
    /// would end, clears it.
    /// </summary>
    public class AudioSource {
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Preferences kept in memory; Save writes them to one file in the working directory, which
    /// is read back on first use, so that the next run of the program finds them.
    /// </summary>
    public static class PlayerPrefs {
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values {
            get {
                if (values == null) {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FileName)) {
                        foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FileName))) {
                            values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number
                                ? pair.Value.GetInt32()
                                : pair.Value.GetString();
                        }
                    }
                }

                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) {
            return Values.TryGetValue(key, out var value) && value is int number ? number : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "") {
            return Values.TryGetValue(key, out var value) && value is string text ? text : defaultValue;
        }

        public static void SetInt(string key, int value) {
            Values[key] = value;
        }

        public static void SetString(string key, string value) {
            Values[key] = value;
        }

        public static void Save() {
            File.WriteAllText(FileName, JsonSerializer.Serialize(Values));
        }

        public static void DeleteAll() {
            Values.Clear();
        }
    }
}

namespace UnityEngine.UI {
    /// <summary>
    /// A label: only its text.
    /// </summary>
    public class Text {
        public string text = "";
    }

    /// <summary>
    /// A button: only whether it takes clicks; a new one does.
    /// </summary>
    public class Button {
        public bool interactable = true;
    }
}
