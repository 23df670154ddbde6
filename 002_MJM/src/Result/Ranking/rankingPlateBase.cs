/*
 * Wraps one AEPlayer plate object together with its screen manager and the user and CPU IDs it was
 * made for, and offers setters that place and scale it. Each setter returns early when the player
 * is null, which Dispose causes, so moving a disposed plate is ignored.
 */
using System;

using UnityEngine;

namespace Result.Ranking {
    internal class RankingPlateBase : IDisposable {
        /// <summary>
        /// 画像を反映させるディスプレイマネージャーを設定
        /// NOTE: m_base自体にやらせる形でもいいかも。
        /// </summary>
        protected AEAuthScreenManager m_screen_manager;

        protected DraveBex.AEPlayer m_base;

        protected int m_user_id;

        protected int m_cpu_id;

        public RankingPlateBase(DraveBex.AEPlayer in_base_auth, AEAuthScreenManager in_manager, int in_user_id, int in_cpu_id) {
            this.m_screen_manager = in_manager;

            this.m_base = in_base_auth;
            this.m_user_id = in_user_id;
            this.m_cpu_id = in_cpu_id;
        }

        public DraveBex.AEPlayer PlateBase {
            get { return m_base; }
        }

        /// <summary>
        /// プレート登録されたプレイヤーのユーザーID
        /// </summary>
        public int UserID {
            get { return this.m_user_id; }
        }

        /// <summary>
        /// プレート登録されたプレイヤーのCPUID
        /// </summary>
        public int CpuID {
            get { return this.m_cpu_id; }
        }

        /// <summary>
        /// プレートの高さ
        /// NOTE: 制御しやすいようにY軸のみ
        /// </summary>
        public float localPositionY {
            set {
                if (m_base == null) {
                    return;
                }

                // Sets the whole local position, so X and Z are reset to 0 on each call; the
                // display only ever sets Y.
                m_base.gameObject.transform.localPosition = new Vector3(0, value, 0);
            }
        }

        public float localScaleXY {
            set {
                if (m_base == null) {
                    return;
                }

                // Z scale stays 1, so only width and height change.
                m_base.gameObject.transform.localScale = new Vector3(value, value, 1);
            }
        }

        public virtual void Dispose() {
            // The player is disposed once and the reference cleared, so a second call does
            // nothing.
            if (m_base != null) {
                m_base.Dispose();
                m_base = null;
            }
        }
    }
    // クラスここまで
}
