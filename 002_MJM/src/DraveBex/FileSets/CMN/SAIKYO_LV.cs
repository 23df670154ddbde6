/*
 * Exposes the file set at "CMN/SAIKYO_LV" as static members that all forward to one shared
 * AEFileSetManager. Callers load, check or unload the set here and then use the CompList entries,
 * each built against that same manager. Nothing is cached in this class: IsLoaded and IsLoading
 * ask the manager on every read.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.CMN {
  /// <summary>
  /// SAIKYO_LVファイルセットのインターフェースクラス。
  /// </summary>
  internal static class SAIKYO_LV {
    /// <summary>
    /// SAIKYO_LVのファイルセットを取得します。
    /// </summary>
    public static AEAuthFileSet FileSet {
      get { return _fileMan.FileSet; }
    }

    /// <summary>
    /// SAIKYO_LVのファイル管理クラスを返します。
    /// </summary>
    public static DraveBex.FileManage.AEFileSetManager Manager {
      get { return _fileMan; }
    }

    /// <summary>
    /// SAIKYO_LVが読み込み済みかどうかを取得します。
    /// </summary>
    public static bool IsLoaded {
      get { return _fileMan.IsLoaded; }
    }

    /// <summary>
    /// SAIKYO_LVが現在読み込み中かどうかを取得します。
    /// </summary>
    public static bool IsLoading {
      get { return _fileMan.IsLoading; }
    }

    /// <summary>
    /// SAIKYO_LV内のファイルを読み込みます。
    /// </summary>
    /// <param name="isErrorOnFailed">エラー発生有無。trueであれば、読み込めなかった場合にはエラーが発生します。</param>
    public static void Load(bool isErrorOnFailed = true) {
      _fileMan.Load(isErrorOnFailed);
    }

    /// <summary>
    /// 指定した場所からSAIKYO_LV内のファイルを読み込みます。
    /// </summary>
    /// <param name="path">読み込み場所パス。</param>
    /// <param name="isErrorOnFailed">エラー発生有無。trueであれば、読み込めなかった場合にはエラーが発生します。</param>
    public static void LoadFrom(string path, bool isErrorOnFailed = true) {
      // The path is handed on unchanged with no check here, so a null or empty path gets whatever
      // handling the manager gives it.
      _fileMan.LoadFrom(path, isErrorOnFailed);
    }

    /// <summary>
    /// SAIKYO_LV内のファイルを同期的に読み込みます。
    /// </summary>
    /// <param name="isErrorOnFailed">エラー発生有無。trueであれば、読み込めなかった場合にはエラーが発生します。</param>
    public static void LoadSync(bool isErrorOnFailed = true) {
      _fileMan.LoadSync(isErrorOnFailed);
    }

    /// <summary>
    /// メモリに読み込んだSAIKYO_LV内の保持ファイルを全て破棄します。
    /// </summary>
    public static void Unload() {
      _fileMan.Unload();
    }

    /// <summary>
    /// The path follows this file's namespace segment plus the class name.
    /// </summary>
    private static AEFileSetManager _fileMan = new AEFileSetManager("CMN/SAIKYO_LV");

    /// <summary>
    /// SAIKYO_LVに含まれる全ファイルの定数値を集めたものです。
    /// </summary>
    public static class CompList {
      /// <summary>
      /// Built with the shared manager and its own name string; the trailing true is passed the
      /// same way for both entries.
      /// </summary>
      public static readonly CompData SAIKYO_AVATAR = new CompData(_fileMan, "SAIKYO_AVATAR", true);

      public static readonly CompData SAIKYO_NAME = new CompData(_fileMan, "SAIKYO_NAME", true);
    }
  }
}
