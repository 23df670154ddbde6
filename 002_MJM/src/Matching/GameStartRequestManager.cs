/*
 * Sends the game-start request to the server through a small state machine that retries after
 * failures, waiting longer each time. Request resets the shared static state and runs OnUpdate,
 * which keeps stepping through modes until a step leaves the mode unchanged. The START step sends
 * the request, and WAIT then stalls until the onReceive callback records the response and runs
 * OnUpdate again. A failure starts WaitFunc on a global coroutine, which after the delay moves the
 * machine back to START, or to END if giveUpGameStart cleared isRunning in the meantime. All state
 * is static, so only one run exists at a time, and Request is ignored while isRunning is true.
 */
namespace Matching
{
    /// <summary>
    /// ゲームスタートのリトライロジックを分離するためのクラス
    /// </summary>
    static class GameStartRequestManager
    {
        /// <summary>
        /// True from Request until the machine reaches SUCCESS or END, or until giveUpGameStart is
        /// called; while it is true, Request returns without doing anything.
        /// </summary>
        static bool isRunning;
        /// <summary>
        /// Response holder for the current run; WaitFunc compares the reference it captured against
        /// this field to tell whether a newer Request has replaced the run.
        /// </summary>
        static GetGameStartResponse game_start_response;
        enum MODE
        {
            INIT = 0,
            START = 1,
            WAIT = 2,
            SUCCESS = 3,
            FAILED = 4,
            RETRYWAIT = 5,
            END = 6,
            MAX = 7,
        };

        /// <summary>
        /// Current state; OnUpdate reads and advances it, and WaitFunc sets it to START or END
        /// before calling OnUpdate.
        /// </summary>
        static MODE mode;

        /// <summary>
        /// Number of retries allowed after the first failed attempt, so one run sends at most 21
        /// requests if every one fails.
        /// </summary>
        static readonly int retryMaxCount = 20;

        /// <summary>
        /// Per-run record of the latest response flags, the retry count and the last chosen delay.
        /// </summary>
        private class GetGameStartResponse
        {
            private int retry_count;
            private bool isResponse;
            private bool isGameStartSuccess;
            private float next_try_time;

            public GetGameStartResponse()
            {
                retry_count = 0;
                isResponse = false;
                isGameStartSuccess = false;
                next_try_time = 0.0f;
            }

            public void setResponse()
            {
                isResponse = true;
            }

            /// <summary>
            /// Called in START before sending, so WAIT does not act on the previous attempt's
            /// response.
            /// </summary>
            public void resetResponse()
            {
                isResponse = false;
                isGameStartSuccess = false;
            }

            public void setSuccess(bool _is_game_start_success)
            {
                isGameStartSuccess = _is_game_start_success;
            }

            public bool checkResponse()
            {
                return isResponse;
            }

            public bool isSuccess()
            {
                return isGameStartSuccess;
            }

            public void SuccessDataSet()
            {
            }

            public int getRetryCount()
            {
                return retry_count;
            }

            public void addRetryCount()
            {
                retry_count++;
            }

            /// <summary>
            /// Picks the delay in seconds from the retry count, which FAILED has already
            /// incremented: count 1 gives 1, 2 gives 5, 3 gives 10, 4 gives 30, and 5 or more gives
            /// 60, so the first failure waits 1 second and the fifth and later failures wait 60.
            /// </summary>
            public float setWaitTimer()
            {
                switch (retry_count)
                {
                    case 0:
                    case 1:
                        next_try_time = 1.0f;
                        break;
                    case 2:
                        next_try_time = 5.0f;
                        break;
                    case 3:
                        next_try_time = 10.0f;
                        break;
                    case 4:
                        next_try_time = 30.0f;
                        break;
                    default:
                        next_try_time = 60.0f;
                        break;
                }
                return next_try_time;
            }

            public bool isOverTryTime()
            {
                if (UnityEngine.Time.realtimeSinceStartup > next_try_time)
                {
                    return true;
                }
                return false;
            }


        }

        #region 外部メソッド

        public static void Request()
        {
            if (isRunning == true)
            {
                return;
            }
            isRunning = true;
            game_start_response = new GetGameStartResponse();
            mode = MODE.INIT;
            // Runs INIT and START in one call and stops in WAIT, because the reset response leaves
            // WAIT unchanged until onReceive calls OnUpdate again.
            OnUpdate();
        }

        /// <summary>
        /// Started from FAILED with the delay from setWaitTimer; the machine sits idle in
        /// RETRYWAIT, so after the wait this coroutine sets the mode and calls OnUpdate itself.
        /// </summary>
        public static System.Collections.IEnumerator WaitFunc(float seconds)
        {
            log_out("retry timing " + seconds);
            GetGameStartResponse _response = game_start_response;
            yield return new UnityEngine.WaitForSeconds(seconds);
            // A newer Request has replaced this run, so this wait no longer drives the machine.
            if (_response != game_start_response)
            {
                yield break;
            }
            if (isRunning == true)
            {
                log_out("retry start");
                mode = MODE.START;

            }
            else
            {
                log_out("no need to retry");
                // giveUpGameStart was called during the delay, so the machine goes to END instead
                // of sending again.
                mode = MODE.END;
            }
            OnUpdate();
        }

        public static void giveUpGameStart()
        {
            // Only clears isRunning and leaves the mode as it is, so a failure after this still
            // schedules a retry wait, which then ends the machine in END instead of sending again.
            isRunning = false;
        }
        #endregion //外部メソッド

        /// <summary>
        /// Records that a response arrived and whether it succeeded, then runs OnUpdate so the WAIT
        /// step can move on to SUCCESS or FAILED.
        /// </summary>
        private static void onReceive(bool success, System.Net.HttpStatusCode statusCode)
        {
            game_start_response.setResponse();
            game_start_response.setSuccess(success);
            OnUpdate();
        }

        //俺的ステートマシンアップデート
        private static void OnUpdate()
        {
            MODE _old_mode = mode;
            int _count = 0;
            // Each pass that changes the mode leads to another pass, so several transitions can
            // happen in one call; the loop stops at the first pass that leaves the mode unchanged,
            // or after 100 passes.
            do
            {
                _old_mode = mode;
                switch (mode)
                {
                    //処理に入る前に何らかの処理をしたいときのため
                    case MODE.INIT:
                        {
                            mode = MODE.START;
                            game_start_response = new GetGameStartResponse();
                            break;
                        }
                    //処理開始
                    case MODE.START:
                        {
                            //通信開始
                            game_start_response.resetResponse();
                            MJM.Network.ApplicationServerAPI.RequestGameStart(onReceive);
                            log_out("start");

                            //待機へ
                            mode = MODE.WAIT;
                            break;
                        }
                    //待機中
                    case MODE.WAIT:
                        {
                            // Without a response the mode stays WAIT, which ends the loop until
                            // onReceive calls in again.
                            if (game_start_response.checkResponse() == true)
                            {
                                log_out("response");
                                //リターンが来ていれば
                                if (game_start_response.isSuccess() == true)
                                {
                                    mode = MODE.SUCCESS;
                                }
                                else
                                {
                                    mode = MODE.FAILED;
                                }
                            }
                            break;
                        }
                    //通信がうまくいった
                    case MODE.SUCCESS:
                        {
                            log_out("success " + game_start_response.getRetryCount());
                            isRunning = false;
                            mode = MODE.END;
                            break;
                        }
                    //通信に失敗した
                    case MODE.FAILED:
                        {
                            log_out("fail " + game_start_response.getRetryCount());
                            // Counts 0 to 19 still retry, and the failure that arrives with the
                            // count at 20 gives up.
                            if (game_start_response.getRetryCount() < retryMaxCount)
                            {
                                game_start_response.addRetryCount();
                                //プラットフォームによる滞在時間に制御されるため
                                float _wait_timer = game_start_response.setWaitTimer();
                                // The coroutine, not this loop, moves the machine out of
                                // RETRYWAIT.
                                GlobalSceneManager.StartGlobalCoroutine(WaitFunc(_wait_timer));
                                mode = MODE.RETRYWAIT;
                            }
                            else
                            {
                                log_out("retry give up");
                                mode = MODE.END;
                            }
                            break;
                        }

                    //リトライできるかどうかのウェイト
                    case MODE.RETRYWAIT:

                        // Leaves the mode unchanged, so the loop exits here until WaitFunc sets
                        // the next mode.
                        break;
                    //ステートマシン終了
                    case MODE.END:
                        {
                            isRunning = false;
                            break;
                        }
                    default:
                        break;
                }
                if (_old_mode == mode) break;
			} while (++_count < 100);
        }

        #region LOG
        static void log_out(string str)
        {
        }
        #endregion
    }
}
