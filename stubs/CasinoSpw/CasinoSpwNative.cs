// Stand-in for the native casino_spw link library: the exported calls SpCasino makes, carrying messages to and from an in-process casino server stand-in.
using System;
using System.Collections.Generic;
using System.Net;

/// <summary>
/// One link at a time, as the native library keeps one. spwInit_ opens a session with the server
/// stand-in and queues its START message; spwSendGameData_ hands a message to the server and
/// queues the replies; spwGetGameData_ returns one queued message per call (0 when none).
/// Return codes follow SpCasino.SPW_RV / SPW_STAT: 0 = OK / EXEC, -1 = ERR, 1 = FINISH.
/// </summary>
public static class CasinoSpwNative
{
    const int SPW_ERR = -1, SPW_OK = 0;
    const int SPW_EXEC = 0, SPW_FINISH = 1;
    const int GAME_PHASE_NULL = 0, GAME_PHASE_PLAYGAME_WAIT = 2, GAME_PHASE_PLAYGAME = 3, GAME_PHASE_END = 6;

    // MATCH_PARAM slots of spwInit_'s data
    const int MP_USER_ID = 1, MP_DIST_KEY = 3, MP_ROOM_KEY = 4, MP_WEEK_KEY = 5, MP_BOOT_ID = 6, MP_GAME_ID = 7;

    static CasinoServer.Server server;
    static readonly Queue<int[]> incoming = new Queue<int[]>();
    static int gamePhase = GAME_PHASE_NULL;
    static string matchingServerName = string.Empty;
    static uint spid, distKey, roomKey, weekKey, bootId;
    static bool finished;

    /// <summary>The server of the open session, or null.</summary>
    public static CasinoServer.Server Server { get { return server; } }

    public static int spwInit_(byte[] mname, int mport, int[] data, int sz_data, int id)
    {
        if (data == null || data.Length <= MP_GAME_ID) return SPW_ERR;
        int len = mname == null ? 0 : Array.IndexOf(mname, (byte)0);
        matchingServerName = mname == null ? string.Empty : System.Text.Encoding.ASCII.GetString(mname, 0, len < 0 ? mname.Length : len);
        uint user = (uint)data[MP_USER_ID];
        // A re-init of the same user and game (reconnect) keeps the running session.
        if (server == null || server.UserId != user || server.GameId != data[MP_GAME_ID])
        {
            server = new CasinoServer.Server(data[MP_GAME_ID], user);
            // the matching server host that casino_play/auth named: the game server stand-in, which keeps the play's funds
            server.FundsHost = matchingServerName;
            incoming.Clear();
        }
        spid = user == 0 ? 1u : user;
        distKey = data[MP_DIST_KEY] != 0 ? (uint)data[MP_DIST_KEY] : 0x11u;
        roomKey = data[MP_ROOM_KEY] != 0 ? (uint)data[MP_ROOM_KEY] : 0x22u;
        weekKey = data[MP_WEEK_KEY] != 0 ? (uint)data[MP_WEEK_KEY] : 0x33u;
        bootId = data[MP_BOOT_ID] != 0 ? (uint)data[MP_BOOT_ID] : 0x44u;
        incoming.Enqueue(server.StartMessage());
        gamePhase = GAME_PHASE_PLAYGAME_WAIT;
        finished = false;
        return SPW_OK;
    }

    public static int spwCtrl_() { return finished ? SPW_FINISH : SPW_EXEC; }

    public static void spwExit_()
    {
        server = null;
        incoming.Clear();
        gamePhase = GAME_PHASE_END;
        finished = true;
    }

    public static void spwLogout_() { spwExit_(); }

    public static void spwAbort_() { spwExit_(); }

    /// <summary>No lobby or room events are raised by the stand-in.</summary>
    public static int spwGetEventData_(int[] data) { return SPW_ERR; }

    public static int spwGetGameData_(int[] data, bool byteoder)
    {
        if (incoming.Count == 0 || data == null) return 0;
        int[] msg = incoming.Dequeue();
        int n = Math.Min(msg.Length, data.Length);
        for (int i = 0; i < n; i++) data[i] = byteoder ? msg[i] : IPAddress.HostToNetworkOrder(msg[i]);
        if (msg[0] == CasinoServer.Server.START) gamePhase = GAME_PHASE_PLAYGAME;
        return n;
    }

    public static void spwSendGameData_(int[] data, int size, bool byteoder)
    {
        if (server == null || data == null) return;
        int n = Math.Min(data.Length, size / 4);
        var msg = new int[n];
        for (int i = 0; i < n; i++) msg[i] = byteoder ? data[i] : IPAddress.NetworkToHostOrder(data[i]);
        foreach (int[] reply in server.Receive(msg)) incoming.Enqueue(reply);
    }

    public static int spwGetVersion_() { return 1; }
    public static int spwGetErrorNo_() { return 0; }
    public static int spwGetPhase_() { return gamePhase; }
    public static int spwGetLastPhase_() { return gamePhase; }
    public static int spwGetToken_() { return 0; }
    public static int spwGetToken2_() { return 0; }
    public static int spwGetGamePhase_() { return gamePhase; }
    public static int spwGetLastGamePhase_() { return gamePhase; }
    public static int spwGetPhaseFlag_() { return 0; }
    public static int spwGetGameFlag_() { return 0; }
    public static int spwGetInvPhase_() { return 0; }
    public static int spwGetInvValue_() { return 0; }
    public static uint spwGetSPID_() { return spid; }
    public static uint spwGetGsSPID_() { return 0; }

    public static void spwGetMatchinServerName_(byte[] name)
    {
        if (name == null) return;
        byte[] src = System.Text.Encoding.ASCII.GetBytes(matchingServerName);
        int n = Math.Min(src.Length, name.Length - 1);
        Array.Copy(src, name, Math.Max(0, n));
        if (n >= 0 && n < name.Length) name[n] = 0;
    }

    public static uint spwGetDistKey_() { return distKey; }
    public static uint spwGetRoomKey_() { return roomKey; }
    public static uint spwGetWeekKey_() { return weekKey; }
    public static uint spwGetBootID_() { return bootId; }
}
