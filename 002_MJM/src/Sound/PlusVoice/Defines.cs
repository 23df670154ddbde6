/*
 * Holds the fixed names of the plus voice list file, its web path and its cache path.
 */
namespace Sound.PlusVoice
{
    public static class Defines
    {
        public static readonly string VOICE_LIST_FILE_NAME = "pvla_537";
        public static readonly string WEB_PATH_NAME = "plus_voice";
        public static readonly string CACHE_PATH_NAME = "pva7";
    }
}
