/*
 * Fills a ranking plate's layers: the rank with an English ordinal suffix, a name, a dani icon and
 * an avatar image. Both images are created as sprites, parented under the plate's player and given
 * one priority above it; Dispose destroys them and their materials before the base class disposes
 * the player. Rank keeps its number so that the display can position plates by it and IsHideRank
 * can restore it.
 */
using System;

using UnityEngine;


namespace Result.Ranking {
    /// <summary>
    /// ランキングプレート
    /// </summary>
    internal class RankingPlateSimple : RankingPlateBase {
        /// <summary>
        /// アバター画像
        /// </summary>
        private DraveBex.AESprite m_avatar_sprite;

        /// <summary>
        /// ダニ画像
        /// </summary>
        private DraveBex.AESprite m_dani_sprite;

        /// <summary>
        /// ランキング順位
        /// </summary>
        private int m_rank;

        public RankingPlateSimple(DraveBex.AEPlayer in_base_auth, AEAuthScreenManager in_manager, int in_user_id, int in_cpu_id)
            : base(in_base_auth, in_manager, in_user_id, in_cpu_id) {
        }

        public DraveBex.AESprite AvatarSprite {
            get { return m_avatar_sprite; }
        }

        /// <summary>
        /// Sprites and their materials are destroyed before base.Dispose, while the player they are
        /// parented to still exists.
        /// </summary>
        public override void Dispose() {
            if (m_avatar_sprite != null) {
                UnityEngine.Object.Destroy(m_avatar_sprite.material);
                UnityEngine.Object.Destroy(m_avatar_sprite);
                m_avatar_sprite = null;
            }

            if (m_dani_sprite != null) {
                UnityEngine.Object.Destroy(m_dani_sprite.material);
                UnityEngine.Object.Destroy(m_dani_sprite);
                m_dani_sprite = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// 順位
        /// </summary>
        public int Rank {
            get { return m_rank; }
            // When the player is null the value is dropped and Rank keeps its old number.
            set {
                if (m_base == null) {
                    return;
                }

                m_rank = value;
                var font = m_base.FindTextLayer("RANK__TEXT");
                // The tens digit is checked first: 12 gives (12/10)%10 = 1, so "12th", and 112
                // gives 11%10 = 1, so "112th". Otherwise the last digit picks st, nd or rd, e.g.
                // 23 gives "23rd", and 0 or 4–9 give "th".
                if (font != null) {
                    // 数値表示
                    font.Text = m_rank.ToString();

                    // 接尾辞の反映
                    if (((m_rank / 10) % 10) == 1) {
                        // 11th - 19th, 111th - 119th,...
                        font.Text += "th";
                    } else if ((m_rank % 10) == 1) {
                        // 1st, 21st - 91st
                        font.Text += "st";
                    } else if ((m_rank % 10) == 2) {
                        // 2nd, 22nd - 92nd
                        font.Text += "nd";
                    } else if ((m_rank % 10) == 3) {
                        // 3rd, 23rd - 93rd
                        font.Text += "rd";
                    } else {
                        // 4-10th, 24th - 100th,... 440th
                        font.Text += "th";
                    }
                }
            }
        }

        /// <summary>
        /// 順位を"---"にする
        /// </summary>
        public bool IsHideRank {
            // true only overwrites the text; false reassigns the stored rank through Rank, which
            // brings back the number and its suffix.
            set {
                if (value) {
                    var font = m_base.FindTextLayer("RANK__TEXT");
                    if (font != null) {
                        font.Text = "---";
                    }
                } else {
                    Rank = m_rank;
                }
            }
        }

        /// <summary>
        /// 名前
        /// </summary>
        public string Name {
            set {
                if (m_base == null) {
                    return;
                }

                var font = m_base.FindTextLayer("NAME__TEXT");
                if (font != null) {
                    font.Text = value;
                }
            }
        }

        /// <summary>
        /// 段位
        /// </summary>
        public MJM.DaniLevel Dani {
            set {
                if (m_base == null) {
                    return;
                }

                // A level with no texture leaves the plate without a dani icon.
                var texture = MJM.DaniTexture.GetDaniTexture(value);
                if (texture == null) {
                    return;
                }

                // The full texture rect (0,0,1,1) is used, and the sprite is then parented to the
                // plate so it moves and scales with it.
                m_dani_sprite = DraveBex.AEItemCreator.CreateAESprite(texture.name, m_screen_manager, texture, new Rect(0, 0, 1, 1), false);
                if (m_dani_sprite == null) {
                    return;
                }

                // 前景に出てくるように調整
                m_dani_sprite.priority = m_base.priority + 1;
                m_dani_sprite.transform.parent = m_base.transform;

                // レイヤー位置に調整
                DraveBex.AEFunctions.SnapToAELayer(m_base, "DANI__POS", m_dani_sprite);
            }
        }

        /// <summary>
        /// アバター画像を反映
        /// </summary>
        public Texture AvatarTexture {
            set {
                if (m_base == null) {
                    return;
                }

                // value.name is read before any null check, so value must not be null.
                m_avatar_sprite = DraveBex.AEItemCreator.CreateAESprite(value.name, m_screen_manager, value, new Rect(.15f, 0.3f, 0.7f, 0.5f), true);

                if (m_avatar_sprite == null) {
                    return;
                }

                // 前景に出てくるように調整
                m_avatar_sprite.priority = m_base.priority + 1;
                m_avatar_sprite.transform.parent = m_base.transform;

                // レイヤー位置と回転に調整
                DraveBex.AEFunctions.SnapToAELayer(m_base, "AVATAR__POS", m_avatar_sprite);

                // The anchor is set to half the sprite's width and height, its centre, before the
                // 0.65 scale is applied.
                m_avatar_sprite.anchorPoint = new Vector3(m_avatar_sprite.width * .5f, m_avatar_sprite.height * .5f, 0);

                var scale = 0.65f;
                m_avatar_sprite.transform.localScale = new Vector3(scale, scale, 1);
            }
        }
    }
}
