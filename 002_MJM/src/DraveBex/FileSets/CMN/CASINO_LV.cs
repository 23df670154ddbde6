/*
 * Gives static, app-wide access to one file set stored under "CMN/CASINO_LV" through the single
 * AEFileSetManager held in _fileMan. Every property and method passes straight through to that
 * instance, so load state and loaded files live in the manager and never in this class. CompList
 * ties each named entry to the same manager, so reading an entry and loading or unloading here act
 * on one shared file set.
 */
using UnityEngine;
using DraveBex.FileManage;

namespace DraveBex.FileSets.CMN {
  /// <summary>
  /// CASINO_LVファイルセットのインターフェースクラス。
  /// </summary>
  internal static class CASINO_LV {
    /// <summary>
    /// CASINO_LVのファイルセットを取得します。
    /// </summary>
    public static AEAuthFileSet FileSet {
      get { return _fileMan.FileSet; }
    }

    /// <summary>
    /// CASINO_LVのファイル管理クラスを返します。
    /// </summary>
    public static DraveBex.FileManage.AEFileSetManager Manager {
      get { return _fileMan; }
    }

    /// <summary>
    /// CASINO_LVが読み込み済みかどうかを取得します。
    /// </summary>
    public static bool IsLoaded {
      get { return _fileMan.IsLoaded; }
    }

    /// <summary>
    /// CASINO_LVが現在読み込み中かどうかを取得します。
    /// </summary>
    public static bool IsLoading {
      get { return _fileMan.IsLoading; }
    }

    /// <summary>
    /// CASINO_LV内のファイルを読み込みます。
    /// </summary>
    /// <param name="isErrorOnFailed">エラー発生有無。trueであれば、読み込めなかった場合にはエラーが発生します。</param>
    public static void Load(bool isErrorOnFailed = true) {
      // Defaults to true; C# copies optional values into each call site, so changing this default
      // takes effect only after callers are rebuilt.
      _fileMan.Load(isErrorOnFailed);
    }

    /// <summary>
    /// 指定した場所からCASINO_LV内のファイルを読み込みます。
    /// </summary>
    /// <param name="path">読み込み場所パス。</param>
    /// <param name="isErrorOnFailed">エラー発生有無。trueであれば、読み込めなかった場合にはエラーが発生します。</param>
    public static void LoadFrom(string path, bool isErrorOnFailed = true) {
      _fileMan.LoadFrom(path, isErrorOnFailed);
    }

    /// <summary>
    /// CASINO_LV内のファイルを同期的に読み込みます。
    /// </summary>
    /// <param name="isErrorOnFailed">エラー発生有無。trueであれば、読み込めなかった場合にはエラーが発生します。</param>
    public static void LoadSync(bool isErrorOnFailed = true) {
      _fileMan.LoadSync(isErrorOnFailed);
    }

    /// <summary>
    /// メモリに読み込んだCASINO_LV内の保持ファイルを全て破棄します。
    /// </summary>
    public static void Unload() {
      _fileMan.Unload();
    }

    /// <summary>
    /// Any first use of CompList reads this field, which runs this class's static initializer
    /// first, so every CompData entry is built with a non-null manager.
    /// </summary>
    private static AEFileSetManager _fileMan = new AEFileSetManager("CMN/CASINO_LV");

    /// <summary>
    /// CASINO_LVに含まれる全ファイルの定数値を集めたものです。
    /// </summary>
    public static class CompList {
      /// <summary>
      /// The string passed here, not the field name, is what reaches the manager; each entry keeps
      /// the two identical.
      /// </summary>
      public static readonly CompData CASINO_AVATAR = new CompData(_fileMan, "CASINO_AVATAR", true);

      public static readonly CompData RANKUP_EFF = new CompData(_fileMan, "RANKUP_EFF", true);
    }
  }
}
