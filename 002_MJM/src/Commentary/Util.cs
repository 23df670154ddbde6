/*
 * Maps seats and pro call IDs to voice IDs for spoken calls, turns tile numbers into short text
 * keys, and holds per-kyoku and per-game voice counters. The static constructor fills a table of
 * ProVoiceInfo rows once. getProCallVoice searches that table, and GetSeatCallVoice tries it first
 * when SpAPI reports the seat as a Pro account. Otherwise, or if the search gives CVID.NULL, a
 * fixed seat-relative voice is chosen. SeatCallKind values double as indexes into three-element
 * arrays, so their order must match those arrays. VoiceInfo keeps counters that onInitKyoku rolls
 * over at each new kyoku.
 */
using System.Collections.Generic;
using System.Text;
using MJM;
using BribeVex;
using CallID = Commentary.ProDefines.CallID;

namespace Commentary
{
    /// <summary>
    /// 解説で使用するユーティリティクラスです。
    /// </summary>

    public class Util
    {
        /// <summary>
        /// One row of the lookup table: a call ID with its three voice IDs, one per SeatCallKind.
        /// The fields are readonly, so a row never changes after the static constructor builds it.
        /// </summary>
        private class ProVoiceInfo
        {
            public readonly CallID CallID;		/// コールID
            public readonly CVID HostCall;		/// ホストコール
            public readonly CVID HostShout;		/// ホストの叫び声
            public readonly CVID CommentatorCall;		/// 解説コール

            public ProVoiceInfo(CallID callID, CVID hostCall, CVID hostShout, CVID commentatorCall)
            {
                CallID = callID;
                HostCall = hostCall;
                HostShout = hostShout;
                CommentatorCall = commentatorCall;
            }
        }
        /// <summary>
        /// 席のコールの種類
        /// </summary>

        public enum SeatCallKind
        {
            /// <summary>
            /// The numeric values 0, 1 and 2 are used directly as indexes into the seat arrays in
            /// GetSeatCallVoice, so any new member needs a matching slot in each of those arrays.
            /// </summary>
            CallOfHost = 0,     /// ホストによるコール
            ShoutOfHost = 1,    /// ホストによる叫び声
            CallOfCommentator = 2,      /// 解説者によるコール
        }

        /// <summary>
        /// Written only by the static constructor and read by getProCallVoice. Row order matters
        /// only if two rows share a call ID, since the first match wins.
        /// </summary>
        static List<ProVoiceInfo> pro_call_info_array;          /// プロコール情報

        /// <summary>
        /// Runs once before Util is first used, so the table is complete before any lookup.
        /// </summary>
        static Util()
        {
            var array = new List<ProVoiceInfo>();
            // getProCallVoice falls back to this None row when a call ID has no row of its own, so
            // removing it changes that fallback into CVID.NULL.
            array.Add(new ProVoiceInfo(CallID.None, CVID.H_PRO, CVID.H_PRO_SHOUT, CVID.C_PRO));                                 // ボイス無し
            array.Add(new ProVoiceInfo(CallID.SuzukiTarou, CVID.H_PRO_NAME_TAROU, CVID.H_PRO_NAME_TAROU_SHOUT, CVID.C_PRO_NAME_TAROU));
            array.Add(new ProVoiceInfo(CallID.SuzukiTatsuya, CVID.H_PRO_NAME_TATSUYA, CVID.H_PRO_NAME_TATSUYA_SHOUT, CVID.C_PRO_NAME_TATSUYA));
            array.Add(new ProVoiceInfo(CallID.ShibukawaNanba, CVID.H_PRO_NAME_SHIBUKAWA, CVID.H_PRO_NAME_SHIBUKAWA_SHOUT, CVID.C_PRO_NAME_SHIBUKAWA));
            array.Add(new ProVoiceInfo(CallID.AiuchiYoshie, CVID.H_PRO_NAME_AIUCHI, CVID.H_PRO_NAME_AIUCHI_SHOUT, CVID.C_PRO_NAME_AIUCHI));
            array.Add(new ProVoiceInfo(CallID.UnusedPro1, CVID.H_PRO, CVID.H_PRO_SHOUT, CVID.C_PRO));                                     // 未使用プロ（ボイス無しと同様）
            array.Add(new ProVoiceInfo(CallID.MurakamiJyun, CVID.H_PRO_NAME_MURAKAMI, CVID.H_PRO_NAME_MURAKAMI_SHOUT, CVID.C_PRO_NAME_MURAKAMI));
            array.Add(new ProVoiceInfo(CallID.SatouKiyomasa, CVID.H_PRO_NAME_SATOU, CVID.H_PRO_NAME_SATOU_SHOUT, CVID.C_PRO_NAME_SATOU));
            array.Add(new ProVoiceInfo(CallID.AraiKeibun, CVID.H_PRO_NAME_ARAI, CVID.H_PRO_NAME_ARAI_SHOUT, CVID.C_PRO_NAME_ARAI));
            array.Add(new ProVoiceInfo(CallID.IshiiKazuma, CVID.H_PRO_NAME_ISHII, CVID.H_PRO_NAME_ISHII_SHOUT, CVID.C_PRO_NAME_ISHII));
            array.Add(new ProVoiceInfo(CallID.HinataAiko, CVID.H_PRO_NAME_HINATA, CVID.H_PRO_NAME_HINATA_SHOUT, CVID.C_PRO_NAME_HINATA));
            array.Add(new ProVoiceInfo(CallID.KobayashiGou, CVID.H_PRO_NAME_KOBAYASHI, CVID.H_PRO_NAME_KOBAYASHI_SHOUT, CVID.C_PRO_NAME_KOBAYASHI));
            array.Add(new ProVoiceInfo(CallID.OoiTakaharu, CVID.H_PRO_NAME_OOI, CVID.H_PRO_NAME_OOI_SHOUT, CVID.C_PRO_NAME_OOI));
            array.Add(new ProVoiceInfo(CallID.KiharaKouichi, CVID.H_PRO_NAME_KIHARA, CVID.H_PRO_NAME_KIHARA_SHOUT, CVID.C_PRO_NAME_KIHARA));
            array.Add(new ProVoiceInfo(CallID.MatsugaseTakaya, CVID.H_PRO_NAME_MATSUGASE, CVID.H_PRO_NAME_MATSUGASE_SHOUT, CVID.C_PRO_NAME_MATSUGASE));
            array.Add(new ProVoiceInfo(CallID.Mizumakiwataru, CVID.H_PRO_NAME_MIZUMAKI, CVID.H_PRO_NAME_MIZUMAKI_SHOUT, CVID.C_PRO_NAME_MIZUMAKI));
            array.Add(new ProVoiceInfo(CallID.SakamotoMasashi, CVID.H_PRO_NAME_SAKAMOTO, CVID.H_PRO_NAME_SAKAMOTO_SHOUT, CVID.C_PRO_NAME_SAKAMOTO));
            array.Add(new ProVoiceInfo(CallID.OshidaYukio, CVID.H_PRO_NAME_OSHIDA, CVID.H_PRO_NAME_OSHIDA_SHOUT, CVID.C_PRO_NAME_OSHIDA));
            array.Add(new ProVoiceInfo(CallID.YajimaTooru, CVID.H_PRO_NAME_YAJIMA, CVID.H_PRO_NAME_YAJIMA_SHOUT, CVID.C_PRO_NAME_YAJIMA));
            array.Add(new ProVoiceInfo(CallID.KoudouSeiichi, CVID.H_PRO_NAME_KONDOU, CVID.H_PRO_NAME_KONDOU_SHOUT, CVID.C_PRO_NAME_KONDOU));
            array.Add(new ProVoiceInfo(CallID.OosawaFumina, CVID.H_PRO_NAME_OOSAWA, CVID.H_PRO_NAME_OOSAWA_SHOUT, CVID.C_PRO_NAME_OOSAWA));
            array.Add(new ProVoiceInfo(CallID.IshiiAya, CVID.H_PRO_NAME_ISHII, CVID.H_PRO_NAME_ISHII_SHOUT, CVID.C_PRO_NAME_ISHII));
            array.Add(new ProVoiceInfo(CallID.IshibashiNobuhiro, CVID.H_PRO_NAME_ISHIBASHI, CVID.H_PRO_NAME_ISHIBASHI_SHOUT, CVID.C_PRO_NAME_ISHIBASHI));
            array.Add(new ProVoiceInfo(CallID.KayamoriSayaka, CVID.H_PRO_NAME_KAYAMORI, CVID.H_PRO_NAME_KAYAMORI_SHOUT, CVID.C_PRO_NAME_KAYAMORI));
            array.Add(new ProVoiceInfo(CallID.OohiraAki, CVID.H_PRO_NAME_OOHIRA, CVID.H_PRO_NAME_OOHIRA_SHOUT, CVID.C_PRO_NAME_OOHIRA));
            array.Add(new ProVoiceInfo(CallID.AgaHisanao, CVID.H_PRO_NAME_AGA, CVID.H_PRO_NAME_AGA_SHOUT, CVID.C_PRO_NAME_AGA));
            array.Add(new ProVoiceInfo(CallID.AsakuraYukari, CVID.H_PRO_NAME_ASAKURA, CVID.H_PRO_NAME_ASAKURA_SHOUT, CVID.C_PRO_NAME_ASAKURA));
            array.Add(new ProVoiceInfo(CallID.TaniiShigefumi, CVID.H_PRO_NAME_TANII, CVID.H_PRO_NAME_TANII_SHOUT, CVID.C_PRO_NAME_TANII));
            array.Add(new ProVoiceInfo(CallID.ShimizuEiji, CVID.H_PRO_NAME_SHIMIZU, CVID.H_PRO_NAME_SHIMIZU_SHOUT, CVID.C_PRO_NAME_SHIMIZU));
            array.Add(new ProVoiceInfo(CallID.AsamiMaki, CVID.H_PRO_NAME_ASAMI, CVID.H_PRO_NAME_ASAMI_SHOUT, CVID.C_PRO_NAME_ASAMI));
            array.Add(new ProVoiceInfo(CallID.AshikiYuu, CVID.H_PRO_NAME_ASHIKI, CVID.H_PRO_NAME_ASHIKI_SHOUT, CVID.C_PRO_NAME_ASHIKI));
            array.Add(new ProVoiceInfo(CallID.SuzukiYuu, CVID.H_PRO_NAME_SUZUKI, CVID.H_PRO_NAME_SUZUKI_SHOUT, CVID.C_PRO_NAME_SUZUKI));
            array.Add(new ProVoiceInfo(CallID.SakaiHidetaka, CVID.H_PRO_NAME_SAKAI, CVID.H_PRO_NAME_SAKAI_SHOUT, CVID.C_PRO_NAME_SAKAI));
            array.Add(new ProVoiceInfo(CallID.UenoAimi, CVID.H_PRO_NAME_UENO, CVID.H_PRO_NAME_UENO_SHOUT, CVID.C_PRO_NAME_UENO));
            array.Add(new ProVoiceInfo(CallID.NakabayashiKei, CVID.H_PRO_NAME_NAKABAYASHI, CVID.H_PRO_NAME_NAKABAYASHI_SHOUT, CVID.C_PRO_NAME_NAKABAYASHI));
            array.Add(new ProVoiceInfo(CallID.ShirotaMio, CVID.H_PRO_NAME_SHIROTA, CVID.H_PRO_NAME_SHIROTA_SHOUT, CVID.C_PRO_NAME_SHIROTA));
            array.Add(new ProVoiceInfo(CallID.NiitsuKiyoshi, CVID.H_PRO_NAME_NIITSU, CVID.H_PRO_NAME_NIITSU_SHOUT, CVID.C_PRO_NAME_NIITSU));
            array.Add(new ProVoiceInfo(CallID.KanekoMasateru, CVID.H_PRO_NAME_KANEKO, CVID.H_PRO_NAME_KANEKO_SHOUT, CVID.C_PRO_NAME_KANEKO));
            array.Add(new ProVoiceInfo(CallID.TsuchidaKousyou, CVID.H_PRO_NAME_TSUCHIDA, CVID.H_PRO_NAME_TSUCHIDA_SHOUT, CVID.C_PRO_NAME_TSUCHIDA));
            array.Add(new ProVoiceInfo(CallID.IdeYousuke, CVID.H_PRO_NAME_IDE, CVID.H_PRO_NAME_IDE_SHOUT, CVID.C_PRO_NAME_IDE));
            pro_call_info_array = array;
        }

        /// <summary>
        /// ビットチェックを行う
        /// </summary>
        public static bool BitCheck(TalkEntryFlag in_value, TalkEntryFlag in_check_bits)
        {
            // True when any bit of in_check_bits is set in in_value, not only when all are set.
            // For example, value 0b0101 with check 0b0110 gives 0b0100, so the result is true. A
            // check mask of zero always gives false.
            if ((in_value & in_check_bits) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the row whose CallID, cast to int, equals in_call_id, falling back to the None
        /// row, then returns the voice for the requested kind. CVID.NULL comes back only if neither
        /// search finds a row or in_call_kind is outside the three defined values.
        /// </summary>
        static CVID getProCallVoice(int in_call_id, SeatCallKind in_call_kind)
        {
            // FindAll builds a new list on every call, and only element 0 of it is used below.
            var found_array = pro_call_info_array.FindAll(x => (int)x.CallID == in_call_id);
            if (found_array.Count == 0)
            {
                found_array = pro_call_info_array.FindAll(x => x.CallID == CallID.None);
            }
            if (found_array.Count == 0)
            {
                return CVID.NULL;
            }

            var found = found_array[0];
            switch (in_call_kind)
            {
                case SeatCallKind.CallOfHost:
                    return found.HostCall;
                case SeatCallKind.ShoutOfHost:
                    return found.HostShout;
                case SeatCallKind.CallOfCommentator:
                    return found.CommentatorCall;
            }

            // Reached only for a SeatCallKind value outside the three cases above.
            return CVID.NULL;
        }

        /// <summary>
        /// 席の種類に応じてコールのボイスIDを取得する
        /// </summary>
        public static CVID GetSeatCallVoice(uint in_seat, SeatCallKind in_call_kind)
        {
            var ret_vid = CVID.NULL;
            // The uint seat is cast straight to SeatType, so callers must number seats the way
            // that enum does.
            if (BribeVex.SpAPI.GetAccountType((NORLATEC.MahjongDefine.SeatType)in_seat) == MJM.UserAccountType.Pro)
            {
                var call_id = BribeVex.SpAPI.GetCallID((NORLATEC.MahjongDefine.SeatType)in_seat);
                ret_vid = getProCallVoice(call_id, in_call_kind);
                // Because the table holds a None row, a pro whose call ID has no row still gets
                // the generic pro voices here rather than the seat voices below.
                if (ret_vid != CVID.NULL)
                {
                    return ret_vid;
                }
            }

            // Each array holds the host call, host shout and commentator call in SeatCallKind
            // order. For example, seat 2 with ShoutOfHost picks Toimen[1], which is
            // CVID.H_PRF_TOIMEN_SHOUT.
            var Host = new CVID[] { CVID.H_PLAYER, CVID.H_PLAYER_SHOUT, CVID.C_PLAYER };
            var Shimo = new CVID[] { CVID.H_PRF_SHIMOCHA, CVID.H_PRF_SHIMOCHA_SHOUT, CVID.C_PRF_SHIMOCHA };
            var Toimen = new CVID[] { CVID.H_PRF_TOIMEN, CVID.H_PRF_TOIMEN_SHOUT, CVID.C_PRF_TOIMEN };
            var Kamicha = new CVID[] { CVID.H_PRF_KAMICHA, CVID.H_PRF_KAMICHA_SHOUT, CVID.C_PRF_KAMICHA };
            switch (in_seat)
            {
                // Any seat value other than 1, 2 or 3 is treated like seat 0 and gets the Host
                // voices.
                default:
                case 0:
                    ret_vid = Host[(int)in_call_kind];
                    break;
                case 1:
                    ret_vid = Shimo[(int)in_call_kind];
                    break;
                case 2:
                    ret_vid = Toimen[(int)in_call_kind];
                    break;
                case 3:
                    ret_vid = Kamicha[(int)in_call_kind];
                    break;
            }
            return ret_vid;
        }

        /// <summary>
        /// 牌番号から文字列を取得する
        /// </summary>
        public static string GetPaiNumStr(uint in_pai_num)
        {          
            var val = new StringBuilder();

            // Numbered tiles come in three bands of nine, and the last digit is the rank. For
            // example, 13 gives 13 % 10 = 3 and "3SOU", while 25 gives "5PIN". Values 10 and 20
            // fall outside every band and go to the switch below.
            if(1 <= in_pai_num && in_pai_num <= 9)
            {
                val.Append(in_pai_num % 10);
                val.Append("MAN");
            }
            else if(11 <= in_pai_num && in_pai_num <= 19)
            {
                val.Append(in_pai_num % 10);
                val.Append("SOU");
            }
            else if (21 <= in_pai_num && in_pai_num <= 29)  
            {
                val.Append(in_pai_num % 10);
                val.Append("PIN");
            }
            else
            {
                // Any other value is matched against PaiNum members, and a value with no case here
                // yields an empty string rather than an error.
                switch ((PaiNum)in_pai_num)
                {
                    // The 5R members produce the same text as the plain fives, so callers cannot
                    // tell them apart from the returned string.
                    case PaiNum.PN_MAN_5R:
                        val.Append("5MAN");
                        break;
                    case PaiNum.PN_SOU_5R:
                        val.Append("5SOU");
                        break;
                    case PaiNum.PN_PIN_5R:
                        val.Append("5PIN");
                        break;

                    case PaiNum.PN_TON:
                        val.Append("TON");
                        break;
                    case PaiNum.PN_NAN:
                        val.Append("NAN");
                        break;
                    case PaiNum.PN_SHA:
                        val.Append("SHA");
                        break;
                    case PaiNum.PN_PEI:
                        val.Append("PEI");
                        break;

                    case PaiNum.PN_HAKU:
                        val.Append("HAKU");
                        break;
                    case PaiNum.PN_HATSU:
                        val.Append("HATSU");
                        break;
                    case PaiNum.PN_CHUN:
                        val.Append("CHUN");
                        break;
                    default:
                        break;
                }
            }
            return val.ToString();
        }
    }

    /// <summary>
    /// 音声の情報
    /// </summary>
    struct VoiceInfo
    {
        /// <summary>
        /// onInitKyoku leaves this flag unchanged, as it does m_game_param.
        /// </summary>
        public bool m_is_ready;

        /// <summary>
        /// 局ごとの情報
        /// </summary>
        public Param m_kyoku_param;

        /// <summary>
        /// 半荘ごとの情報
        /// </summary>
        public Param m_game_param;

        /// <summary>
        /// 前の局の再生回数を取得
        /// </summary>
        public uint PlayedCountInLastKyoku { get; private set; }

        /// <summary>
        /// 局ごとの情報をクリアする
        /// </summary>
        public void onInitKyoku()
        {
            // The count must be copied before clear() runs, or PlayedCountInLastKyoku would always
            // read 0. m_game_param is not reset here, so game-level counts survive each kyoku.
            // Because VoiceInfo is a struct, calling this on a copy, such as a value read out of a
            // collection, changes only that copy.
            this.PlayedCountInLastKyoku = this.m_kyoku_param.m_played_count;
            this.m_kyoku_param.clear();
        }

        /// <summary>
        /// 音声のパラメーター
        /// </summary>
        public struct Param
        {
            /// <summary>
            /// リクエスト回数
            /// </summary>
            public uint m_requested_count;

            /// <summary>
            /// 再生回数
            /// </summary>
            public uint m_played_count;

            /// <summary>
            /// 開始時間
            /// </summary>
            public float m_start_time;

            /// <summary>
            /// 終了時間
            /// </summary>
            public float m_end_time;

            /// <summary>
            /// Zeroes every field, giving the same state as default(Param). VoiceInfo.onInitKyoku
            /// calls it on the m_kyoku_param field itself, after saving the played count, so the
            /// stored value is the one reset.
            /// </summary>
            public void clear()
            {
                this.m_requested_count = 0;
                this.m_played_count = 0;
                this.m_start_time = 0f;
                this.m_end_time = 0f;
            }
        }
    }
}
