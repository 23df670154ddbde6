/*
 * Starts loading three shared file sets (the offline game menu, the event button and the exchange
 * menu) and lets callers poll their progress. IsLoading reports true while any one of them is
 * still loading, and IsLoaded reports true only once all three are loaded. Callers are expected to
 * call Load first and then poll.
 */
using FileSets = DraveBex.FileSets;

namespace TestScene.SceneLoader
{
    static class CommonFileSets
    {
        public static void Load()
        {
            // Loaded up front, so scenes opened straight from the loader find these sets present
            // (this version's file sets have no keep-on-unload option).
            FileSets.MENU.GAME_OFFLINE.Load();
            FileSets.EVENT.EVENT_BUTTON.Load();
            FileSets.MENU.EXCHANGE.Load();
        }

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
