namespace RENVOFEN.ZENROTOR.Casino.SelnoLix
{
    /*----------------------------------------------------------------
        [モード設定]
      ----------------------------------------------------------------  */
    public enum SelnoLixMode
    {
        /// <summary>
        /// NONE is zero, and the other modes match the SelnoLixRecoveryMode members one place after
        /// SelnoLixRecoveryModeNone. SelnoLixRecoveryModeMenu has no match in this enum.
        /// </summary>
        NONE = 0,
        WAIT, //リーチ者待機状態
        SHOOT, //シュート時間
        DAHAI, //打牌時間
        RESULT, //結果
    }

    /*----------------------------------------------------------------
        [復旧モード設定]
      ----------------------------------------------------------------  */
    public enum SelnoLixRecoveryMode
    {
        /// <summary>
        /// The first five members share values with SelnoLixMode, from 0 to 4. Menu is 5.
        /// </summary>
        SelnoLixRecoveryModeNone,
        SelnoLixRecoveryModeWait, //リーチ者待機状態
        SelnoLixRecoveryModeShoot, //シュート時間
        SelnoLixRecoveryModeDahai, //打牌時間
        SelnoLixRecoveryModeResult, //結果
        SelnoLixRecoveryModeMenu,
    }

    /*----------------------------------------------------------------
        [デバッグコマンド]
      ----------------------------------------------------------------  */
    public enum SelnolixDbgCmd
    {
        /// <summary>
        /// DBGCMD_MAX equals the count of the commands before it, which is 4.
        /// </summary>
        DBGCMD_HAIPAI = 0, /**	配牌*/
        DBGCMD_TSUMO,		/** ツモ牌*/
        DBGCMD_PUSHOUT,		/** つも押し牌*/
        DBGCMD_ERROR,		/** エラー*/
        DBGCMD_MAX,
    };

    /*----------------------------------------------------------------
        [デバッグCmd エラーコード詳細]
                回線切所オフセット
      ----------------------------------------------------------------  */
    public enum SelnolixDbgCmdErrorFlagOffset
    {
        /// <summary>
        /// These are offsets, not masks. A flag is presumably found by shifting 1 left by the
        /// offset, so MS_DOWN at 6 gives 64. DBGCMD_ERROR_FLAG_OFFSET_MAX at 7 is one past the last
        /// offset.
        /// </summary>
        DBGCMD_ERROR_FLAG_OFFSET_GS_DOWN_ONCE = 0,
        DBGCMD_ERROR_FLAG_OFFSET_GSED_DOWN_ONCE = 1,
        DBGCMD_ERROR_FLAG_OFFSET_DIST_DOWN_ONCE = 2,
        DBGCMD_ERROR_FLAG_OFFSET_MS_DOWN_ONCE = 3,
        DBGCMD_ERROR_FLAG_OFFSET_GSED_DOWN = 4,
        DBGCMD_ERROR_FLAG_OFFSET_DIST_DOWN = 5,
        DBGCMD_ERROR_FLAG_OFFSET_MS_DOWN = 6,
        DBGCMD_ERROR_FLAG_OFFSET_MAX = 7,
    };

    /// <summary>
    /// NORMAL is zero, so a default value is the normal state.
    /// </summary>
    public enum PlayStat
    {
        NORMAL, /**  通常時*/
        PARENCHAN, /**  親のアガり（ツモ・ロン）*/
        YAKUMAN, /**  役満アガり(ツモ・ロン)*/
    };
}
