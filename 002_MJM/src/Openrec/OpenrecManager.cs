using UnityEngine;

namespace Openrec
{
  /// <summary>
  /// オープンレック連携管理クラス
  /// </summary>
  public static class OpenrecManager
  {
    /// <summary>
    /// 開始時に１回だけ呼ぶ
    /// </summary>
    public static void InitOnce()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public static void Initialize()
    {
    }

    /// <summary>
    /// オープンレック連携に対応しているか
    /// </summary>
    public static bool IsSupported()
    {
      // Always false, so callers skip any recording feature.
      return false;
    }

    /// <summary>
    /// 描画処理
    /// </summary>
    public static void OnGUI()
    {
    }

    /// <summary>
    /// 毎フレーム更新処理
    /// </summary>
    public static void Update()
    {
    }

    /// <summary>
    /// 録画開始
    /// </summary>
    static void StartRecording()
    {
    }

    /// <summary>
    /// 録画終了
    /// </summary>
    static void FinishRecording()
    {
    }

    /// <summary>
    /// ゲーム開始時に呼ぶ
    /// </summary>
    public static void OnGameStart()
    {
    }

    /// <summary>
    /// ゲーム終了時に呼ぶ
    /// </summary>
    public static void OnGameFinish()
    {
    }

    /// <summary>
    /// 局開始時に呼ぶ
    /// </summary>
    public static void OnKyokuStart()
    {
    }

    /// <summary>
    /// 局終了時に呼ぶ
    /// </summary>
    public static void OnKyokuFinish()
    {
    }

    /// <summary>
    /// 録画確認
    /// </summary>
    /// <returns>true 録画モードの場合</returns>
    public static bool IsRecording()
    {
      // Always false, so nothing is ever treated as being recorded.
      return false;
    }

    /// <summary>
    /// 編集モードの開始
    /// </summary>
    public static void StartEditMode()
    {
    }

    /// <summary>
    /// 動画投稿モードの設定
    /// </summary>
    public static void SetRecordingMode()
    {
    }

    /// <summary>
    /// 動画投稿モード解除
    /// </summary>
    public static void CancelRecordingMode()
    {
    }

    /// <summary>
    /// マイページへ表示
    /// </summary>
    public static void ShowMyPage()
    {
    }

    /// <summary>
    /// 動画投稿時のタグを付与する
    /// </summary>
    /// <param name="tag"></param>
    public static void AddTag(string tag)
    {
    }

    /// <summary>
    /// ゲームモードタグを登録
    /// </summary>
    public static void MakeGmaeModeTag()
    {
    }

    /// <summary>
    /// イベントタグを登録
    /// </summary>
    public static void AddEventTag()
    {
    }

    /// <summary>
    /// ルール名を入れる
    /// </summary>
    public static void SetEventRuleName(MJM.Network.Playdata.SpecialModeSetting spModeSetting, MJM.SpMode.SpecialModeData eventCSetting, MJM.DoubleupMode.DoubleupModeSetting doubleupSetting)
    {
    }

    /// <summary>
    /// 特殊モードタグを登録
    /// </summary>
    public static void AddSpecialModeTag()
    {
    }

    /// <summary>
    /// プロモード用タグ登録
    /// </summary>
    public static void AddProTag()
    {
    }
  }
}
