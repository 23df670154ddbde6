/*
 * Two overloads. The parameterless one reads the current GameMode from stored user data and
 * delegates with no mode attribute. The other reads the profile and uses GameModeUtil.IsSanma to
 * choose between the three-player and four-player fields.
 */
using BribeVex;

namespace Matching
{
    partial class MatchingAEManager
    {
        /// <summary>
        /// マッチングで送る自分の対戦データ: built from the player's profile (a guest profile when
        /// there is none), with the rating and rank of the mode's table size and fresh seeds.
        /// </summary>
        public static void GetVsPlayerData(out SpAPI.VsPlayerData data)
        {
            MJM.GameMode mode;
            MJM.UserDataManager.GetData(MJM.UserDataType.GameMode, out mode);
            GetVsPlayerData(out data, mode, null);
        }

        public static void GetVsPlayerData(out SpAPI.VsPlayerData data, MJM.GameMode mode, MJM.GameModeAttribute? modeAttribute)
        {
            MJM.PlayerProfileData prof;
            // GetData returning false means there is no stored profile, so GuestData supplies
            // every field below.
            if (!MJM.UserDataManager.GetData(MJM.UserDataType.PlayerProfile, out prof))
            {
                prof = MJM.PlayerProfileData.GuestData;
            }
            bool sanma = MJM.GameModeUtil.IsSanma(mode);
            // Example: in a three-player mode with no Dani3nin record, the rank level sent is 0; a
            // missing league likewise sends grade 0.
            MJM.DaniData dani = sanma ? prof.Dani3nin : prof.Dani4nin;
            MJM.PlayerLeagueData league = sanma ? prof.League3nin : prof.League4nin;
            MJM.CharacterAvatar avatar = prof.AvatarData;

            // The int overload of Random.Range excludes its upper bound, so each seed lies between
            // 0 and int.MaxValue - 1 and is drawn anew on every call.
            data = new SpAPI.VsPlayerData(
                0, SpAPI.GetMyID(),
                dani != null ? (int)dani.daniLevel : 0,
                sanma ? prof.Rating3nin : prof.Rating4nin,
                UnityEngine.Random.Range(0, int.MaxValue), UnityEngine.Random.Range(0, int.MaxValue),
                0,
                avatar.CharacterItemID,
                0,
                avatar.BGItemID,
                avatar.FrameItemID,
                avatar.SurfaceItemID,
                league != null ? (int)league.Grade : 0,
                (int)prof.AccountType,
                0,
                prof.Nickname, string.Empty, string.Empty, string.Empty,
                0, 0, -1);
            // Null titles are sent as empty strings.
            data.degree1 = prof.Degree1 ?? string.Empty;
            data.degree2 = prof.Degree2 ?? string.Empty;
        }
    }
}
