/*
 * Shared identifiers for downloadable file lists: the enum naming each list, and the names of the
 * root folder, the header-list folder and each list file. DLFileInformation compares a bundle's
 * folder with HEADER_LIST_PATH_NAME to recognise header lists.
 */
namespace DLFileList
{
  public static class Defines
  {
    public enum FileListID
    {
      OnlineAddon,
      BundleAssets,
      BgmAssets,
      CommentaryAssets,
      EventAddon,
    }

    public static readonly string FILELIST_ROOT = "DLFileList";
    public static readonly string HEADER_LIST_PATH_NAME = "HeaderList";
    public static readonly string ONLINE_ADDON_FILELIST_NAME = "AddonFileListOnline";
    public static readonly string ONLINE_ADDON_FILELIST_NAME_SUFFIX = "4.7.0";

    public static readonly string ASSET_FILELIST_NAME_BUNDLE = "AssetFileList_Bundle";
    public static readonly string ASSET_FILELIST_NAME_BGM = "AssetFileList_Bgm";
    public static readonly string ASSET_FILELIST_NAME_COMMENTARY = "AssetFileList_Commentary";
  }
}
