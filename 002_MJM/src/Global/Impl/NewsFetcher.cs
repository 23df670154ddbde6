/*
 * Polls the application server for a news message on a global coroutine that runs once per frame
 * until disposed. The next fetch time starts at zero, so the first request goes out on the first
 * frame. Only one request is in flight at a time, guarded by isRequesting. The response callback
 * sets Message and schedules the next poll. After success it waits the span the server returned;
 * after failure it waits a fixed three minutes with Message cleared. Fetch pulls the next poll
 * forward to now.
 */
using System;
using System.Collections;
using System.Net;

using UnityEngine;

namespace Global.Impl
{
    class NewsFetcher : IDisposable
    {
        /// <summary>
        /// Delay before the next poll after a failed request: 3 minutes, or 180 seconds.
        /// </summary>
        private static readonly TimeSpan RetryTimeSpan = new TimeSpan(0 , 3 , 0);

        private float nextFetchTime;
        private bool isRequesting;
        private bool isDisposed = false;

        public NewsFetcher()
        {
            // The coroutine keeps running until Dispose sets isDisposed, which its loop checks
            // once per frame.
            GlobalSceneManager.StartGlobalCoroutine(fetchTask());
        }

        public string Message { get; private set; }

        /// <summary>
        /// Moves the scheduled time to now so the coroutine sends a request on its next frame. It
        /// is ignored while a request is pending, because onReceived would overwrite the schedule
        /// anyway.
        /// </summary>
        public void Fetch()
        {
            if (isDisposed)
                return;

            if (isRequesting)
                return;

            nextFetchTime = Time.time;
        }

        public void Dispose()
        {
            if (!isDisposed)
                isDisposed = true;
        }

        IEnumerator fetchTask()
        {
            while (!isDisposed)
            {
                if (nextFetchTime <= Time.time && !isRequesting)
                {
                    MJM.Network.ApplicationServerAPI
                        .RequestNews(onReceived);
                    isRequesting = true;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        void onReceived(bool success, HttpStatusCode statusCode, string message, TimeSpan requestSpan)
        {
            if(!isDisposed)
            {
                if(!success)
                {
                    // For example, a failure at Time.time 100 schedules the next poll at 280.
                    nextFetchTime = Time.time + (float)RetryTimeSpan.TotalSeconds;
                    Message = null;
                }else
                {
                    nextFetchTime = Time.time + (float)requestSpan.TotalSeconds;
                    Message = message;
                }
            }

            // Cleared even after disposal so the flag never stays stuck.
            isRequesting = false;
        }
    }
}
