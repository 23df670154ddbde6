namespace CpuGameCount
{
  /// <summary>
  /// 対戦数のデータ
  /// </summary>
  public class GameCountData
  {
    /// <summary>
    /// CPU戦の対戦数
    /// </summary>
    private readonly int cpu_game_count;
    /// <summary>
    /// オフラインCPU戦の対戦数
    /// </summary>
    private readonly int offline_cpu_game_count;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="in_cpu_game_count">CPU戦の対戦数</param>
    /// <param name="in_offline_cpu_game_count">オフラインCPU戦の対戦数</param>
    public GameCountData( int in_cpu_game_count, int in_offline_cpu_game_count )
    {
      // Values are held as given; no range check is made, so negative counts pass through.
      cpu_game_count = in_cpu_game_count;
      offline_cpu_game_count = in_offline_cpu_game_count;
    }

    /// <summary>
    /// CPU戦の対戦数を取得する
    /// </summary>
    public int GetCpuGameCount()
    {
      return cpu_game_count;
    }

    /// <summary>
    /// オフラインCPU戦の対戦数を取得する
    /// </summary>
    public int GetOfflineCpuGameCount()
    {
      return offline_cpu_game_count;
    }
  }
}
