/*
 * Static wrapper around the Noah rewarded video calls. StartVideoAds checks that the video for
 * ZoneId is ready, stores the caller's two callbacks in static fields and asks Noah to show the
 * video with two private handlers. Each handler turns the "result" entry into a ResultGlossomState
 * and passes it on. Only one pair of callbacks is held, so a later start replaces the earlier
 * pair.
 */
using AEU = DraveBex;

using ZENROTOR;

using System;
using System.Collections;
using System.Collections;



using UnityEngine;
using NoahUnity;
using Sound;

using ZENROTOR;



namespace Result
{
    public static class NoahVideoAds
    {
        public delegate void VideoRewardCallback(Noah.ResultGlossomState state);
        public delegate void VideoPlayCallback(Noah.ResultGlossomState state);

        /// <summary>
        /// ビデオ動画を再生して広告配信を示す成功報酬を受け取る準備をします。ビデオ動画の再生要求が受け入れられたら成功報酬でtrueが返ります。
        /// ビデオ動画の再生を取り消した場合はビデオの再生状態がONResultGlossomVideoClosedで、ビデオの再生状態のコールバックでの成功報酬の受け渡しはできません。
        /// </summary>
        /// <param name="rewardCallback">ビデオ動画を再生して広告配信を示す成功報酬受け取り結果のコールバック関数（引数：成功報酬）</param>
        /// <param name="playCallback">ビデオ動画の再生状態コールバック関数（引数：再生状態）</param>
        public static bool StartVideoAds( VideoRewardCallback rewardCallback=null , VideoPlayCallback playCallback = null )
        {
            // When the video is not ready, it returns false and leaves the earlier callbacks in
            // place.
            if(!isReady())
            {
                return false;
            }

            // Either callback may be null; the handlers check before calling.
            NoahVideoAds.rewardCallback = rewardCallback;
            NoahVideoAds.playCallback = playCallback;

            Noah.Instance.NoahGlossomShowRewardVideo(ZoneId, GlossomVideoPlayCallBack, GlossomVideoRewardCallBack);
            return true;
        }

        /// <summary>
        /// 指定したZoneIDの動画広告の再生準備が整っているかを確認します。
        /// </summary>
        /// <returns>動画広告が動画再生の準備ができているか否かを取得</returns>
        public static bool isReady()
        {
            return Noah.Instance.NoahGlossomIsReady(ZoneId);
        }

        private static void GlossomVideoPlayCallBack(Hashtable hashTable)
        {
            // A null table is ignored, and no callback is made.
            if (hashTable == null) 
            {
                return;
            }

            string result = hashTable["result"].ToString();
            // Enum.Parse throws when the text matches no ResultGlossomState member. A missing
            // "result" key throws on ToString before that.
            Noah.ResultGlossomState state = (Noah.ResultGlossomState)Enum.Parse(typeof(Noah.ResultGlossomState), result);

            if (playCallback != null)
            {
                playCallback(state);
            }

           }
        static void GlossomVideoRewardCallBack(Hashtable hashTable)
        {
            if (hashTable == null)
            {
                return;
            }
            string result = hashTable["result"].ToString();
            // Parsed the same way as in the play handler, with the same exceptions on unknown or
            // missing results.
            Noah.ResultGlossomState state = (Noah.ResultGlossomState)Enum.Parse(typeof(Noah.ResultGlossomState), result);

            if (rewardCallback != null)
            {
                rewardCallback(state);
            }

           
        }


        static VideoPlayCallback playCallback;
        static VideoRewardCallback rewardCallback;

        /// <summary>
        /// Read once, when the class is first used, so zoneIds must already hold at least one
        /// entry.
        /// </summary>
        public static String ZoneId = NoahVideoAdsUnity.NoahVideoAdsHandler.zoneIds[0];
    }
}
