/*
 * Holds the BGM item group's voice list file name, asset prefix, web folder and cache folder.
 */
namespace Sound.BgmItem
{
    public static class Defines
    {
        public static readonly string VOICE_LIST_FILE_NAME = "bla_537";
        public static readonly string ASSET_NAME_PREFIX = "ba";
        public static readonly string WEB_PATH_NAME = "bgm_item";
        public static readonly string CACHE_PATH_NAME = "ba7";
    }
}
