// Stand-in for the native Sphingo game-link library: swrConnect opens the link to the named matching server, swrSendGameData queues each packet (a copy of the ints sent) in an outbox; nothing is carried to a server, so no opponent ever comes.
using System;
using System.Collections.Generic;

public static class Sphingo
{
    /// <summary>Where a packet goes: the game server, the matching server, or both.</summary>
    public enum SwrTarget
    {
        ONLY_GS = 0,
        ONLY_MS = 1,
        ALL = 2,
    }

    /// <summary>The matching server that the link is open to, null while it is closed.</summary>
    public static string ConnectedServer { get; private set; }

    /// <summary>Opens the link to the matching server of that host name; false (closed) without one.</summary>
    public static bool swrConnect(string server)
    {
        ConnectedServer = string.IsNullOrEmpty(server) ? null : server;
        return ConnectedServer != null;
    }

    /// <summary>Closes the link.</summary>
    public static void swrDisconnect()
    {
        ConnectedServer = null;
    }

    /// <summary>Packets sent so far, oldest first.</summary>
    public static readonly List<KeyValuePair<SwrTarget, int[]>> Outbox = new List<KeyValuePair<SwrTarget, int[]>>();

    /// <summary>Queues the first len bytes (4 per int) of data; returns the byte count queued.</summary>
    public static int swrSendGameData(int[] data, int len, SwrTarget target)
    {
        if (data == null || len <= 0) return 0;
        int count = Math.Min(data.Length, len / 4);
        int[] copy = new int[count];
        Array.Copy(data, copy, count);
        lock (Outbox) Outbox.Add(new KeyValuePair<SwrTarget, int[]>(target, copy));
        return count * 4;
    }
}
