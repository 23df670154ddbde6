/*
 * Checks a private room end to end. After signing in, the test opens the room page by reflection
 * and reads the room key from the line the browser call prints to the console. It then looks the
 * key up, uses it for play authorization, and shows that the key with one digit appended is
 * refused. GroupInfo turns the callback lookup into a blocking call by waiting on a flag.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using MJM.Network;
using MJM.Network.Playdata;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>A private room (PV): made on the server's page, found by its key, played with it; an unknown key is refused.</summary>
    public class PrivateRoomTests : EngineTest
    {
        static readonly string serverUrl = LoginTests.StartServer();

        public PrivateRoomTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            // The constructor runs for every test instance, so each one adds its own subscription
            // that runs ApplicationServerAPI.Update before every engine frame.
            EngineLoop.BeforeFrame += ApplicationServerAPI.Update;
            new GameObject("Global").AddComponent<GlobalSceneManager>();
        }

        static PVGroupMatchInfo GroupInfo(string key, out GetGroupInfoStatusCode code, out string message)
        {
            bool answered = false;
            var got = new PVGroupMatchInfo();
            GetGroupInfoStatusCode gotCode = GetGroupInfoStatusCode.Unknown;
            string gotMessage = null;
            // answered takes the ok flag, so only a successful reply ends the wait below; the
            // other values are copied out of the callback.
            ApplicationServerAPI.RequestGetGroupInfo(key, (ok, status, c, info, m) => { answered = ok; gotCode = c; got = info; gotMessage = m; });
            LoginTests.Wait(() => answered);
            code = gotCode;
            message = gotMessage;
            return got;
        }

        [Fact]
        public void ARoomMadeOnItsPageIsEnteredByItsKey()
        {
            MenuPagesTests.SignUpAndLogIn();
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is captured because the room key is visible only in the printed
            // browser line; the finally restores the previous writer even if the invoked method
            // throws.
            Console.SetOut(output);
            try
            {
                typeof(HaiyamaSeed).Assembly.GetType("Menu.PV.CreateRoomSequence").GetMethod("OpenBrowser").Invoke(null, null);
                // Polls up to 400 times at 5 ms each, about two seconds, until a line containing
                // "Browser:" has been written.
                for (int i = 0; i < 400 && !output.ToString().Contains("Browser:"); i++) System.Threading.Thread.Sleep(5);
            }
            finally { Console.SetOut(console); }
            // Group 1 holds the digits after "room key"; with no match its value is empty, which
            // the next assertion rejects.
            string key = Regex.Match(output.ToString(), @"Browser: 200 OK pvmatch_view/index: room key (\d+)").Groups[1].Value;
            Assert.NotEqual(string.Empty, key);

            GetGroupInfoStatusCode code;
            string message;
            PVGroupMatchInfo room = GroupInfo(key, out code, out message);
            Assert.Equal(GetGroupInfoStatusCode.OK, code);
            Assert.Equal(key, room.Key);
            Assert.Equal(GameMode.FreePV4NinTonpu, room.Mode);
            Assert.Equal("hanako", room.Owner);

            PlayAuthStatusCode auth = PlayAuthStatusCode.Unknown;
            PVGroupMatchInfo? authRoom = null;
            ApplicationServerAPI.RequestPlayAuth(room.Mode, false, room.Key, string.Empty, null, null, string.Empty, 100, 1, 10, "mode241", null, null, null,
                (ok, status, success, count, serial, time, rand, skip, interval, ms, chain, c, m, group, shop, url) => { auth = c; authRoom = group; });
            LoginTests.Wait(() => auth != PlayAuthStatusCode.Unknown);
            Assert.Equal(PlayAuthStatusCode.OK, auth);
            Assert.Equal(room.ID, authRoom.Value.ID);

            // Appending "0" gives a different numeric key, which must come back as not found with
            // a non-empty message.
            GroupInfo(key + "0", out code, out message);
            Assert.Equal(GetGroupInfoStatusCode.NG_GROUP_NOT_FOUND, code);
            Assert.False(string.IsNullOrEmpty(message));
        }
    }
}
