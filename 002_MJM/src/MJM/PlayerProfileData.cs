/*
 * Holds one player's profile as a struct: display name, region, titles, separate 4-player and
 * 3-player rank, points and rating, currencies and medals, avatar, event seeds, member rank,
 * league data and account type. GuestData supplies a default profile.
 */
using UnityEngine;

//指定のプレイヤーのプロフィール情報
namespace MJM
{
    //段位情報
    public struct PlayerProfileData
    {
        public string Nickname;             //表示名
        public Region Region;               //地域
        public string Degree1;              //天鳳位
        public string Degree2;              //AI天鳳位

        public DaniData Dani4nin;           //段位
        public DaniData Dani3nin;           //段位
        public int DaniExp4nin;             //段位ポイント
        public int DaniExp3nin;             //段位ポイント
        public int Rating4nin;              //レーティング
        public int Rating3nin;              //レーティング
        public int MJChip;                  //麻雀チップ
        public int Gold;                    //金マド
        public int BronzeMedal;             //銅マド
        public int SilverMedal;             //銀マド
        public int GoldMedal;               //金マド
        public CharacterAvatar AvatarData;  //アバター情報

        public int SeedEventIDTonpu;        //東風戦の勝ち抜けイベントシードID
        public int SeedEventIDSanma;        //三麻の勝ち抜けイベントシードID
        public int Mileage;                 //2016年 感謝マイルの件
        public MJM.MemberRank MemberRank;   //コインルーム会員ランク
        public PlayerLeagueData League4nin;
        public PlayerLeagueData League3nin;
        public UserAccountType AccountType;

        #region ゲストプレイヤーデータ
        /// <summary>
        /// Sets only the name, both ranks to KYU_10, the region and the member rank. Every other
        /// field keeps its default: null strings and references, zero numbers.
        /// </summary>
        private static PlayerProfileData createGuestData()
        {
            var d = new PlayerProfileData();
            d.Nickname = "ゲスト";
            d.Dani4nin = new DaniData(DaniLevel.KYU_10);
            d.Dani3nin = new DaniData(DaniLevel.KYU_10);
            d.Region = Region.Etc;
            d.MemberRank = MemberRank.Normal;
            return d;
        }
        /// <summary>
        /// Builds a fresh struct on every read, so changes to one copy never reach later reads.
        /// </summary>
        public static PlayerProfileData GuestData { get { return createGuestData(); } }
        #endregion
    }
}
