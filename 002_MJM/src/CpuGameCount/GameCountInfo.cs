/*
 * Keeps two running tallies of CPU matches, online and offline, in a static GameCountData and
 * stores them through MJM.LocalStorage under a fixed path as a Hashtable with two numeric keys.
 * SetupOnMainmenu is meant to run first: it loads the stored file when one exists, or otherwise
 * writes the current in-memory counts, which start at zero. Each Update call replaces the
 * immutable data with a copy that has one count raised by one, and saves it right away. The
 * getters read only the in-memory copy and never touch storage.
 */
namespace CpuGameCount
{
  /// <summary>
  /// 対戦数を管理する
  /// </summary>
  public class GameCountInfo
  {
    /// <summary>
    /// データの保存パス
    /// </summary>
    private static readonly string save_path = "data/CpuGameCount.bin";
    /// <summary>
    /// 対戦数のデータ情報
    /// </summary>
    private static GameCountData game_count_data = new GameCountData(0, 0);

    /// <summary>
    /// データの保存
    /// </summary>
    private static void Save()
    {
      var json = SaveJson( game_count_data );
      MJM.LocalStorage.Write( save_path, json );
    }

    /// <summary>
    /// データファイルの有無を判定する
    /// </summary>
    /// <returns>true:データファイルが存在する</returns>
    public static bool IsSaveFileExist()
    {
      return MJM.LocalStorage.Exist( save_path );
    }

    /// <summary>
    /// データの取得
    /// </summary>
    private static void Load()
    {
      // With no file, or when Read returns null, the counts already in memory are kept unchanged.
      if ( !IsSaveFileExist() ) { return; }
      var json  = MJM.LocalStorage.Read( save_path );
      if ( json == null ) { return; }
      game_count_data = CreateFromJSONObject( json );
    }

    /// <summary>
    /// 対戦数情報
    /// </summary>
    /// <param name="in_game_count_data">対戦数情報</param>
    /// <returns>jsonデータ</returns>
    private static System.Collections.Hashtable SaveJson( GameCountData in_game_count_data )
    {
      // These key names must match the ones read back in CreateFromJSONObject, or a later load
      // will not find the stored counts.
      var json =  new System.Collections.Hashtable {
                                                     { "cpu_game_count",
                                                     in_game_count_data.GetCpuGameCount()},
                                                     {"offline_cpu_game_count",
                                                     in_game_count_data.GetOfflineCpuGameCount()}
                                                   };
      return json;
    }

    /// <summary>
    /// jsonデータから対戦数情報を作成する
    /// </summary>
    /// <param name="json">jsonデータ</param>
    /// <returns>オブジェクト</returns>
    private static GameCountData CreateFromJSONObject( System.Collections.Hashtable json )
    {
      int cpu_game_count = (int)MJM.JSONUtil.GetNumberFromJSON( json, "cpu_game_count" );
      int offline_cpu_game_count = (int)MJM.JSONUtil.GetNumberFromJSON( json, "offline_cpu_game_count" );
      return new GameCountData( cpu_game_count, offline_cpu_game_count );
    }

    /// <summary>
    /// メインメニュー表示時に対戦数情報を初期化する
    /// </summary>
    public static void SetupOnMainmenu()
    {
      if ( IsSaveFileExist() ) {
        Load();
      } else {
        // Without a file, the current counts are written out (zeros at startup), so the next
        // SetupOnMainmenu call takes the load path.
        Save();
      }
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="is_offline">true:オフライン</param>
    public static void Update( bool is_offline )
    {
      int cpu_count = game_count_data.GetCpuGameCount();
      int offline_cpu_count = game_count_data.GetOfflineCpuGameCount();

      if ( is_offline ) {
        offline_cpu_count++;
      } else {
        cpu_count++;
      }

      // GameCountData has only readonly fields, so a new object is built for each change. For
      // example, counts (3, 1) with is_offline true become (3, 2).
      game_count_data = new GameCountData( cpu_count, offline_cpu_count );
      // Saving after every update keeps the stored file in step with memory, one write per
      // finished match.
      Save();
    }

    /// <summary>
    /// CPU戦の対戦数を取得する
    /// </summary>
    /// <returns>CPU戦の対戦数</returns>
    public static int GetCpuGameCount()
    {
      return game_count_data.GetCpuGameCount();
    }
    
    /// <summary>
    /// オフラインCPU戦の対戦数を取得する
    /// </summary>
    /// <returns>オフラインCPU戦の対戦数</returns>
    public static int GetOfflineGameCount()
    {
      return game_count_data.GetOfflineCpuGameCount();
    }
  }
}
