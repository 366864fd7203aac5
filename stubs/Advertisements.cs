/*
 * Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that cannot be had here:
 * initialising and showing an ad print a line each.
 */
namespace UnityEngine.Advertisements {
    public static class Advertisement {
        public static bool isInitialized { get; private set; }

        public static void Initialize (string gameId) {
            isInitialized = true;
            Engine.Print ("ads: initialised for game " + gameId);
        }

        public static void Show () {
            Engine.Print ("ads: an ad shows");
        }
    }
}
