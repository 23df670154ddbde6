/*
 * A MonoBehaviour that steps a chain of sequences once per frame and replaces it with an error
 * dialog sequence when something fails. Awake loads the Global scene additively if needed, and no
 * sequence starts until GlobalSceneManager reports it loaded. Each Update first checks for
 * failures: exceptions collected from other MonoBehaviours and the AE file load-error flag. It
 * then exits a finished sequence and enters its successor, or creates the initial sequence when
 * none is current. Every Unity callback catches exceptions and routes them to safetyLogout, which
 * installs a SafetyLogoutDialogSequence and sets isExceptionThrown. From then on the derived hooks
 * and the failure checks are skipped, but the current sequence still receives its calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Linq;

namespace MJM.Sequence
{
    /// <summary>
    /// シーケンスマネージャー
    /// </summary>
    /// <typeparam name="Derived">派生クラス</typeparam>
    public abstract class SequenceManager<Derived> : UnityEngine.MonoBehaviour where Derived : SequenceManager<Derived>
    {
        /// <summary>
        /// Null before the first stepping Update and whenever a sequence's CreateNextSequence
        /// returns null; the next stepping Update then calls CreateInitialSequence.
        /// </summary>
        private SequenceBase<Derived> currentSequence;

        /// <summary>
        /// 初期のシーケンスを作成する。
        /// </summary>
        protected abstract SequenceBase<Derived> CreateInitialSequence();

        protected SequenceManager()
        {
        }

        /// <summary>
        /// Hooks for derived classes, each called inside a try block of the matching Unity
        /// callback. Exceptions from start, update, onGUI and onApplicationPause lead to
        /// safetyLogout, while those from onDestroy are discarded.
        /// </summary>
        protected virtual void start() { }
        protected virtual void update() { }
        protected virtual void onGUI() { }
        protected virtual void onDestroy() { }
        protected virtual void onApplicationPause(bool pause) { }

        /// <summary>
        /// 例外が発生した場合、その状態でその先に続くループは実行しない
        /// </summary>
        bool isExceptionThrown = false;

        /// <summary>
        /// A no-op callback for the keep-alive request made on resume; the response status is
        /// ignored.
        /// </summary>
        MJM.Network.Keepalive.ReceiveIndexCallback keepAliveReceiveIndexCallback
            = (stat) => { };

        //============================

        #region internal methods

        void Awake()
        {
            // Loaded additively so this scene stays; Update's sequence stepping waits until
            // GlobalSceneManager reports the Global scene loaded.
            if (!GlobalSceneManager.IsLoaded)
            {
                SceneManager.LoadScene(SceneName.Global.ToString(), LoadSceneMode.Additive);
            }
        }
        void Start()
        {
            try
            {
                // Clears the touch block that LoadLevelSequence sets before switching scenes.
                TouchWrapper.TouchManager.IsIgnoreTouches = false;
                TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
                this.start();
            }
            catch (Exception e)
            {
                isExceptionThrown = true;
                safetyLogout(e);
            }
        }
        void OnDestroy()
        {
            try
            {
                this.onDestroy();
                // Runs after the derived onDestroy, and is skipped if that hook throws, since both
                // sit in one try.
                Font.BitmapFont.Release();
            }
            catch
            {
                //例外スルー。
            }
        }

        void Update()
        {
            try
            {
                if (!isExceptionThrown)
                {
                    //MonoBehaviour内で、例外が発生していないかをチェックする
                    var exceptions = ExceptionExportMonoBehaviourBase.GetExceptions();
                    bool isUnauthorizedException = false;
                    // Unauthorized-session exceptions are searched across all entries first, so
                    // they take priority over any other exception, even one listed earlier.
                    foreach (var currentException in exceptions)
                    {
                        if (currentException.Item2 == null)
                        {
                            continue;
                        }
                        if (currentException.Item2.Exists((e) => e is MJM.Network.SessionUnauthorizedException))
                        {
                            isUnauthorizedException = true;
                            break;
                        }
                    }
                    //ここで例外をチェック 認証エラー
                    if (isUnauthorizedException)
                    {
                        // The return skips sequence stepping and OnUpdate this frame; the timeout
                        // dialog gets its first update inside sessionTimedOut.
                        this.sessionTimedOut();
                        ExceptionExportMonoBehaviourBase.ClearExceptions();
                        isExceptionThrown = true;
                        return;
                    }

                    //ファイルのロードに失敗していないかをチェックする
                    if (DraveBex.FileManage.AEFileSetManager.IsLoadError)
                    {
                        // A static flag shared by all file set managers; it is cleared before
                        // handling so one failure is reported once.
                        DraveBex.FileManage.AEFileSetManager.IsLoadError = false;
                        failedToLoadAE();
                        isExceptionThrown = true;
                        return;
                    }


                    //ここで例外をチェック
                    foreach (var currentException in exceptions)
                    {
                        if (currentException.Item2 == null)
                        {
                            continue;
                        }
                        if (currentException.Item2.Count > 0)
                        {
                            safetyLogout(currentException.Item2.First(), currentException.Item1.Name);
                            ExceptionExportMonoBehaviourBase.ClearExceptions();
                            isExceptionThrown = true;
                            return;
                        }
                    }

                }

                //******************************************
                //共通部分の実行
                if (GlobalSceneManager.IsLoaded)
                {
                    // The order is exit, then create, then enter, all in the same frame. The new
                    // sequence therefore gets OnUpdate right after OnEntry, and a chain advances
                    // at most one step per frame.
                    if ((this.currentSequence != null) && (this.currentSequence.IsFinish()))
                    {
                        this.currentSequence.OnExit();
                        this.currentSequence = this.currentSequence.CreateNextSequence();
                        if (this.currentSequence != null)
                        {
                            this.currentSequence.OnEntry();
                        }
                    }
                    else if (this.currentSequence == null)
                    {
                        var activeSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                        // For example, with "Result" as the active scene, the bottom bar is hidden
                        // and the status bar is not full; any scene not listed gets both set to
                        // true.
                        var isBottomBarInvisible = activeSceneName == SceneName.Game.ToString()
                                || activeSceneName == SceneName.Result.ToString()
                                || activeSceneName == SceneName.JokersDouble.ToString()
                                || activeSceneName == SceneName.JokersWild.ToString()
                                || activeSceneName == SceneName.SelnolixGame.ToString()
                                || activeSceneName == SceneName.TimeToSpinDouble.ToString()
                                || activeSceneName == SceneName.TimeToSpinWild.ToString()
                                || activeSceneName == SceneName.TimeToSpinRush.ToString()
                                || activeSceneName == SceneName.TimeToSpinExtreme.ToString();

                        Global.BottomBar.IsVisible = !isBottomBarInvisible;
                        Global.StatusBar.IsFull = !isBottomBarInvisible;

                        this.currentSequence = this.CreateInitialSequence();
                        if (this.currentSequence != null)
                        {
                            this.currentSequence.OnEntry();
                        }
                    }
                }

                // Runs even after a failure, which keeps the error dialog sequence updated.
                if (this.currentSequence != null)
                {
                    this.currentSequence.OnUpdate();
                }
                if (!isExceptionThrown)
                {
                    this.update();
                }
            }
            catch (Exception e)
            {
                isExceptionThrown = true;
                safetyLogout(e);
            }

        }
        void OnGUI()
        {
            try
            {
                if (this.currentSequence != null)
                {
                    this.currentSequence.OnGUI();
                }

                if (!isExceptionThrown)
                {
                    this.onGUI();
                }
            }
            catch (Exception e)
            {
                isExceptionThrown = true;
                safetyLogout(e);
            }

        }

        void OnApplicationPause(bool pause)
        {
            try
            {
                if (this.currentSequence != null)
                {
                    this.currentSequence.OnApplicationPause(pause);
                }
                if (!isExceptionThrown)
                {
                    this.onApplicationPause(pause);
                }

            }
            catch (Exception e)
            {
                isExceptionThrown = true;
                safetyLogout(e);
            }

            // Outside the try block, so the keep-alive request is sent on every resume while
            // online, even after a failure, and a throw here is not caught by this method.
            if (!pause
                && MJM.Network.Settings.IsOnline)
            {
                MJM.Network.ApplicationServerAPI
                    .RequestKeepAlive(this.keepAliveReceiveIndexCallback);
            }
        }

        void OnApplicationQuit()
        {
            try
            {
                // Errors during quit are discarded, and the derived classes get no quit hook.
                if (this.currentSequence != null)
                {
                    this.currentSequence.OnApplicationQuit();
                }

            }
            catch
            {
            }
        }
        #endregion

        #region internal methods


        /// <summary>
        /// ゲーム画面へ遷移させる例外リカバリシーケンスを挿し込む
        /// </summary>
        /// <param name="dialogText">ダイアログで表示するメッセージ。</param>
        protected void safetyLogout(string dialogText)
        {
            // Lets derived classes show a dialog with their own text. The current sequence is
            // exited and replaced, and the new dialog is entered and updated at once so it appears
            // this frame. isExceptionThrown is left as is unless this path itself throws, in which
            // case the exception overload takes over.
            try
            {
                if (this.currentSequence != null)
                {
                    this.currentSequence.OnExit();
                }

                this.currentSequence = new SafetyLogoutDialogSequence<Derived>(dialogText, this as Derived);
                this.currentSequence.OnEntry();
                this.currentSequence.OnUpdate();
            }
            catch (Exception e)
            {
                isExceptionThrown = true;
                safetyLogout(e);
            }
        }
        /// <summary>
        /// 想定外例外が発生したので、ゲーム画面に強制送還する
        /// <para>exceptionがnullの場合は、<paramref name="outerPlace"/>のみが例外情報としてセーフティログアウトログに記録される。</para>
        /// </summary>
        void safetyLogout(Exception e, string outerPlace = null)
        {
            // For example, "<manager type name>(<sequence type>)"; a non-empty outerPlace replaces
            // the whole string, so the manager and sequence names are then dropped.
            string place = this.GetType().Name;
                
            if (this.currentSequence != null)
            {
                place += string.Format("({0})", this.currentSequence.GetType());
            }
            if (!string.IsNullOrEmpty(outerPlace))
            {
                place = outerPlace;
            }

            string exceptionMessage = e.Message;
            string exceptionDetail = e.ToString();

            // The log and the play-log flush come before any sequence exit, so they are written
            // even if the exit below fails.
            SafetyLogoutLog.Write(
                place, 
                exceptionMessage, 
                exceptionDetail, 
                Global.GlobalSequenceRecorder.getHistoryByLatestToLogin());

            //保存
            PlayLog.Flush();

            BribeVex.SpAPI.Finish(/*epfFlag:*/true);
            BribeVex.SpAPI.DebugFinish();


            // Exit errors are discarded so the dialog is always installed; the old sequence gets
            // no further calls.
            if ( this.currentSequence != null )
            {
                try
                {
                    this.currentSequence.OnExit();
                }
                catch
                {
                    // ignore scene exit error.
                }
            }

            // The cast fails only when the runtime object is not Derived; then the app is asked to
            // quit instead of showing the dialog.
            var implementedSelf = this as Derived;
            if (implementedSelf != null)
            {
                this.currentSequence = new SafetyLogoutDialogSequence<Derived>("エラーが発生しました。\nタイトル画面に戻ります。", implementedSelf);
                this.currentSequence.OnEntry();
                this.currentSequence.OnUpdate();
            }
            else
            {
                //アプリ終了する
                Application.Quit();
            }
        }

        /// <summary>
        /// Follows the same steps as the exception path, except that it writes a fixed play-log
        /// line and no SafetyLogoutLog entry.
        /// </summary>
        void sessionTimedOut()
        {

            PlayLog.AppendLine("MAIN", "Session timedout.");

            //保存
            PlayLog.Flush();

            BribeVex.SpAPI.Finish(/*epfFlag:*/true);
            BribeVex.SpAPI.DebugFinish();


            if (this.currentSequence != null)
            {
                try
                {
                    this.currentSequence.OnExit();
                }
                catch
                {
                    // ignore scene exit error.
                }
            }

            var implementedSelf = this as Derived;
            if (implementedSelf != null)
            {
                this.currentSequence = new SafetyLogoutDialogSequence<Derived>("一定時間アクセスがなかったため、\nサーバーから切断されました。", implementedSelf);
                this.currentSequence.OnEntry();
                this.currentSequence.OnUpdate();
            }
            else
            {
                //アプリ終了する
                Application.Quit();
            }
        }

        void failedToLoadAE()
        {
            // The logged text is a JSON object with "name" and "error" keys, taken from the last
            // failed file set.
            var json = new System.Collections.Hashtable();
            json.Add("name", DraveBex.FileManage.AEFileSetManager.LastLoadErrorSetName);
            json.Add("error", DraveBex.FileManage.AEFileSetManager.LastLoadError);
            var jsonText = NewJSON.JsonEncode(json);

            PlayLog.AppendLine("RESOURCE", jsonText);

            //保存
            PlayLog.Flush();

            BribeVex.SpAPI.Finish(/*epfFlag:*/true);
            BribeVex.SpAPI.DebugFinish();


            if (this.currentSequence != null)
            {
                try
                {
                    this.currentSequence.OnExit();
                }
                catch
                {
                    // ignore scene exit error.
                }
            }

            var implementedSelf = this as Derived;
            if (implementedSelf != null)
            {
                this.currentSequence = new SafetyLogoutDialogSequence<Derived>("ファイルの読み込みに失敗しました。", implementedSelf);
                this.currentSequence.OnEntry();
                this.currentSequence.OnUpdate();
            }
            else
            {
                //アプリ終了する
                Application.Quit();
            }
        }
        #endregion
    }
}
