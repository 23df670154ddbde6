/*
 * Drives the new-registration flow: it starts with EntryEasyRegistSequence and plays a looping
 * background while the steps run. One RegistData, held in a static field, goes to the first step
 * and is passed along the chain of steps. UseFOX carries the server's flag between them. On
 * destroy it resets RegistAEManager and unloads the registration file set.
 */
using UnityEngine;
using MJM.Sequence;
using MJM.Network;
using MJM.Network.Account;
using Regist;
using AEU = DraveBex;

/// <summary>
/// 新規登録シーケンスマネージャ。
/// </summary>
internal class RegistSequenceManager : SequenceManager<RegistSequenceManager>
{
    /// <summary>
    /// 登録データ。
    /// </summary>
    private static RegistData registData = new RegistData();

    /// <summary>
    /// 認証サーバーBGプレイヤー。
    /// </summary>
    DraveBex.AEPlayer bgAuthPlayer;

    /// <summary>
    /// 拡張機能利用フラグ。
    /// </summary>
    public bool UseFOX { get; set; }

    ///<summary>初期シーケンス生成処理。</summary>
    override protected SequenceBase<RegistSequenceManager> CreateInitialSequence()
    {
        return EntryEasyRegistSequence.Create(registData, this);
    }

    ///<summary>開始処理。</summary>
    override protected void start()
    {
        // The background request is made at start, independent of which step is active.
        requestBGAuth();
    }

    ///<summary>終了時処理。</summary>
    override protected void onDestroy()
    {
        RegistAEManager.Reset();
        DraveBex.FileSets.MENU.REGIST.Unload();
    }

    /// <summary>
    /// 認証サーバのＢＧ表示リクエスト関数。
    /// </summary>
    private void requestBGAuth()
    {
        this.bgAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar("BG", "AE/BG/CMN", DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User));
        // Set to loop so the background keeps repeating after Play.
        this.bgAuthPlayer.wrapMode = AEU.WrapMode.Loop;
        this.bgAuthPlayer.priority = 0;
        this.bgAuthPlayer.Play();
    }
}
