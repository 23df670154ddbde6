/*
 * Keeps a table of four player avatar records, indexed by player ID and each carrying a seat
 * number, and builds AvatarPlate views from it. Start fills the table from replay data, the local
 * user's saved profile and textures, network opponent data or NPC data. In network games it also
 * registers onReceiveAvatar with OpponentAvatarManager, so textures that arrive later are copied
 * into the record and pushed into every plate already built from it. CreateAvatar and
 * CreateAvatar_Advanced look a record up by seat and add the new plate to that record's dupes
 * list, DestroyAvatar takes a plate out of those lists again, and Reset disposes every record and
 * unsubscribes. Start must run first: until then, and after Reset, every getter returns null and
 * creation returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MJM.Avatar
{
    public static class AvatarUtil
    {
        /// <summary>
        /// One player's cached profile, avatar and name plate textures, and the plates built from
        /// it. Dispose destroys textures only when myResource is set, which happens only in
        /// onReceiveAvatar, so textures taken from UserDataManager or NpcManager in Start are only
        /// dereferenced, never destroyed.
        /// </summary>
        private class AvatarData : IDisposable
        {
            /// <summary>
            /// Every getter and CreateAvatar_Inner look records up by this value; Start and
            /// SetSeats set it from SpAPI.GetSeat.
            /// </summary>
            public int seat;
            /// <summary>
            /// Position of the record in avatars, 0 to 3; onReceiveAvatar matches on this value,
            /// not on seat.
            /// </summary>
            public short playerID;
            public Texture2D avatarTexture;
            public Texture2D bgTexture;
            public Texture2D wakuTexture;
            public Texture2D surfaceTexture;

            public Texture2D avatarTexture_NamePlate;
            public Texture2D bgTexture_NamePlate;
            public Texture2D wakuTexture_NamePlate;
            public Texture2D surfaceTexture_NamePlate;

            public PlayerProfileData profileData;
            /// <summary>
            /// Every plate created from this record and not yet passed to DestroyAvatar, so
            /// onReceiveAvatar can update them and Dispose can dispose them.
            /// </summary>
            public List<AvatarPlate> dupes;
            public bool myResource;

            public void Dispose()
            {
                if (this.myResource)
                {
                    UnityEngine.Object.Destroy(this.avatarTexture);
                    UnityEngine.Object.Destroy(this.bgTexture);
                    UnityEngine.Object.Destroy(this.wakuTexture);
                    UnityEngine.Object.Destroy(this.surfaceTexture);
                    UnityEngine.Object.Destroy(this.bgTexture_NamePlate);
                    UnityEngine.Object.Destroy(this.wakuTexture_NamePlate);
                    UnityEngine.Object.Destroy(this.surfaceTexture_NamePlate);
                }
                this.avatarTexture = null;
                this.bgTexture = null;
                this.wakuTexture = null;
                this.surfaceTexture = null;

                this.avatarTexture_NamePlate = null;
                this.bgTexture_NamePlate = null;
                this.wakuTexture_NamePlate = null;
                this.surfaceTexture_NamePlate = null;

                // Disposes every plate still registered, then clears and nulls the list so a
                // second Dispose skips this block.
                if (this.dupes != null)
                {
                    this.dupes.ForEach(av => { av.Dispose(); });
                    this.dupes.Clear();
                    this.dupes = null;
                }
            }

            public override string ToString()
            {
                return string.Format("{{seat:{0}, playerID:{1}, texture:{2}, nickname:{3}, dupes:{4}}}", this.seat, this.playerID, this.avatarTexture, this.profileData.Nickname, this.dupes.Count);
            }
        }

        /// <summary>
        /// 他のプレイヤーのユーザーネームを隠すかどうか
        /// </summary>
        public static bool HideAnotherPlayerName
        {
            get
            {
                // Returns false while the config or its Device section is not loaded.
                if (Config.ConfigWatcher.Config == null || Config.ConfigWatcher.Config.Device == null)
                {
                    return false;
                }
                return Config.ConfigWatcher.Config.Device.IsHideNickname;
            }
            set
            {
                // Unlike the getter this has no null check, so ConfigWatcher.Config and its Device
                // must already be loaded.
                Config.ConfigWatcher.Config.Device.IsHideNickname = value;
            }
        }


        /// <summary>
        /// プレイヤーアバタークラスを作る
        /// </summary>
        /// <param name="seat">3人打ちのときの北家プレイヤーに対する家番号</param>
        /// <returns></returns>
        public static AvatarPlate CreateAvatar(int seat)
        {
            // Builds a plain plate with no league plate; returns null if Start has not run or no
            // record has this seat.
            return CreateAvatar_Inner(seat, false);
        }

        /// <summary>
        /// 進化したプレイヤーアバタークラスを作る
        /// </summary>
        /// <param name="seat"></param>
        /// <returns></returns>
        public static AvatarPlate_Advanced CreateAvatar_Advanced(int seat)
        {
            // The advanced branch always constructs AvatarPlate_Advanced, so the cast yields null
            // only when CreateAvatar_Inner itself returns null.
            return CreateAvatar_Inner(seat, true, true) as AvatarPlate_Advanced;
        }

        private static AvatarPlate CreateAvatar_Inner(int seat, bool in_is_advanced = false, bool in_is_disp_league_plate = false)
        {
            AvatarPlate av = null;
            if (avatars == null)
            {
                return av;
            }

            // Lookup is by seat; if two records share a seat, the one with the lower player ID
            // wins.
            AvatarData ad = avatars.FirstOrDefault(adData => adData.seat == seat);
            if (ad == null)
            {
                DbgLog _log = new DbgLog("AvatarUtil_zalvolio.log", true);
                return av;
            }

            GameMode gamemode;
            // Read once and used below to pick the 3nin or 4nin league and dani values through
            // IsSanma(gamemode).
            UserDataManager.GetData(UserDataType.GameMode, out gamemode);

            if (in_is_advanced)
            {
                AvatarPlate_Advanced avatar = new AvatarPlate_Advanced(string.Format("Avatar(seat:{0})", ad.seat), DraveBex.AEScreens.User);

                // トーナメント戦は定数勝ちランク表示をしない
                if (!Tournament.Util.IsTournamentV2Game())
                {
                    PlayerLeagueData leagueData = null;
                    if (GameModeUtil.IsSanma(gamemode))
                    {
                        leagueData = ad.profileData.League3nin;
                    }
                    else
                    {
                        leagueData = ad.profileData.League4nin;
                    }

                    // is_disp becomes true only when IsHanchan and IsSanma are both true or both
                    // false, and then only if IsHighRank or IsDani holds. For example, IsHanchan
                    // true with IsSanma false leaves the league plate hidden.
                    if (leagueData != null)
                    {
                        // 見せない判定用の変数
                        bool is_disp = false;
                        // 半荘と東南戦以外は見せない
                        if (GameModeUtil.IsHanchan() && GameModeUtil.IsSanma() ||
                            !GameModeUtil.IsHanchan() && !GameModeUtil.IsSanma())
                        {
                            // 人類最強戦（雀魂上位）か昇段戦の成績を見せる
                            if (GameModeUtil.IsHighRank())
                            {
                                is_disp = true;
                            }
                            else if (GameModeUtil.IsDani())
                            {
                                is_disp = true;
                            }
                        }

                        if (is_disp)
                        {
                            // The second argument is true for every seat except 0.
                            avatar.setLeagueDataPlate(leagueData, seat != 0);
                        }
                    }
                }
                av = avatar;
            }
            else
            {
                av = new AvatarPlate(string.Format("Avatar(seat:{0})", ad.seat), DraveBex.AEScreens.User);
            }
            // From here the same profile fields and textures are applied to both plate kinds.
            av.NameLabel = ad.profileData.Nickname;
            av.AccountType = ad.profileData.AccountType;
            if (GameModeUtil.IsSanma(gamemode))
            {
                av.DaniLevel = ad.profileData.Dani3nin.daniLevel;
            }
            else
            {
                av.DaniLevel = ad.profileData.Dani4nin.daniLevel;
            }
            // The two-argument SetKatagaki is used only when both degrees are non-empty; Degree2
            // on its own is never shown.
            if (!string.IsNullOrEmpty(ad.profileData.Degree1) && !string.IsNullOrEmpty(ad.profileData.Degree2))
            {
                av.SetKatagaki(ad.profileData.Degree1, ad.profileData.Degree2);
            }
            else if (!string.IsNullOrEmpty(ad.profileData.Degree1))
            {
                av.SetKatagaki(ad.profileData.Degree1);
            }

            if (ad.avatarTexture != null)
            {
                av.AvatarTexture = ad.avatarTexture;
            }
            else
            {
                // With no avatar texture in the record, seat 0 in offline mode takes the guest
                // texture from NpcManager; in every other case AvatarTexture is left unassigned.
                if (seat == 0 && GameModeUtil.IsOfflineMode() == true && NpcManager.getGuestTexture() != null)
                {
                    // ゲストアバターがnullの時、ゲストアバターを保持しているNpcManagerから登録
                    // NpcManagerからNpcDataを引っ張ると、Textureがnullになるので、NPCマネージャーでゲストテクスチャ専用に
                    // テクスチャを返却する用の関数を作成
                    Texture2D guestTexture = NpcManager.getGuestTexture();
                    av.AvatarTexture = guestTexture;
                }
            }

            // Each remaining texture is assigned only when present; textures that arrive later
            // reach this plate through onReceiveAvatar, which walks dupes.
            if (ad.bgTexture != null)
            {
                av.BGTexture = ad.bgTexture;
            }
            if (ad.wakuTexture != null)
            {
                av.WakuTexture = ad.wakuTexture;
            }
            if (ad.surfaceTexture != null)
            {
                av.HyoumenTexture = ad.surfaceTexture;
            }

            // Registering the plate here lets onReceiveAvatar update it and lets Reset dispose it;
            // callers release it through DestroyAvatar.
            ad.dupes.Add(av);

            DbgLog log = new DbgLog("AvatarUtil_zalvolio.log", true);
            return av;
        }

        /// <summary>
        /// プレイヤーアバタークラスを破棄
        /// </summary>
        /// <param name="avatar"></param>
        public static void DestroyAvatar(AvatarPlate avatar)
        {
            DestroyAvatar(avatar, false);
        }

        /// <summary>
        /// Passing true only removes the plate from every dupes list and skips its Dispose; a null
        /// avatar does nothing.
        /// </summary>
        public static void DestroyAvatar(AvatarPlate avatar, bool fromOnDestroy)
        {
            if (avatar != null)
            {
                if (avatars != null)
                {
                    foreach (AvatarData ad in avatars)
                    {
                        // Removal is by reference across all records, so it works even after
                        // SetSeats has changed the record's seat.
                        ad.dupes.RemoveAll(av => av == avatar);
                    }
                }

                if (!fromOnDestroy)
                {
                    avatar.Dispose();
                }
            }
        }


        /// <summary>
        /// アバターのTexture2D
        /// </summary>
        /// <param name="seat">家番（プレイヤーテクスチャ取得用）</param>
        /// <returns></returns>
        public static Texture2D GetAvatarTexture(int seat)
        {
            if (avatars == null)
            {
                return null;
            }
            // Uses the same seat lookup as CreateAvatar_Inner.
            AvatarData ad = avatars.FirstOrDefault(adData => adData.seat == seat);
            if (ad != null && ad.avatarTexture != null)
            {
                return ad.avatarTexture;
            }
            else
            {
                // Also reached when no record has the seat, so seat 0 in offline mode still gets
                // the guest texture.
                if (seat == 0 && GameModeUtil.IsOfflineMode() == true && NpcManager.getGuestTexture() != null)
                {
                    // ゲストアバターがnullの時、ゲストアバターを保持しているNpcManagerから登録
                    // NpcManagerからNpcDataを引っ張ると、Textureがnullになるので、NPCマネージャーでゲストテクスチャ専用に
                    // テクスチャを返却する用の関数を作成
                    return NpcManager.getGuestTexture();
                }
            }
            return null;
        }


        /// <summary>
        /// 名前プレートのアバターのTexture2D
        /// </summary>
        /// <param name="seat">家番（プレイヤーテクスチャ取得用）</param>
        /// <returns></returns>
        public static Texture2D GetNamePlateAvatarTexture(int seat)
        {
            // Unlike GetAvatarTexture, the name plate getters have no guest fallback: null when
            // Start has not run, no record has the seat, or the texture was never set.
            if (avatars == null)
            {
                return null;
            }
            AvatarData ad = avatars.FirstOrDefault(adData => adData.seat == seat);
            if (ad != null && ad.avatarTexture_NamePlate != null)
            {
                return ad.avatarTexture_NamePlate;
            }
            return null;
        }


        /// <summary>
        /// 名前プレートの背景のTexture2D
        /// </summary>
        /// <param name="seat"></param>
        /// <returns></returns>
        public static Texture2D GetNamePlateBGTexture(int seat)
        {
            if (avatars != null)
            {
                AvatarData ad = avatars.FirstOrDefault(adData => adData.seat == seat);
                if (ad != null && ad.bgTexture_NamePlate != null)
                {
                    return ad.bgTexture_NamePlate;
                }
            }
            return null;
        }

        /// <summary>
        /// 名前プレートの枠のTexture2D
        /// </summary>
        /// <param name="seat"></param>
        /// <returns></returns>
        public static Texture2D GetNamePlateWakuTexture(int seat)
        {
            if (avatars != null)
            {
                AvatarData ad = avatars.FirstOrDefault(adData => adData.seat == seat);
                if (ad != null && ad.wakuTexture_NamePlate != null)
                {
                    return ad.wakuTexture_NamePlate;
                }
            }
            return null;
        }

        /// <summary>
        /// 名前プレートの漢字背景のTexture2D
        /// </summary>
        /// <param name="seat"></param>
        /// <returns></returns>
        public static Texture2D GetNamePlateSurfaceTexture(int seat)
        {
            if (avatars != null)
            {
                AvatarData ad = avatars.FirstOrDefault(adData => adData.seat == seat);
                if (ad != null && ad.surfaceTexture_NamePlate != null)
                {
                    return ad.surfaceTexture_NamePlate;
                }
            }
            return null;
        }

        /// <summary>
        /// TarFileからアバターと名前プレートのTexture2Dを取り出して返却
        /// </summary>
        /// <param name="tarFile">TarFile</param>
        /// <param name="avatar_texture">アバターのTexture2D</param>
        /// <param name="nameplate_texture">名前プレートのTexture2D</param>
        public static void getExItemTexture(Prj.Tar.TarFile tarFile, out Texture2D avatar_texture, out Texture2D nameplate_texture)
        {
            // Both outputs start null, so a tar with no entries of a kind leaves that output null.
            avatar_texture = null;
            nameplate_texture = null;

            // Each flag stays true until the first entry of its kind is decoded; later entries of
            // the same kind are skipped.
            bool ret_regular = true;
            bool ret_nameplate = true;

            foreach (var entry in tarFile.Entries)
            {
                // Entries whose name passes isTextureNameForNamePlate go to the name plate output;
                // every other entry is treated as the avatar image.
                if (MJM.Item.ItemDispUtil.isTextureNameForNamePlate(entry.Name))
                {
                    if (ret_nameplate == true)
                    {
                        // The 8 by 8 size is a placeholder; Texture2D.LoadImage replaces it with
                        // the decoded image's size.
                        Texture2D texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                        texture.LoadImage(entry.Content);
                        texture.name = entry.Name;

                        nameplate_texture = texture;
                        ret_nameplate = false;
                    }
                }
                else
                {
                    if (ret_regular == true)
                    {
                        Texture2D texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                        texture.LoadImage(entry.Content);
                        texture.name = entry.Name;

                        avatar_texture = texture;
                        ret_regular = false;
                    }
                }
            }
        }

        /// <summary>
        /// Null until Start and after Reset; each public member checks it before use.
        /// </summary>
        private static AvatarData[] avatars = null;

        /// <summary>
        /// Builds the table anew on each call; must run before CreateAvatar or any texture getter.
        /// </summary>
        public static void Start(short myPlayerID)
        {
            // Always four records, including under IsSanma; the network paths below skip player ID
            // 3 in that case.
            avatars = new AvatarData[4];
            for (short i = 0; i < avatars.Length; ++i)
            {
                // Every record starts from PlayerProfileData.GuestData, and the branches below
                // write individual fields into that profileData.
                avatars[i] = new AvatarData
                {
                    dupes = new List<AvatarPlate>(),
                    profileData = PlayerProfileData.GuestData,
                    avatarTexture = null,
                    bgTexture = null,
                    wakuTexture = null,
                    surfaceTexture = null,
                    avatarTexture_NamePlate = null,
                    bgTexture_NamePlate = null,
                    wakuTexture_NamePlate = null,
                    surfaceTexture_NamePlate = null,
                    playerID = i,
                    seat = BribeVex.SpAPI.GetSeat(i),
                };

                // Branches are tried in order: replay, then the local player, then a network
                // opponent, and NPC data otherwise.
                if (BribeVex.SpAPI.IsReplayGSE())
                {
                    // ReplayGSEではnickname, 門前, 副露, dani, textureは抜け
                    // textureは見かけ上は持っておく
                    // 段位→firstpassと合わせている
                    var name = BribeVex.GSEmu.GetReplayNickName(i);
                    var deg1 = BribeVex.GSEmu.GetReplayDegree(i, 1);
                    var deg2 = BribeVex.GSEmu.GetReplayDegree(i, 2);
                    var dani = BribeVex.GSEmu.GetReplayDani(i);

                    // Replay records carry no item IDs, so frame, BG and surface item IDs are all
                    // zero.
                    uint frameItemId = 0;

                    uint bgItemId = 0;

                    uint surfaceItemId = 0;

                    avatars[i].profileData.Degree1 = deg1;
                    avatars[i].profileData.Degree2 = deg2;
                    avatars[i].profileData.Dani3nin = new DaniData((DaniLevel)dani);
                    avatars[i].profileData.Dani4nin = new DaniData((DaniLevel)dani);
                    avatars[i].profileData.AvatarData.FrameItemID = frameItemId;
                    avatars[i].profileData.AvatarData.BGItemID = bgItemId;
                    avatars[i].profileData.AvatarData.SurfaceItemID = surfaceItemId;
                    avatars[i].profileData.AvatarData.CharacterItemID = 0;
                    avatars[i].profileData.AvatarData.VoiceItemID = 0;
                    // Falls back to the literal name when the replay has no nickname.
                    avatars[i].profileData.Nickname = name != null ? name : "プレイヤー";
                    // Every replay record gets the guest texture, whatever player it stands for.
                    avatars[i].avatarTexture = NpcManager.getGuestTexture();
                }
                else if (i == myPlayerID)
                {
                    PlayerProfileData profileData;
                    // The profile and each texture below are replaced only when UserDataManager
                    // returns them; otherwise the guest defaults and null textures remain.
                    if (UserDataManager.GetData(UserDataType.PlayerProfile, out profileData))
                    {
                        avatars[i].profileData = profileData;
                    }

                    // プレイヤーのアバター
                    Texture2D temp_texture2d;
                    if (UserDataManager.GetData(UserDataType.AvatarImage, out temp_texture2d))
                    {
                        avatars[i].avatarTexture = temp_texture2d;
                    }
                    // 背景
                    Texture2D temp_bg;
                    if (UserDataManager.GetData(UserDataType.AvatarBG, out temp_bg))
                    {
                        avatars[i].bgTexture = temp_bg;
                    }
                    // 枠
                    Texture2D temp_waku;
                    if (UserDataManager.GetData(UserDataType.AvatarWaku, out temp_waku))
                    {
                        avatars[i].wakuTexture = temp_waku;
                    }
                    // 表面
                    Texture2D temp_surface;
                    if (UserDataManager.GetData(UserDataType.AvatarSurface, out temp_surface))
                    {
                        avatars[i].surfaceTexture = temp_surface;
                    }

                    // プレイヤーの名前プレートのアバター
                    Texture2D temp_texture2d_nameplate;
                    if (UserDataManager.GetData(UserDataType.AvatarImage_NamePlate, out temp_texture2d_nameplate))
                    {
                        avatars[i].avatarTexture_NamePlate = temp_texture2d_nameplate;
                    }
                    // 名前プレートの背景
                    Texture2D temp_bg_nameplate;
                    if (UserDataManager.GetData(UserDataType.AvatarBG_NamePlate, out temp_bg_nameplate))
                    {
                        avatars[i].bgTexture_NamePlate = temp_bg_nameplate;
                    }
                    // 名前プレートの枠
                    Texture2D temp_waku_nameplate;
                    if (UserDataManager.GetData(UserDataType.AvatarWaku_NamePlate, out temp_waku_nameplate))
                    {
                        avatars[i].wakuTexture_NamePlate = temp_waku_nameplate;
                    }
                    // 名前プレートの表面
                    Texture2D temp_surface_nameplate;
                    if (UserDataManager.GetData(UserDataType.AvatarSurface_NamePlate, out temp_surface_nameplate))
                    {
                        avatars[i].surfaceTexture_NamePlate = temp_surface_nameplate;
                    }
                }
                else if (BribeVex.SpAPI.IsVsNetwork())
                {
                    BribeVex.SpAPI.VsPlayerData vpd;
                    // The single rating and league in vpd are written to both the 3nin and 4nin
                    // fields.
                    if (BribeVex.SpAPI.GetVsPlayerData(i, out vpd))
                    {
                        avatars[i].profileData.Nickname = vpd.name;
                        avatars[i].profileData.AccountType = (UserAccountType)vpd.user_account_type;
                        avatars[i].profileData.Dani3nin = new DaniData((DaniLevel)vpd.dani);
                        avatars[i].profileData.Dani4nin = new DaniData((DaniLevel)vpd.dani);
                        avatars[i].profileData.Degree1 = vpd.degree1;
                        avatars[i].profileData.Degree2 = vpd.degree2;
                        avatars[i].profileData.Rating4nin = vpd.rating;
                        avatars[i].profileData.Rating3nin = vpd.rating;
                        avatars[i].profileData.AvatarData.FrameItemID = vpd.waku_item_id;
                        avatars[i].profileData.AvatarData.BGItemID = vpd.bg_item_id;
                        avatars[i].profileData.AvatarData.SurfaceItemID = vpd.surface_item_id;
                        avatars[i].profileData.AvatarData.CharacterItemID = vpd.chara_item_id;
                        avatars[i].profileData.League4nin = new PlayerLeagueData((LeagueGrade)vpd.league, false, false, null);
                        avatars[i].profileData.League3nin = new PlayerLeagueData((LeagueGrade)vpd.league, false, false, null);
                    }
                    else
                    {
                        // Missing data for player ID 3 under IsSanma is skipped; missing data for
                        // any other player calls Reset and returns, leaving avatars null so later
                        // creation returns null.
                        if (GameModeUtil.IsSanma() && i == 3)
                        {
                            // 三人用でPIDが3の時は無視して進める
                            continue;
                        }
                        else
                        {
                            Reset();
                            return;
                        }
                    }
                }
                else
                {
                    // NPC records take their name and texture from NpcManager by player ID.
                    var npcData = NpcManager.getNpcData(i);
                    avatars[i].profileData.Nickname = npcData.m_name;
                    avatars[i].avatarTexture = npcData.m_texture as Texture2D;
                }
            }

            // Seats 1 to 3, in that order, get the next fake name in the list; a skipped seat does
            // not use up a name. Under IsSanma with player ID 3 on seat 2, seats 1 and 3 become A
            // and B. Seat 0 keeps its name.
            if (BribeVex.SpAPI.IsVsNetwork() && HideAnotherPlayerName)
            {
                // 名前を隠すが選択されている時
                string[] fakeNames = new string[] {"プレイヤーＡ", "プレイヤーＢ", "プレイヤーＣ"};
                int i = 0;
                for (int seat = 1; seat < 4; seat++)
                {
                    AvatarData ad = avatars.FirstOrDefault(av => av.seat == seat);
                    if (ad == null)
                    {
                        continue;
                    }
                    if (GameModeUtil.IsSanma() && ad.playerID == 3)
                    {
                        continue;
                    }
                    ad.profileData.Nickname = fakeNames[i++];
                    ad.profileData.AccountType = UserAccountType.Normal;
                }
            }

            if (BribeVex.SpAPI.IsVsNetwork())
            {
                // Reset removes this handler.
                OpponentAvatarManager.OnReceiveAvatar += onReceiveAvatar;
                for (short i = 0; i < 4; ++i)
                {
                    // Each player ID except 3 under IsSanma is registered with its user ID,
                    // whether it is the local player, and the item IDs stored above.
                    if (GameModeUtil.IsSanma() && i == 3) continue;
                    OpponentAvatarManager.SetUserID(
                        i, (int)BribeVex.SpAPI.GetUserID(i), myPlayerID == i,
                        avatars[i].profileData.AvatarData.FrameItemID,
                        avatars[i].profileData.AvatarData.BGItemID,
                        avatars[i].profileData.AvatarData.SurfaceItemID,
                        avatars[i].profileData.AvatarData.CharacterItemID);
                }
            }
        }

        public static void SetSeats(int[] seats)
        {
            if (avatars == null)
            {
                return;
            }

            // Seats are read again from SpAPI.GetSeat for each player ID; plates already built are
            // not changed, only later lookups by seat see the new seats.
            for (int i = 0; i < 4; ++i)
            {
                avatars[i].seat = BribeVex.SpAPI.GetSeat(i);
            }
        }

        public static void Reset()
        {
            // Unsubscribes only in network mode, matching where Start subscribes.
            if (BribeVex.SpAPI.IsVsNetwork())
            {
                OpponentAvatarManager.OnReceiveAvatar -= onReceiveAvatar;
            }

            if (avatars != null)
            {
                // Each Dispose destroys owned textures and disposes every plate still in that
                // record's dupes.
                avatars.ToList().ForEach(av => { if (av != null) { av.Dispose(); } });
                avatars = null;
            }
            // Runs in every mode, not only network games.
            OpponentAvatarManager.Reset();
        }

        private static void onReceiveAvatar(short playerID, Texture2D avatar, Texture2D waku, Texture2D bg, Texture2D surface, Texture2D nameplate_avatar, Texture2D nameplate_waku, Texture2D nameplate_bg, Texture2D nameplate_surface)
        {
            // Nothing happens if the table is gone or the avatar texture is null.
            if (avatars != null && avatar != null)
            {
                // Matched by player ID, so the result does not depend on seat assignment.
                AvatarData data = avatars.FirstOrDefault(av => av.playerID == playerID);
                if (data != null)
                {
                    // All eight fields are overwritten, including with null, when only some
                    // textures were sent.
                    data.avatarTexture = avatar;
                    data.wakuTexture = waku;
                    data.bgTexture = bg;
                    data.surfaceTexture = surface;

                    data.avatarTexture_NamePlate = nameplate_avatar;
                    data.wakuTexture_NamePlate = nameplate_waku;
                    data.bgTexture_NamePlate = nameplate_bg;
                    data.surfaceTexture_NamePlate = nameplate_surface;

                    // From now on Dispose destroys these received textures.
                    data.myResource = true;
                    data.dupes.ForEach(av =>
                    {
                        av.AvatarTexture = data.avatarTexture;
                        av.WakuTexture = data.wakuTexture;
                        av.BGTexture = data.bgTexture;
                        // HyoumenTexture is only replaced for a non-null surface, so plates keep
                        // their earlier one; the other three are set even when null.
                        if (surface != null)
                        {
                            av.HyoumenTexture = data.surfaceTexture;
                        }
                    });
                }
            }
        }
    }
}
