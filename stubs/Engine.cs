/*
 * The host side of the Unity stand-in (not Unity's API): what the engine does around the scripts,
 * for the start (example/) and the tests to drive. It registers the scene builders, loads scenes,
 * runs frames, presses keys and buttons, delivers pointer-downs and prints the stand-ins' lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
    public static class Engine {
        public static readonly List<GameObject> Objects = new List<GameObject> ();
        public static readonly List<string> Output = new List<string> ();
        public static bool HasQuit;

        internal static bool Loading;
        internal static int? PendingScene;
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine> ();
        internal static readonly List<Action> NextFrame = new List<Action> ();
        private static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action> ();

        public static void RegisterScene (int index, Action build) {
            Scenes[index] = build;
        }

        public static void Print (string line) {
            Output.Add (line);
            Console.WriteLine (line);
        }

        public static GameObject Find (string name) {
            return Objects.FirstOrDefault (o => o.name == name);
        }

        // One frame: a pending scene loads, then Start, Update, coroutines, end of frame.
        public static void Frame (float seconds) {
            if (PendingScene.HasValue) {
                var build = Scenes[PendingScene.Value];
                PendingScene = null;
                Unload ();
                Loading = true;
                build ();
                Loading = false;
                ActiveChanged ();
            }
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;

            var due = NextFrame.ToList ();
            NextFrame.Clear ();
            due.ForEach (action => action ());

            var live = Behaviours ().Where (b => b.awoken && b.gameObject.activeInHierarchy).ToList ();
            foreach (var behaviour in live.Where (b => !b.started)) {
                behaviour.started = true;
                behaviour.Call ("Start");
            }
            foreach (var behaviour in live.Where (b => b.started && b.gameObject.activeInHierarchy))
                behaviour.Call ("Update");
            foreach (var endOfFrame in new[] { false, true })
                foreach (var coroutine in Coroutines.Where (c => c.IsReady (endOfFrame)).ToList ())
                    coroutine.Step ();
            Coroutines.RemoveAll (c => c.done);
            Input.down.Clear ();
        }

        // Frames of 1/30 s.
        public static void Run (float seconds) {
            const float frame = 1f / 30;
            for (var time = frame; time < seconds + frame / 2 && !HasQuit; time += frame)
                Frame (frame);
        }

        // Down during the next frame only.
        public static void PressKey (KeyCode key) {
            Input.down.Add (key);
        }

        // Runs the button's onClick if the button shows; false if it doesn't.
        public static bool Click (string name) {
            var button = Objects.Where (o => o.name == name && o.activeInHierarchy).Select (o => o.GetComponent<Button> ()).FirstOrDefault (b => b != null);
            button?.onClick ();
            return button != null;
        }

        // As the event system: the topmost showing image that is a raycast target takes the tap.
        public static void PointerDown (GameObject target) {
            var blocker = Objects.LastOrDefault (o => o.activeInHierarchy && o.GetComponent<Image> ()?.raycastTarget == true);
            if (blocker != null)
                Print ("tap taken by " + blocker.name);
            foreach (var handler in (blocker ?? target).components.OfType<IPointerDownHandler> ().ToList ())
                handler.OnPointerDown (new PointerEventData ());
        }

        // For the tests: the scene unloads and the engine starts afresh, PlayerPrefs emptied.
        public static void Reset () {
            Unload ();
            Output.Clear ();
            NextFrame.Clear ();
            PendingScene = null;
            HasQuit = false;
            Time.timeScale = 1;
            Input.down.Clear ();
            PlayerPrefs.DeleteAll ();
        }

        internal static void ActiveChanged () {
            foreach (var coroutine in Coroutines.Where (c => !c.owner.gameObject.activeInHierarchy))
                coroutine.done = true;
            if (Loading)
                return;
            // An Awake may wake or hide others, so each is checked when its turn comes.
            foreach (var behaviour in Behaviours ().ToList ())
                if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy) {
                    behaviour.awoken = true;
                    behaviour.Call ("Awake");
                }
        }

        private static IEnumerable<MonoBehaviour> Behaviours () {
            return Objects.ToList ().SelectMany (o => o.components.ToList ()).OfType<MonoBehaviour> ();
        }

        private static void Unload () {
            foreach (var behaviour in Behaviours ().Where (b => b.awoken).ToList ())
                behaviour.Call ("OnDestroy");
            Objects.Clear ();
            Coroutines.Clear ();
        }
    }
}
