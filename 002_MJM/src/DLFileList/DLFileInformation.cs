/*
 * Maps a DLFileData entry to its download URL and to where it is stored under the download
 * resource root. The three-argument constructor chooses by file extension: ".unity3d" files become
 * asset bundles under /AssetBundles, with a cache folder substituted through s_assetPathTable, and
 * ".addon" files go to /Addon or /Delivery depending on their FileType. Any other extension, or a
 * delivery addon with no preserved event list URL, leaves URL empty, which IsValid reports as
 * invalid. TryGetLocalFullPathAsHeaderList works out a second path for bundles stored in the
 * header-list folder.
 */
using Prj;
using System.Collections.Generic;
using System.IO;
using MJM.AssetBundleUtil;
using MJM.AgariEffectItem;
using Sound.BgmItem;
using CasinoSound;
using Sound.CommentVoice;
using Sound.PlusVoice;
using Sound.SpVoice;
using MJM.Delivery;

namespace DLFileList
{
  public class DLFileInformation
  {
    public enum Content
    {
      Addon,
      AssetBundle,
    }

    /// <summary>
    /// Pairs a web path fragment with its local cache folder name; getLocalAssetFilePath uses the
    /// first pair whose fragment appears in the path.
    /// </summary>
    private static readonly List< Tuple< string, string > > s_assetPathTable
      = new List< Tuple< string, string > >()
    {
      TupleUtil.Make( MJM.AgariEffectItem.Defines.WEB_PATH_NAME, MJM.AgariEffectItem.Defines.CACHE_PATH_NAME ),
      TupleUtil.Make( Sound.BgmItem.Defines.WEB_PATH_NAME, Sound.BgmItem.Defines.CACHE_PATH_NAME ),
      TupleUtil.Make( CasinoSound.Defines.WEB_PATH_NAME, CasinoSound.Defines.CACHE_PATH_NAME ),
      TupleUtil.Make( Sound.CommentVoice.Defines.WEB_PATH_NAME, Sound.CommentVoice.Defines.CACHE_PATH_NAME ),
      TupleUtil.Make( Sound.PlusVoice.Defines.WEB_PATH_NAME, Sound.PlusVoice.Defines.CACHE_PATH_NAME ),
      TupleUtil.Make( Sound.SpVoice.Defines.WEB_PATH_NAME, Sound.SpVoice.Defines.CACHE_PATH_NAME ),
    };

    /// <summary>
    /// Stores every value exactly as given, with no path derivation.
    /// </summary>
    public DLFileInformation( Defines.FileListID fileListID, 
                              bool isErrorAllowed, 
                              DLFileData data,
                              string localFileName,
                              string localPath,
                              string url,
                              Content contentType )
    {
      this.FileListID = fileListID;
      this.IsErrorAllowed = isErrorAllowed;
      this.Data = data;
      this.LocalFileName = localFileName;
      this.LocalPath = localPath;
      this.URL = url;
      this.ContentType = contentType;
    }

    public DLFileInformation( Defines.FileListID fileListID,
                              bool isErrorAllowed,
                              DLFileData data )
    {
      var localSaveFileName = string.Empty;
      var localSavePath = string.Empty;
      var url = string.Empty;
      var content = Content.Addon;

      var fullLocalPath = string.Empty;

      // The extension must match exactly, case included; anything else falls through with an empty
      // URL.
      switch (Path.GetExtension(data.FileName)) {
        case ".unity3d":
        {
          var localAssetPath = this.getLocalAssetFilePath(data.ParentPath, data.FileName);
          var localAssetFileName = data.FileName;  
          // The local path uses the cache-mapped folder, while the URL below keeps the original
          // ParentPath, so the server and local layouts can differ.
          fullLocalPath = string.Format( "/AssetBundles/{0}/{1}", localAssetPath, localAssetFileName );

          var addonRootURL = Util.GetAddonRootURL();
          url = string.Format("{0}/{1}/{2}", addonRootURL, data.ParentPath, data.FileName);
          content = Content.AssetBundle;
          break;
        }
        case ".addon":
        {
          var fileName = data.FileName;
          // The last segment of ParentPath is inserted before the extension. For example,
          // ParentPath "x/ios" with "foo.addon" gives "/Addon/fooios.addon" and the URL
          // GetAddonRootURL("ios") + "/foo.addon".
          if (data.FileType == FileType.Addon) {
            var targetName = Path.GetFileName(data.ParentPath);
            fullLocalPath = string.Format("/Addon/{0}{1}{2}", Path.GetFileNameWithoutExtension(fileName), targetName, Path.GetExtension(fileName));
            url = Util.GetAddonRootURL(targetName) + "/" + fileName;
          }
          else if (data.FileType == FileType.Delivery) {
            var listPath = Util.DeliveryAddonPathToFileListPath(fileName);
            string daihaifuURL;
            // A delivery addon can be fetched only if an event file list URL was preserved for it;
            // otherwise both paths stay empty and the entry is invalid.
            if (Manager.TryGetPreservedEventDLFileListURL(listPath, out daihaifuURL)) {
              fullLocalPath = "/Delivery/" + fileName;
              url = daihaifuURL + "/" + fileName;
            }
            else {
              fullLocalPath = string.Empty;
              url = string.Empty;
            }
          }
          break;
        }
      }
      // When no local path was chosen, LocalPath and LocalFileName stay empty.
      if ( !string.IsNullOrEmpty( fullLocalPath ) ) {
        localSavePath = Path.GetDirectoryName( fullLocalPath );
        localSaveFileName = Path.GetFileName( fullLocalPath );
      }
      this.FileListID = fileListID;
      this.IsErrorAllowed = isErrorAllowed;
      this.Data = data;
      this.LocalFileName = localSaveFileName;
      this.LocalPath = localSavePath;
      this.URL = url;
      this.ContentType = content;
    }

    // ----------------------------------
    #region //// public 変数群

    public readonly Defines.FileListID FileListID;
    public readonly bool IsErrorAllowed;
    public readonly DLFileData Data;

    public readonly Content ContentType;
  
    public readonly string LocalFileName;
    public readonly string LocalPath;

    #endregion /// public 変数群

    // ----------------------------------
    #region //// property群

    public string LocalFullPath
    {
      get
      {
        // LocalPath keeps its leading slash, so "/Delivery" with "x.addon" gives the resource root
        // followed by "/Delivery/x.addon".
        return string.Format( "{0}{1}/{2}",
                              Functions.GetDLResourcePath(),
                              this.LocalPath,
                              this.LocalFileName );
      }
    }

    public readonly string URL;

    public bool IsValid
    {
      // Validity depends only on the URL; an entry with a URL but an empty local path still counts
      // as valid.
      get{ return !string.IsNullOrEmpty( this.URL ); }
    }

    #endregion /// property群

    // ----------------------------------
    #region //// public 関数群

    public bool CompareTo( DLFileInformation opponent )
    {
      // Every stored field takes part; any single difference makes the result false.
      if ( !(this.Data).CompareTo( opponent.Data ) )	{ return false; }
      if ( this.FileListID != opponent.FileListID )	{ return false; }
      if ( this.IsErrorAllowed != opponent.IsErrorAllowed )	{ return false; }

      if ( this.LocalFileName != opponent.LocalFileName )	{ return false; }
      if ( this.LocalPath != opponent.LocalPath )		{ return false; }
      if ( this.URL != opponent.URL )			{ return false; }
      
      if ( this.ContentType != opponent.ContentType )	{ return false; }
      return true;
    }

    public bool TryGetLocalFullPathAsHeaderList( out string outPath )
    {
      outPath = string.Empty;

      if ( this.ContentType != Content.AssetBundle ) {
        return false;
      }

      var targetName = Path.GetFileName( this.LocalPath );
      // Applies only when the last folder of LocalPath is the header-list folder.
      if ( targetName == Defines.HEADER_LIST_PATH_NAME ) {
        // For a four-part name such as "a.b.c.d", the second part is dropped and the result is
        // placed one folder up, as ".../a.c.d". Other names still return true, but with an empty
        // outPath.
        var splitted = this.LocalFileName.Split( '.' );
        if ( splitted.Length == 4 ) {
          var fileName = string.Format( "{0}.{1}.{2}",
                                        splitted[0],
                                        splitted[2],
                                        splitted[3] );
          outPath = Path.GetFullPath(
              string.Format( "{0}/../{1}",
                             Path.GetDirectoryName( this.LocalFullPath ),
                             fileName ) );
        }
        return true;
      }
      return false;
    }

    #endregion /// public 関数群

    // ----------------------------------
    #region //// private 関数群
    
    string getLocalAssetFilePath( string assetPath, string assetFileName )
    {
      // If no table entry matches, the path is returned unchanged. On a match, the fragment is
      // swapped for the cache name and every "/target" segment for the current target is removed.
      var newPath = assetPath;
      foreach ( var setting in s_assetPathTable ) {
        if ( assetPath.Contains( setting.Item1 ) ) {
          newPath = newPath.Replace( setting.Item1, setting.Item2 );
          newPath = newPath.Replace( string.Format("/{0}", Functions.GetTargetName()), string.Empty );
          break;
        }
      }
      return newPath;
    }

    #endregion /// private 関数群
  }  
}
