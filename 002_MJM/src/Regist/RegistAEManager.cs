/*
 * Holds one shared instance that carries the registration file set and the user-screen AE manager,
 * which the registration windows read through Instance. Start creates the instance only when none
 * exists, and Reset clears it. Instance calls Start on demand, so the first access after Reset
 * rebuilds the instance from the values current at that moment.
 */
using DraveBex;
using FileSets = DraveBex.FileSets;

namespace Regist
{
    /// <summary>
    /// 新規登録シーケンスで使用するAEマネージャー
    /// </summary>
    class RegistAEManager
    {
        #region [実体]
        /// <summary>
        /// 実体
        /// </summary>
        private static RegistAEManager theInstance = null;
        #endregion

        #region [public メソッド]

        /// <summary>
        /// 初期化する。
        /// </summary>
        public static void Start()
        {
            if (theInstance == null)
            {
                // Both values are read once, when the instance is created. EntryEasyRegistSequence
                // calls Start only after the REGIST assets have finished loading, so that the file
                // set read here is loaded.
                theInstance = new RegistAEManager
                {
                    RegistAeFileSet = FileSets.MENU.REGIST.FileSet,
                    UserScreenManager = AEFunctions.GetAEManager(AEScreens.User),
                };
            }
        }


        /// <summary>
        /// 破棄する。
        /// </summary>
        public static void Reset()
        {
            if (theInstance != null)
            {
                // Properties are cleared before the instance is dropped, so code still holding the
                // old instance sees nulls rather than the old objects.
                theInstance.RegistAeFileSet = null;
                theInstance.UserScreenManager = null;
                theInstance = null;
            }
        }

        /// <summary>
        /// 有効なインスタンスの取得
        /// </summary>
        public static RegistAEManager Instance
        {
            get
            {
                if (theInstance == null)
                {
                    // Access before Start, or after Reset, creates the instance on the spot.
                    Start();
                }

                return theInstance;
            }
        }

        #endregion

        #region [プロパティ]

        /// <summary>
        /// ファイルセットを取得する
        /// </summary>
        public AEAuthFileSet RegistAeFileSet { get; private set; }

        /// <summary>
        /// ユーザー用AEマネージャー
        /// </summary>
        public AEAuthScreenManager UserScreenManager { get; private set; }

        #endregion
    }
}
