/*
 * Builds a SequenceInfo of flags saying which result features apply to the finished game, based on
 * the stored game mode and player profile. GetInfo falls back to FreeSingle4NinTonpu when no mode
 * is stored. For PV modes it leaves the other fields at their defaults; otherwise it sets each one
 * from GameModeUtil checks plus the double-up, card item and rank-level state. ToString writes
 * every field on its own line for debugging.
 */
using MJM;
using MJM.CardItem;
using System.Text;

namespace Result
{
    /// <summary>
    /// リザルトシーケンス情報
    /// </summary>
    public struct SequenceInfo
    {
        public bool isSoudatsu;
        /// <summary>
        /// Stays NON unless a player profile was read for a multiplayer mode.
        /// </summary>
        public DaniClassColor genkyuColor;
        public bool isDoubleUp;
        public bool isChip;
        public bool isDani;
        public bool isHighDani;
        public bool isScore;
        public bool isEvent;
        public bool isCard;
        public bool isMileage;
        public bool isSpMode;
        public bool isLeague;
        public bool isTournament;
        public bool isIkkyoku;
        public bool isDaniBonus;
        public GameMode mode;

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.AppendLine(string.Format("mode:{0}", mode));
            result.AppendLine(string.Format("isSoudatu:{0}", isSoudatsu));
            result.AppendLine(string.Format("genkyuColor:{0}", genkyuColor));
            result.AppendLine(string.Format("isDoubleUp:{0}", isDoubleUp));
            result.AppendLine(string.Format("isChip:{0}", isChip));
            result.AppendLine(string.Format("isDani:{0}", isDani));
            result.AppendLine(string.Format("isHighDani:{0}", isHighDani));
            result.AppendLine(string.Format("isScore:{0}", isScore));
            result.AppendLine(string.Format("isEvent:{0}", isEvent));
            result.AppendLine(string.Format("isCard:{0}", isCard));
            result.AppendLine(string.Format("isMileage:{0}", isMileage));
            result.AppendLine(string.Format("isSpMode:{0}", isSpMode));
            result.AppendLine(string.Format("isLeague:{0}", isLeague));
            result.AppendLine(string.Format("isTournament:{0}", isTournament));
            result.AppendLine(string.Format("isIkkyoku:{0}", isIkkyoku));
            result.AppendLine(string.Format("isDaniBonus:{0}", isDaniBonus));

            return result.ToString();
        }
    }

    /// <summary>
    /// リザルトシーケンス情報生成クラス
    /// </summary>
    static class ResultSequenceInfo
    {
        /// <summary>
        /// リザルトシーケンス情報を返す
        /// </summary>
        public static SequenceInfo GetInfo()
        {
            SequenceInfo result = new SequenceInfo();

            // The out argument writes the mode straight into the struct field; the fallback
            // applies only when no mode is stored.
            if (!UserDataManager.GetData(UserDataType.GameMode, out result.mode))
            {
                result.mode = GameMode.FreeSingle4NinTonpu;
            }

            // In PV mode every field except mode keeps its struct default.
            if (GameModeUtil.IsPV(result.mode))
            {
            }
            else
            {
                result.isDoubleUp = DispUtil.IsDoubleUpGame();

                //	オフィシャル
                result.isChip =GameModeUtil.IsOfficial(result.mode);

                //	段位アップ
                result.isDani = GameModeUtil.IsMultiPlay(result.mode);
                // Set before the profile check so they have defined values when the mode is not
                // multiplayer or no profile is stored.
                result.isHighDani = false;
                result.isSoudatsu = false;
                result.genkyuColor = DaniClassColor.NON;
                PlayerProfileData playerData;
                if (result.isDani && UserDataManager.GetData(UserDataType.PlayerProfile, out playerData))
                {
                    DaniData danidata;
                    if (GameModeUtil.IsSanma(result.mode))
                    {
                        danidata = playerData.Dani3nin;
                    }
                    else
                    {
                        danidata = playerData.Dani4nin;
                    }
                    // isHighDani covers upper levels plus DAN_10, while isSoudatsu covers upper
                    // levels only, so DAN_10 makes the first true and the second false.
                    if (DaniData.GetDaniType(danidata.daniLevel) == DaniType.UPPER || danidata.daniLevel == DaniLevel.DAN_10)
                    {
                        result.isHighDani = true;
                    }
                    if (DaniData.GetDaniType(danidata.daniLevel) == DaniType.UPPER)
                    {
                        result.isSoudatsu = true;
                    }

                    result.genkyuColor = DaniData.GetDaniClassColor(danidata.daniLevel);
                }

                result.isEvent = GameModeUtil.IsEvent(result.mode);

                // isScore depends on these two flags, so they must be set first; a score is shown
                // only for modes that have one and are neither event nor special mode.
                result.isSpMode = GameModeUtil.IsSpecialMode(result.mode);

                //	スコア
                result.isScore = GameModeUtil.HasScore(result.mode) && !result.isEvent && !result.isSpMode;

                //	カードアイテム
                result.isCard = false;
                // The card flag needs a multiplayer mode, an equipped card item, and a card whose
                // target includes this mode.
                if (GameModeUtil.IsMultiPlay(result.mode) && CardItemManager.IsEquip)
                {
                    CardItemHeader cardHeader = CardItemManager.GetCardItem();
                    result.isCard = cardHeader.IsTargetMode(result.mode);
                }

                //	対人戦マイル
                result.isMileage = GameModeUtil.IsMultiPlay(result.mode);

                //	通常リーグ
                result.isLeague = GameModeUtil.IsMultiPlay(result.mode);

                //	通常トーナメント
                result.isTournament = GameModeUtil.IsMultiPlay(result.mode);

                //	一局戦
                result.isIkkyoku = GameModeUtil.Is1KyokuRule(result.mode);

                //	段位ボーナス
                result.isDaniBonus = GameModeUtil.IsMultiPlay(result.mode);
            }
            return result;
        }
    }
}
