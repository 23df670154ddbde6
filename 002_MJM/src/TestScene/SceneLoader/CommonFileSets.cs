using DraveBex;

namespace TestScene.SceneLoader
{
    static class CommonFileSets
    {
        public static void Load()
        {
            // Loaded to be kept through scene unloads, so scenes opened straight from the loader
            // find these sets already present.
            FileSets.MENU.GAME_OFFLINE.Load(isRetainOnUnload: true);
            FileSets.EVENT.EVENT_BUTTON.Load(isRetainOnUnload: true);
            FileSets.MENU.EXCHANGE.Load(isRetainOnUnload: true);
        }

        /// <summary>
        /// True while any one of the three sets is still loading.
        /// </summary>
        public static bool IsLoading() {
            if (FileSets.MENU.GAME_OFFLINE.IsLoading) {
                return true;
            }
            if (FileSets.EVENT.EVENT_BUTTON.IsLoading) {
                return true;
            }
            if (FileSets.MENU.EXCHANGE.IsLoading) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only once all three sets have loaded.
        /// </summary>
        public static bool IsLoaded() {
            if (!FileSets.MENU.GAME_OFFLINE.IsLoaded) {
                return false;
            }
            if (!FileSets.EVENT.EVENT_BUTTON.IsLoaded) {
                return false;
            }
            if (!FileSets.MENU.EXCHANGE.IsLoaded) {
                return false;
            }
            return true;
        }
    }
}
