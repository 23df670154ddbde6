// Stand-in for the casino game server: one session per link, answering the client's int-array messages (host order) with the messages the server would send back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CasinoServer
{
    /// <summary>
    /// One casino session. Receive takes one client message and returns the replies in order.
    /// Bet table, reel strips and pay tables are fixed; spins and deals come from a seeded
    /// random source, so runs repeat. Slot (game 1), poker (game 2) and SelnoLix (game 3) are
    /// played: SelnoLix deals a hand from a shuffled wall, draws a tile for each shot, takes the
    /// discards and pays a complete hand by its han. The funds are the play's, read from the game
    /// server stand-in (FundsHost) by the play's auth key at GAME_PARAM and settled there at
    /// END_GAME; without that server the fixed starting funds are played.
    /// </summary>
    public class Server
    {
        // commands (casinoCmd)
        public const int START = 1000, PING = 1001, GAME_PARAM = 1002, CNF_MENU = 1003, CNF_REEL = 1004, CNF_ODDS = 1005,
            CNF_SESSION = 1006, GAME_RESULT = 1007, DUP_DEALER = 1008, DUP_RESULT = 1009, COLLECT_RSLT = 1010,
            RECOVERY_MODE = 1011, LOGOUT = 1013, FINISH_GAME = 1014, POK_ODDS = 1018, POK_MAIN_DEAL = 1019,
            POK_MAIN_RSLT = 1020, POK_DBLE_DEAL = 1021, POK_DBLE_RSLT = 1022, DBG_CMD = 1029, SELECT_BET = 1030,
            ACT_BET = 1031, ACT_SELECT = 1032, ACT_COLLECT = 1033, END_GAME = 1034, RECOVERY = 1035, ACT_HOLD = 1036,
            ACT_DBLE_BET = 1037, JQ_HAIPAI = 1023, JQ_TSUMO = 1024, ACT_START = 1038, ACT_SHOT = 1039, ACT_DAHAI = 1040,
            ACT_AGARI = 1041, RYUKYOKU = 1042, ACT_GIVEUP = 1043;

        public const int GAME_SLOT = 1, GAME_POKER = 2, GAME_SELNOLIX = 3;

        // modes (SlotMode / PokerMode share these values)
        const int MODE_ATTRACT = 1, MODE_FREE = 3, MODE_DOUBLE = 4, MODE_COLLECT = 5;
        static readonly string[] modeNames = { "NONE", "ATTRACT", "MAIN", "FREE", "DOUBLE", "COLLECT" };
        // VsResult
        const int VS_DRAW = 1, VS_LOSE = 2, VS_WIN = 3;

        // slot symbols (SlotSymbol)
        const int BLANK = 0, JOKER = 1, BLUE7 = 2, RED7 = 3, BAR3 = 4, BAR2 = 5, BAR1 = 6, CLOCK = 7;
        // slot combos (SlotComboName)
        const int C_NONE = 0, C_DJP = 1, C_BLUE7 = 2, C_RED7 = 3, C_ANY7 = 4, C_BAR3 = 5, C_BAR2 = 6, C_BAR1 = 7, C_ANYBAR = 8;

        // poker hands (PokerHandName)
        public const int HI_CARD = 0, ONE_PAIR = 1, TWO_PAIR = 2, THREE_OF_A_KIND = 3, STRAIGHT = 4, FLUSH = 5, FULL_HOUSE = 6,
            FOUR_OF_A_KIND = 7, STRAIGHT_FLUSH = 8, FIVE_OF_A_KIND = 9, ROYAL_FLUSH = 10, JOKER_ROYAL = 11, NATURAL_ROYAL = 12;
        public const int CARD_JOKER = 14;

        /// <summary>Seed of the next session's random source.</summary>
        public static int Seed = 20261214;

        public readonly int GameId;
        public readonly uint UserId;
        readonly Random rand;

        public int Gold = 100000, MjChip = 5000, CasinoChip = 1000, Level = 1;
        public int WinLimit = 100000, DoubleUpLimit = 100000;
        public int BetRate;

        /// <summary>Address (host:port) of the game server stand-in that keeps the funds of the plays, or null.</summary>
        public string FundsHost;
        string authKey;

        /// <summary>(border level, bet) pairs of the bet menu.</summary>
        public static readonly int[][] BetTable = { new[] { 1, 10 }, new[] { 1, 20 }, new[] { 1, 50 }, new[] { 1, 100 } };

        /// <summary>Slot line pays per chip bet, by combo.</summary>
        public static readonly Dictionary<int, int> SlotPays = new Dictionary<int, int> {
            { C_DJP, 500 }, { C_BLUE7, 100 }, { C_RED7, 50 }, { C_ANY7, 20 }, { C_BAR3, 15 }, { C_BAR2, 10 }, { C_BAR1, 5 }, { C_ANYBAR, 2 } };
        /// <summary>Slot double-up bonus per chip wagered, by combo of the three player reels (CNF_ODDS).</summary>
        public static readonly Dictionary<int, int> SlotDoubleUpOdds = new Dictionary<int, int> {
            { C_DJP, 100 }, { C_BLUE7, 50 }, { C_RED7, 30 }, { C_ANY7, 10 }, { C_BAR3, 8 }, { C_BAR2, 5 }, { C_BAR1, 3 } };
        /// <summary>Poker main-game pays per chip bet (POK_ODDS, main part).</summary>
        public static readonly Dictionary<int, int> PokerPays = new Dictionary<int, int> {
            { NATURAL_ROYAL, 800 }, { FIVE_OF_A_KIND, 200 }, { JOKER_ROYAL, 100 }, { STRAIGHT_FLUSH, 50 }, { FOUR_OF_A_KIND, 20 },
            { FULL_HOUSE, 7 }, { FLUSH, 5 }, { STRAIGHT, 3 }, { THREE_OF_A_KIND, 2 }, { TWO_PAIR, 1 } };
        /// <summary>Poker double-up bonus per chip wagered (POK_ODDS, double part).</summary>
        public static readonly Dictionary<int, int> PokerDoubleUpOdds = new Dictionary<int, int> {
            { NATURAL_ROYAL, 100 }, { FIVE_OF_A_KIND, 50 }, { JOKER_ROYAL, 25 }, { STRAIGHT_FLUSH, 10 }, { FOUR_OF_A_KIND, 5 },
            { FULL_HOUSE, 3 }, { FLUSH, 2 } };

        /// <summary>3x3 lines by UnitLine index: BackSlash, High, Middle, Low, Slash, Left, Center, Right.</summary>
        public static readonly int[][] Lines = {
            new[] { 0, 4, 8 }, new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 },
            new[] { 2, 4, 6 }, new[] { 0, 3, 6 }, new[] { 1, 4, 7 }, new[] { 2, 5, 8 } };

        /// <summary>Strip of the main reels but the centre one, and of the nine free spin reels.</summary>
        public static readonly int[] MainStrip = {
            BLANK, BAR1, BLANK, BAR2, BLANK, BAR3, BLANK, RED7, BLANK, BLUE7, BLANK, JOKER, BLANK, BAR1, BLANK, BAR1,
            BLANK, BAR2, BLANK, BAR1, BLANK, BAR3, BLANK, BAR2, BLANK, RED7, BLANK, BAR1, BLANK, BAR2, BLANK, BAR1 };
        /// <summary>Strip of the centre main reel (index 4): the main strip with a clock for one blank.</summary>
        public static readonly int[] CentreStrip = MainStrip.Select((s, i) => i == 14 ? CLOCK : s).ToArray();
        /// <summary>Free spins that a clock stopped in the centre grants (the debug command DBGCMD_OVERWRITE_FREESPIN_NUM sets the next grant's).</summary>
        public const int FREE_SPINS = 5;
        /// <summary>Strip of the four double-up reels (dealer, then three player reels).</summary>
        public static readonly int[] DoubleUpStrip = {
            JOKER, BAR1, BLUE7, BAR2, RED7, BAR3, BLANK, BAR1, RED7, BAR2, BLANK, BAR3, BAR1, BLUE7, BAR2, BLANK,
            BAR1, RED7, BAR3, BAR2, BLANK, BAR1, BLUE7, BAR2, BAR3, BLANK, RED7, BAR1, BAR2, BAR3, BLANK, BAR1 };

        // round state
        int requestKey;
        int pendingWin;          // win that can still be collected or doubled
        int originalWin;         // win of the main game that started the double-up
        int doubleUpCount;
        int dealerCard = -1;     // poker: dealer's card; slot: dealer reel stop
        int freeSpins, freeSpinsLeft, freeSpinWin, nextFreeSpins = FREE_SPINS;   // slot: the free spins granted, left, their wins
        string slotNote = "";    // slot: the clock or free spin of the last result, as printed
        bool forceWin, forceLose;
        List<int> forcedDeal, forcedResult, forcedDoubleUp;
        int[] hand = new int[5];

        public Server(int gameId, uint userId)
        {
            GameId = gameId;
            UserId = userId;
            rand = new Random(Seed);
        }

        /// <summary>Message sent to the client once the link joins: START.</summary>
        public int[] StartMessage() { return new[] { START, 0 }; }

        /// <summary>Handles one client message; returns the replies.</summary>
        public List<int[]> Receive(int[] msg)
        {
            var replies = new List<int[]>();
            if (msg == null || msg.Length < 2) return replies;
            int cmd = msg[0];
            switch (cmd)
            {
                case GAME_PARAM:
                    if (msg.Length >= 19) { authKey = unpackKey(msg, 9); fetchFunds("funds", ""); }
                    sendConfig(replies);
                    break;
                case RECOVERY:
                    sendConfig(replies);
                    break;
                case PING:
                    replies.Add(new[] { PING, msg[1] });
                    break;
                case SELECT_BET:
                    if (msg.Length > 3 && msg[3] > 0) BetRate = msg[3];
                    if (GameId == GAME_SELNOLIX) { betIdx = msg.Length > 3 ? msg[2] : -1; replies.Add(selnolixCommonReply(SELECT_BET, msg[1])); }
                    break;
                case ACT_START:
                    selnolixDeal(replies, msg[1]);
                    break;
                case ACT_SHOT:
                    selnolixShot(replies, msg[1]);
                    break;
                case ACT_DAHAI:
                    selnolixDiscard(replies, msg);
                    break;
                case ACT_AGARI:
                    selnolixWin(replies, msg);
                    break;
                case RYUKYOKU:
                case ACT_GIVEUP:
                    tehai.Clear();
                    replies.Add(selnolixCommonReply(cmd, msg[1]));
                    break;
                case ACT_BET:
                    requestKey = msg[1];
                    if (pendingWin > 0 && freeSpinsLeft == 0 && GameId == GAME_SLOT) slotDoubleUpDealer(replies, msg[2]);
                    else if (GameId == GAME_SLOT) slotSpin(replies, msg[2]);
                    else if (GameId == GAME_POKER) pokerDeal(replies, msg[2]);
                    break;
                case ACT_HOLD:
                    requestKey = msg[1];
                    pokerDraw(replies, msg.Skip(2).Take(5).Select(x => x == 1).ToArray());
                    break;
                case ACT_DBLE_BET:
                    requestKey = msg[1];
                    pokerDoubleUpDeal(replies, msg[2]);
                    break;
                case ACT_SELECT:
                    requestKey = msg[1];
                    if (GameId == GAME_SLOT) slotDoubleUpResult(replies, msg[2]);
                    else pokerDoubleUpResult(replies, msg[2]);
                    break;
                case ACT_COLLECT:
                    requestKey = msg[1];
                    replies.Add(collect());
                    break;
                case END_GAME:
                    var fin = new int[42];
                    fin[0] = FINISH_GAME;
                    fetchFunds("settle", string.Format("&gold={0}&chip={1}&casino_chip={2}", Gold, MjChip, CasinoChip));
                    string key = authKey ?? ("CASINOEND" + UserId.ToString("D10")).PadRight(40, '0');
                    for (int i = 0; i < 40; i++) fin[2 + i] = key[i];
                    replies.Add(fin);
                    break;
                case DBG_CMD:
                    debugCommand(msg);
                    break;
            }
            if (cmd != PING)
                Console.WriteLine("CasinoServer: {0} -> {1}; gold {2}, chips {3}, casino chips {4}, win {5}{6}", commandName(cmd),
                    replies.Count == 0 ? "-" : string.Join(" ", replies.Select(r => commandName(r[0]))), Gold, MjChip, CasinoChip, pendingWin,
                    // SelnoLix: the hand in play (tiles 1..34), and the win of the last complete hand
                    GameId == GAME_SELNOLIX && tehai.Count > 0 ? "; hand " + string.Join(" ", tehai) : GameId == GAME_SELNOLIX && cmd == ACT_AGARI ? "; paid " + lastWin :
                    // slot: a clock's free spins, and each free spin
                    replies.Any(r => r[0] == GAME_RESULT) ? slotNote : "");
            return replies;
        }

        /// <summary>The name of a command (casinoCmd), as this class names its constants.</summary>
        static string commandName(int cmd)
        {
            var f = typeof(Server).GetFields().FirstOrDefault(x => x.IsLiteral && x.Name != "GAME_SLOT" && (int)x.GetRawConstantValue() == cmd && cmd >= START);
            return f != null ? f.Name : cmd.ToString();
        }

        void sendConfig(List<int[]> replies)
        {
            replies.Add(new[] { CNF_SESSION, 0, 1, Gold, MjChip, CasinoChip, Level, pendingWin, WinLimit, DoubleUpLimit });
            var menu = new List<int> { CNF_MENU, 0, BetTable.Length };
            foreach (var b in BetTable) menu.AddRange(b);
            replies.Add(menu.ToArray());
            if (GameId == GAME_SLOT)
            {
                var reel = new List<int> { CNF_REEL, 0, 9, 9, 4 };
                for (int r = 0; r < 18; r++) reel.AddRange((r == 4 ? CentreStrip : MainStrip).Select(s => (s << 16) | 1));
                for (int r = 0; r < 4; r++) reel.AddRange(DoubleUpStrip.Select(s => (s << 16) | 1));
                replies.Add(reel.ToArray());
                var odds = new List<int> { CNF_ODDS, 0, SlotDoubleUpOdds.Count };
                foreach (var kv in SlotDoubleUpOdds) { odds.Add(kv.Key); odds.Add(kv.Value); }
                replies.Add(odds.ToArray());
            }
            else if (GameId == GAME_SELNOLIX)
            {
                var odds = new List<int> { CNF_ODDS, 0, SelnolixOdds.Length - 1 };
                for (int l = 1; l < SelnolixOdds.Length; l++) { odds.Add(l); odds.Add(SelnolixOdds[l]); }
                replies.Add(odds.ToArray());
            }
            else if (GameId == GAME_POKER)
            {
                var odds = new List<int> { POK_ODDS, 0, PokerPays.Count, PokerDoubleUpOdds.Count };
                foreach (var kv in PokerPays) { odds.Add(kv.Key); odds.Add(kv.Value); }
                foreach (var kv in PokerDoubleUpOdds) { odds.Add(kv.Key); odds.Add(kv.Value); }
                replies.Add(odds.ToArray());
            }
        }

        // ------------------------------------------------------------------ SelnoLix

        /// <summary>SelnoLix pays per chip bet, by YakuLevel (1, 2, 3, 4, 6, 8, 11 han, yakuman); index 0 unused.</summary>
        public static readonly int[] SelnolixOdds = { 0, 1, 2, 4, 8, 12, 16, 24, 50 };
        /// <summary>Balls (shots) of a SelnoLix hand.</summary>
        public const int SELNOLIX_BALLS = 8;

        // the hand in play: tiles 1..34 (manzu, sozu, pinzu, winds, dragons)
        int betIdx = -1, zandan, omoDora, uraDora, richiStat, nbSutehai, renchan, totalWin, lastWin;
        readonly List<int> tehai = new List<int>();
        List<int> wall, forcedTehai;
        int forcedTsumo, tsumoPai, lastDiscardPos, lastDiscard, resultHan, resultLevel;

        void selnolixDeal(List<int[]> replies, int key)
        {
            if (!debit(BetRate)) return;
            wall = new List<int>();
            for (int t = 1; t <= 34; t++) for (int n = 0; n < 4; n++) wall.Add(t);
            for (int i = wall.Count - 1; i > 0; i--) { int j = rand.Next(i + 1); int x = wall[i]; wall[i] = wall[j]; wall[j] = x; }
            tehai.Clear();
            if (forcedTehai != null) { tehai.AddRange(forcedTehai); forcedTehai = null; foreach (int t in tehai) wall.Remove(t); }
            while (tehai.Count < 13) tehai.Add(draw());
            omoDora = draw(); uraDora = draw();
            zandan = SELNOLIX_BALLS; richiStat = 0; nbSutehai = 0; tsumoPai = 0; lastWin = 0; resultHan = 0; resultLevel = 0;
            replies.Add(selnolixCommonReply(JQ_HAIPAI, key));
        }

        int draw()
        {
            int t = wall[0];
            wall.RemoveAt(0);
            return t;
        }

        void selnolixShot(List<int[]> replies, int key)
        {
            if (wall == null || zandan <= 0 || tehai.Count != 13) return;
            zandan--;
            if (forcedTsumo != 0 && wall.Remove(forcedTsumo)) tsumoPai = forcedTsumo;
            else tsumoPai = draw();
            forcedTsumo = 0;
            tehai.Add(tsumoPai);
            replies.Add(selnolixCommonReply(JQ_TSUMO, key));
        }

        /// <summary>ACT_DAHAI: header, richi, position, tile, then the tenpai record.</summary>
        void selnolixDiscard(List<int[]> replies, int[] msg)
        {
            if (msg.Length < 5 || tehai.Count != 14 || msg[3] < 0 || msg[3] >= 14 || tehai[msg[3]] != msg[4]) return;
            lastDiscardPos = msg[3]; lastDiscard = msg[4];
            tehai.RemoveAt(lastDiscardPos);
            if (msg[2] != 0 && richiStat == 0) richiStat = nbSutehai == 0 ? 2 : 1;
            nbSutehai++;
            replies.Add(selnolixCommonReply(ACT_DAHAI, msg[1]));
        }

        /// <summary>
        /// ACT_AGARI: header, yakuman, han, then dora counts and the hand. A complete hand of the tiles
        /// dealt and drawn is paid SelnolixOdds of its level times the bet, into casino chips.
        /// </summary>
        void selnolixWin(List<int[]> replies, int[] msg)
        {
            if (msg.Length < 4 || tehai.Count != 14) return;
            int yakuman = msg[2], han = msg[3];
            resultHan = han;
            resultLevel = !IsCompleteHand(tehai) ? 0 : yakuman > 0 ? 8 : han >= 11 ? 7 : han >= 8 ? 6 : han >= 6 ? 5 : han >= 4 ? 4 : han;
            lastWin = Math.Min(SelnolixOdds[resultLevel] * BetRate, WinLimit);
            totalWin += lastWin;
            renchan = lastWin > 0 ? renchan + 1 : 0;
            CasinoChip += lastWin;
            replies.Add(selnolixCommonReply(ACT_AGARI, msg[1]));
            tehai.Clear();
        }

        /// <summary>Fourteen tiles that make four sets and a pair, seven pairs or the thirteen orphans.</summary>
        public static bool IsCompleteHand(List<int> tiles)
        {
            var count = new int[35];
            foreach (int t in tiles) if (t >= 1 && t <= 34) count[t]++; else return false;
            if (tiles.Count != 14) return false;
            if (Enumerable.Range(1, 34).Count(t => count[t] == 2) == 7) return true;
            var orphans = new[] { 1, 9, 10, 18, 19, 27, 28, 29, 30, 31, 32, 33, 34 };
            if (orphans.All(t => count[t] >= 1) && orphans.Sum(t => count[t]) == 14) return true;
            for (int p = 1; p <= 34; p++)
            {
                if (count[p] < 2) continue;
                count[p] -= 2;
                bool sets = allSets(count, 1);
                count[p] += 2;
                if (sets) return true;
            }
            return false;
        }

        static bool allSets(int[] count, int t)
        {
            while (t <= 34 && count[t] == 0) t++;
            if (t > 34) return true;
            bool ok = false;
            if (count[t] >= 3)
            {
                count[t] -= 3;
                ok = allSets(count, t);
                count[t] += 3;
            }
            // a run within a suit of nine; honours (28 and up) make none
            if (!ok && t <= 27 && (t - 1) % 9 <= 6 && count[t + 1] > 0 && count[t + 2] > 0)
            {
                count[t]--; count[t + 1]--; count[t + 2]--;
                ok = allSets(count, t);
                count[t]++; count[t + 1]++; count[t + 2]++;
            }
            return ok;
        }

        /// <summary>
        /// SelnoLix common reply: header, then the common record (user, bet, game status, tsumo,
        /// dahai, tehai, result) of the hand in play.
        /// </summary>
        int[] selnolixCommonReply(int cmd, int key)
        {
            var msg = new List<int> { cmd, key, Gold, MjChip, CasinoChip, Level, betIdx, BetRate };
            // game status: status and the one before (NORMAL), balls left, dora, ura dora, richi, ippatsu, discards, tenhou
            msg.AddRange(new[] { 0, 0, zandan, omoDora, uraDora, richiStat, 0, nbSutehai, 0 });
            msg.AddRange(new[] { tsumoPai, 0 });                                                // tsumo, not a replay
            msg.AddRange(new[] { richiStat != 0 ? 1 : 0, lastDiscardPos, lastDiscard, 0, 0 }); // dahai with an empty tenpai record
            msg.Add(tehai.Count);
            msg.AddRange(tehai);
            // result: yakuman, han, level, dora counts, total win, yaku (none listed), last win, wins in a row, odds, yakuman counts
            msg.AddRange(new[] { resultLevel == 8 ? 1 : 0, resultHan, resultLevel, 0, 0, totalWin, 0, lastWin, renchan, SelnolixOdds[resultLevel], 0, 0 });
            return msg.ToArray();
        }

        // ------------------------------------------------------------------ funds

        /// <summary>The auth key of GAME_PARAM: ten ints of four characters each, the first in the high byte.</summary>
        static string unpackKey(int[] msg, int offset)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < 10; i++) for (int b = 24; b >= 0; b -= 8) sb.Append((char)((msg[offset + i] >> b) & 0xff));
            return sb.ToString();
        }

        /// <summary>
        /// Asks the game server stand-in for the play's funds (casino_server/funds) or hands it the funds
        /// the play ends with (casino_server/settle), and plays on with its answer; nothing changes when
        /// there is no such server or play.
        /// </summary>
        void fetchFunds(string call, string query)
        {
            if (string.IsNullOrEmpty(FundsHost) || authKey == null) return;
            try
            {
                using (var http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    var answer = http.PostAsync(string.Format("http://{0}/casino_server/{1}?auth_key={2}{3}", FundsHost, call, Uri.EscapeDataString(authKey), query), new System.Net.Http.StringContent(string.Empty)).Result;
                    if (!answer.IsSuccessStatusCode) return;
                    var funds = System.Text.Json.JsonDocument.Parse(answer.Content.ReadAsStringAsync().Result).RootElement;
                    Gold = funds.GetProperty("gold").GetInt32();
                    MjChip = funds.GetProperty("chip").GetInt32();
                    CasinoChip = funds.GetProperty("casino_chip").GetInt32();
                    Level = funds.GetProperty("level").GetInt32();
                }
            }
            catch (Exception) { }
        }

        bool debit(int bet)
        {
            if (bet <= 0 || CasinoChip + MjChip + Gold < bet) return false;
            int rest = bet;
            int c = Math.Min(CasinoChip, rest); CasinoChip -= c; rest -= c;
            int m = Math.Min(MjChip, rest); MjChip -= m; rest -= m;
            Gold -= rest;
            return true;
        }

        int[] collect()
        {
            int win = pendingWin;
            CasinoChip += win;
            pendingWin = 0; originalWin = 0; doubleUpCount = 0;
            return new[] { COLLECT_RSLT, requestKey, Gold, MjChip, CasinoChip, Level, win };
        }

        // ------------------------------------------------------------------ slot

        /// <summary>Combo that three slot symbols make, jokers standing for any symbol.</summary>
        public static int SlotCombo(int a, int b, int c)
        {
            var s = new[] { a, b, c };
            if (s.All(x => x == JOKER)) return C_DJP;
            var rest = s.Where(x => x != JOKER).ToArray();
            if (rest.All(x => x == rest[0]))
            {
                switch (rest[0])
                {
                    case BLUE7: return C_BLUE7;
                    case RED7: return C_RED7;
                    case BAR3: return C_BAR3;
                    case BAR2: return C_BAR2;
                    case BAR1: return C_BAR1;
                }
            }
            if (rest.All(x => x == BLUE7 || x == RED7)) return C_ANY7;
            if (rest.All(x => x == BAR1 || x == BAR2 || x == BAR3)) return C_ANYBAR;
            return C_NONE;
        }

        int pickStop(int[] strip, Func<int, bool> want)
        {
            var idx = Enumerable.Range(0, strip.Length).Where(i => want(strip[i])).ToList();
            return idx.Count == 0 ? rand.Next(strip.Length) : idx[rand.Next(idx.Count)];
        }

        /// <summary>
        /// A spin of the main game (the bet debited) or, while free spins are left, a free spin (no bet; the lines pay
        /// the bet of the spin that granted them). A clock stopped in the centre of the main reels grants free spins:
        /// the mode FREE until they are played, then the main game's modes for the win of that spin and of the free spins.
        /// </summary>
        void slotSpin(List<int[]> replies, int bet)
        {
            bool free = freeSpinsLeft > 0;
            if (!free && !debit(bet)) return;
            if (!free) BetRate = bet;
            var strips = Enumerable.Range(0, 9).Select(r => r == 4 && !free ? CentreStrip : MainStrip).ToArray();
            var stops = new int[9];
            for (int i = 0; i < 9; i++) stops[i] = rand.Next(MainStrip.Length);
            if (forceWin) { foreach (int p in Lines[2]) stops[p] = pickStop(strips[p], s => s == BAR1); }
            if (forceLose) { for (int i = 0; i < 9; i++) stops[i] = pickStop(strips[i], s => s == BLANK); }
            forceWin = forceLose = false;
            var symbols = stops.Select((s, i) => strips[i][s]).ToArray();

            int win = 0;
            bool jackpot = false;
            var lines = new List<int>();
            var positions = new SortedSet<int>();
            for (int l = 0; l < Lines.Length; l++)
            {
                int combo = SlotCombo(symbols[Lines[l][0]], symbols[Lines[l][1]], symbols[Lines[l][2]]);
                if (combo == C_NONE) continue;
                win += SlotPays[combo] * BetRate;
                if (combo == C_DJP) jackpot = true;
                lines.Add(l);
                foreach (int p in Lines[l]) positions.Add(p);
            }
            win = Math.Min(win, WinLimit);
            if (free)
            {
                freeSpinsLeft--;
                freeSpinWin += win;
                pendingWin = Math.Min(originalWin + freeSpinWin, WinLimit);
            }
            else
            {
                pendingWin = win; originalWin = win; doubleUpCount = 0;
                if (symbols[4] == CLOCK) { freeSpins = freeSpinsLeft = nextFreeSpins; freeSpinWin = 0; nextFreeSpins = FREE_SPINS; }
            }
            int next = freeSpinsLeft > 0 ? MODE_FREE : pendingWin == 0 ? MODE_ATTRACT : (pendingWin >= DoubleUpLimit ? MODE_COLLECT : MODE_DOUBLE);
            slotNote = free ? string.Format("; free spin {0} of {1}: win {2}, {3} left, mode {4}", freeSpins - freeSpinsLeft, freeSpins, win, freeSpinsLeft, modeNames[next])
                : next == MODE_FREE ? string.Format("; clock: {0} free spins, mode {1}", freeSpinsLeft, modeNames[next]) : "";

            // orig_win: the main game's win before the free spins; total_win: the free spins' wins so far; win: this spin's
            var res = new List<int> { GAME_RESULT, requestKey, Gold, MjChip, CasinoChip, Level, originalWin, free ? freeSpinWin : win, win,
                lines.Count, positions.Count, next, freeSpinsLeft, pendingWin * 2, jackpot ? 1 : 0, 0, 0 };
            res.AddRange(stops);
            res.AddRange(symbols);
            res.AddRange(lines);
            res.AddRange(positions);
            replies.Add(res.ToArray());
            if (next == MODE_COLLECT) replies.Add(collect());
        }

        static int slotStrength(int symbol)
        {
            // JOKER strongest, then blue 7, red 7, bars, blank weakest
            switch (symbol)
            {
                case JOKER: return 6;
                case BLUE7: return 5;
                case RED7: return 4;
                case BAR3: return 3;
                case BAR2: return 2;
                case BAR1: return 1;
            }
            return 0;
        }

        void slotDoubleUpDealer(List<int[]> replies, int wager)
        {
            dealerCard = rand.Next(DoubleUpStrip.Length);
            replies.Add(new[] { DUP_DEALER, requestKey, Gold, MjChip, CasinoChip, Level,
                dealerCard, DoubleUpStrip[dealerCard], doubleUpCount, pendingWin, pendingWin * 2, originalWin, 0 });
        }

        void slotDoubleUpResult(List<int[]> replies, int selection)
        {
            if (dealerCard < 0) return;
            int sel = Math.Max(0, Math.Min(2, selection));
            var stops = new int[3];
            for (int i = 0; i < 3; i++) stops[i] = rand.Next(DoubleUpStrip.Length);
            if (forceWin) stops[sel] = pickStop(DoubleUpStrip, s => slotStrength(s) > slotStrength(DoubleUpStrip[dealerCard]));
            if (forceLose) stops[sel] = pickStop(DoubleUpStrip, s => slotStrength(s) < slotStrength(DoubleUpStrip[dealerCard]));
            forceWin = forceLose = false;
            var symbols = stops.Select(s => DoubleUpStrip[s]).ToArray();

            int wager = pendingWin;
            int d = slotStrength(DoubleUpStrip[dealerCard]), p = slotStrength(symbols[sel]);
            int result = p > d ? VS_WIN : (p == d ? VS_DRAW : VS_LOSE);
            int combo = SlotCombo(symbols[0], symbols[1], symbols[2]);
            int bonus = SlotDoubleUpOdds.TryGetValue(combo, out int o) ? o * BetRate : 0;
            int win = (result == VS_WIN ? wager * 2 : result == VS_DRAW ? wager : 0) + bonus;
            win = Math.Min(win, DoubleUpLimit);
            doubleUpCount++;
            pendingWin = win;
            int next = win == 0 ? MODE_ATTRACT : (result == VS_LOSE || win >= DoubleUpLimit ? MODE_COLLECT : MODE_DOUBLE);
            var res = new List<int> { DUP_RESULT, requestKey, Gold, MjChip, CasinoChip, Level, result, combo == C_DJP ? 1 : 0,
                doubleUpCount, combo == C_ANYBAR ? C_NONE : combo, bonus, win, win * 2, next, dealerCard, DoubleUpStrip[dealerCard],
                sel, originalWin, wager, 0 };
            res.AddRange(stops);
            res.AddRange(symbols);
            replies.Add(res.ToArray());
            dealerCard = -1;
            if (next == MODE_COLLECT) replies.Add(collect());
            if (next == MODE_ATTRACT) { originalWin = 0; doubleUpCount = 0; }
        }

        // ------------------------------------------------------------------ poker

        List<int> deck()
        {
            var cards = new List<int>();
            for (int suit = 0; suit < 4; suit++)
                for (int sym = 1; sym <= 13; sym++) cards.Add((suit << 4) + sym);
            cards.Add(CARD_JOKER);
            for (int i = cards.Count - 1; i > 0; i--) { int j = rand.Next(i + 1); int t = cards[i]; cards[i] = cards[j]; cards[j] = t; }
            return cards;
        }

        List<int> remainingDeck;

        void pokerDeal(List<int[]> replies, int bet)
        {
            if (!debit(bet)) return;
            BetRate = bet;
            remainingDeck = deck();
            for (int i = 0; i < 5; i++) { hand[i] = remainingDeck[0]; remainingDeck.RemoveAt(0); }
            if (forcedDeal != null) { hand = forcedDeal.ToArray(); forcedDeal = null; remainingDeck.RemoveAll(c => hand.Contains(c)); }
            int rank = Evaluate(hand, PokerPays, out bool[] hits);
            var msg = new List<int> { POK_MAIN_DEAL, requestKey, Gold, MjChip, CasinoChip, Level, rank };
            msg.AddRange(hand);
            msg.AddRange(hits.Select(h => h ? 1 : 0));
            replies.Add(msg.ToArray());
        }

        void pokerDraw(List<int[]> replies, bool[] held)
        {
            if (remainingDeck == null) return;
            for (int i = 0; i < 5; i++)
            {
                if (held.Length > i && held[i]) continue;
                hand[i] = remainingDeck[0]; remainingDeck.RemoveAt(0);
            }
            if (forcedResult != null) { hand = forcedResult.ToArray(); forcedResult = null; }
            remainingDeck = null;
            int rank = Evaluate(hand, PokerPays, out bool[] hits);
            int win = PokerPays.TryGetValue(rank, out int pay) ? pay * BetRate : 0;
            win = Math.Min(win, WinLimit);
            pendingWin = win; originalWin = win; doubleUpCount = 0;
            int next = win == 0 ? MODE_ATTRACT : (win >= DoubleUpLimit ? MODE_COLLECT : MODE_DOUBLE);
            var msg = new List<int> { POK_MAIN_RSLT, requestKey, Gold, MjChip, CasinoChip, Level,
                rank == NATURAL_ROYAL ? 1 : 0, win, win, win * 2, next, rank };
            msg.AddRange(hand);
            msg.AddRange(hits.Select(h => h ? 1 : 0));
            replies.Add(msg.ToArray());
            if (next == MODE_COLLECT) replies.Add(collect());
        }

        void pokerDoubleUpDeal(List<int[]> replies, int wager)
        {
            if (pendingWin <= 0) return;
            remainingDeck = deck();
            dealerCard = remainingDeck[0]; remainingDeck.RemoveAt(0);
            if (forcedDoubleUp != null && forcedDoubleUp.Count > 5) { dealerCard = forcedDoubleUp[5]; }
            replies.Add(new[] { POK_DBLE_DEAL, requestKey, Gold, MjChip, CasinoChip, Level,
                dealerCard, doubleUpCount, pendingWin, originalWin, pendingWin * 2 });
        }

        /// <summary>Card strength in the double-up: 2 lowest, ace 13, joker above all.</summary>
        public static int CardStrength(int card) { return card & 0x0f; }

        void pokerDoubleUpResult(List<int[]> replies, int selection)
        {
            if (dealerCard < 0 || remainingDeck == null) return;
            int sel = Math.Max(0, Math.Min(4, selection));
            for (int i = 0; i < 5; i++) { hand[i] = remainingDeck[0]; remainingDeck.RemoveAt(0); }
            if (forcedDoubleUp != null) { hand = forcedDoubleUp.Take(5).ToArray(); forcedDoubleUp = null; }
            remainingDeck = null;
            int wager = pendingWin;
            int d = CardStrength(dealerCard), p = CardStrength(hand[sel]);
            int result = p > d ? VS_WIN : (p == d ? VS_DRAW : VS_LOSE);
            int rank = Evaluate(hand, PokerDoubleUpOdds, out bool[] hits);
            int bonus = PokerDoubleUpOdds.TryGetValue(rank, out int o) ? o * BetRate : 0;
            int win = (result == VS_WIN ? wager * 2 : result == VS_DRAW ? wager : 0) + bonus;
            win = Math.Min(win, DoubleUpLimit);
            doubleUpCount++;
            pendingWin = win;
            int next = win == 0 ? MODE_ATTRACT : (result == VS_LOSE || win >= DoubleUpLimit ? MODE_COLLECT : MODE_DOUBLE);
            var msg = new List<int> { POK_DBLE_RSLT, requestKey, Gold, MjChip, CasinoChip, Level, result,
                rank == NATURAL_ROYAL ? 1 : 0, doubleUpCount, dealerCard, hand[sel], sel, wager, bonus, win, originalWin,
                win * 2, next, rank };
            msg.AddRange(hand);
            msg.AddRange(hits.Select(h => h ? 1 : 0));
            replies.Add(msg.ToArray());
            dealerCard = -1;
            if (next == MODE_COLLECT) replies.Add(collect());
            if (next == MODE_ATTRACT) { originalWin = 0; doubleUpCount = 0; }
        }

        /// <summary>
        /// Best paying hand of five cards (suit &lt;&lt; 4 | symbol, symbol 1 = deuce .. 13 = ace, 14 =
        /// joker) under the given pay table, jokers standing for any card; HI_CARD when nothing in
        /// the table is made. hits marks the cards that make the hand.
        /// </summary>
        public static int Evaluate(int[] cards, Dictionary<int, int> pays, out bool[] hits)
        {
            int jokers = cards.Count(c => (c & 0x0f) == CARD_JOKER);
            var natural = cards.Where(c => (c & 0x0f) != CARD_JOKER).ToArray();
            int best = HI_CARD, bestPay = 0;
            int[] bestCards = natural;
            foreach (var subst in substitutions(jokers))
            {
                var full = natural.Concat(subst).ToArray();
                int rank = rank5(full, jokers > 0);
                int pay = pays.TryGetValue(rank, out int v) ? v : 0;
                if (pay > bestPay || (pay == bestPay && pay > 0 && rank > best)) { best = rank; bestPay = pay; bestCards = full; }
            }
            if (bestPay == 0) best = HI_CARD;
            hits = new bool[cards.Length];
            if (best == HI_CARD) return best;
            var counts = bestCards.GroupBy(c => c & 0x0f).ToDictionary(g => g.Key, g => g.Count());
            bool byGroups = best == ONE_PAIR || best == TWO_PAIR || best == THREE_OF_A_KIND || best == FOUR_OF_A_KIND;
            for (int i = 0; i < cards.Length; i++)
            {
                int sym = cards[i] & 0x0f;
                hits[i] = !byGroups || sym == CARD_JOKER || counts[sym] >= 2;
            }
            return best;
        }

        static IEnumerable<int[]> substitutions(int jokers)
        {
            if (jokers == 0) { yield return new int[0]; yield break; }
            var all = new List<int>();
            for (int suit = 0; suit < 4; suit++) for (int sym = 1; sym <= 13; sym++) all.Add((suit << 4) + sym);
            if (jokers == 1) { foreach (int a in all) yield return new[] { a }; yield break; }
            foreach (int a in all) foreach (int b in all) yield return new[] { a, b };
        }

        static int rank5(int[] cards, bool withJoker)
        {
            var syms = cards.Select(c => c & 0x0f).ToArray();
            bool flush = cards.Select(c => c >> 4).Distinct().Count() == 1;
            var groups = syms.GroupBy(s => s).Select(g => g.Count()).OrderByDescending(n => n).ToArray();
            var distinct = syms.Distinct().OrderBy(s => s).ToArray();
            bool straight = distinct.Length == 5 &&
                (distinct[4] - distinct[0] == 4 || distinct.SequenceEqual(new[] { 1, 2, 3, 4, 13 }));
            bool royal = straight && distinct[0] == 9;
            if (groups[0] == 5) return FIVE_OF_A_KIND;
            if (straight && flush) return royal ? (withJoker ? JOKER_ROYAL : NATURAL_ROYAL) : STRAIGHT_FLUSH;
            if (groups[0] == 4) return FOUR_OF_A_KIND;
            if (groups[0] == 3 && groups[1] == 2) return FULL_HOUSE;
            if (flush) return FLUSH;
            if (straight) return STRAIGHT;
            if (groups[0] == 3) return THREE_OF_A_KIND;
            if (groups[0] == 2 && groups[1] == 2) return TWO_PAIR;
            if (groups[0] == 2) return ONE_PAIR;
            return HI_CARD;
        }

        // ------------------------------------------------------------------ debug commands

        void debugCommand(int[] msg)
        {
            if (GameId == GAME_SELNOLIX && msg.Length > 3)
            {
                // SelnolixDbgCmd: DBGCMD_HAIPAI (tiles of the next deal), DBGCMD_TSUMO (the tile of the next shot)
                if (msg[2] == 0 && msg.Length >= 4 + msg[3]) forcedTehai = msg.Skip(4).Take(msg[3]).ToList();
                else if (msg[2] == 1) forcedTsumo = msg[3];
                return;
            }
            if (msg.Length < 4) return;
            int sub = msg[2];
            var param = msg.Skip(4).Take(msg[3]).ToList();
            switch (sub)
            {
                case 0: forceWin = true; forceLose = false; break;   // DBGCMD_FORCE_WIN
                case 1: forceLose = true; forceWin = false; break;   // DBGCMD_FORCE_LOSE
                case 3:                                              // DBGCMD_OVERWRITE_POKER_HAND
                    if (param.Count < 6) return;
                    var cards = param.Skip(1).Take(5).ToList();
                    if (param[0] == 1) forcedDeal = cards;
                    else if (param[0] == 2) forcedResult = cards;
                    else if (param[0] == 3) forcedDoubleUp = param.Count > 6 ? cards.Concat(new[] { param[6] }).ToList() : cards;
                    break;
                case 5:                                              // DBGCMD_OVERWRITE_FREESPIN_NUM
                    if (param.Count > 0) nextFreeSpins = param[0];
                    break;
            }
        }
    }
}
