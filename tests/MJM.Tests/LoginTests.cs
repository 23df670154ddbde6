using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Login;
using MJM;
using MJM.Network;
using MJM.Network.Login;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>Logs in through the game's own request classes against the server stand-in, run on a free port of 127.0.0.1.</summary>
    public class LoginTests : EngineTest
    {
        internal static readonly string serverUrl = StartServer();

        internal static string StartServer(params string[] options)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var main = System.Reflection.Assembly.Load("GameServer").GetType("GameServer.Program")
                .GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            new System.Threading.Thread(() => main.Invoke(null, new object[] { new[] { port.ToString() }.Concat(options).ToArray() })) { IsBackground = true }.Start();
            System.Threading.Thread.Sleep(300);
            return "http://127.0.0.1:" + port + "/";
        }

        public LoginTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            EngineLoop.BeforeFrame += ApplicationServerAPI.Update;
            new GameObject("Global").AddComponent<GlobalSceneManager>();
        }

        // the answers come over HTTP in real time, so frames are spaced as the engine's would be
        internal static void Wait(Func<bool> done)
        {
            for (int frame = 0; frame < 1200 && !done(); frame++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(5); }
            Assert.True(done());
        }

        internal static LoginAgent LogIn(string id, string password)
        {
            var agent = new LoginAgent(id, password, Regist.AccountData.AccountType.MJM_ID, false, false);
            Wait(() => { agent.Update(); return !agent.IsProcessing; });
            return agent;
        }

        internal static string[] NewAccount()
        {
            string id = null, password = null;
            bool created = false;
            ApplicationServerAPI.RequestGenerateAccount((ok, status, mjmID, pw) => { id = mjmID; password = pw; });
            Wait(() => id != null);
            ApplicationServerAPI.RequestCreatePlaydata(id, password, "taro", Region.Akita, new CharacterAvatar { Type = CharacterType.Street },
                (ok, status, made, fox) => created = ok && made);
            Wait(() => created);
            return new[] { id, password };
        }

        [Fact]
        public void AGeneratedAccountLogsIn()
        {
            var account = NewAccount();
            var agent = LogIn(account[0], account[1]);
            Assert.Equal(LoginStatusCode.OK, agent.LoginStatusCode);
            Assert.Equal(PostLoginStatusCode.OK, agent.PostLoginStatusCode);
            Assert.NotNull(NetworkSessionManager.sessionData);
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            var account = NewAccount();
            var agent = LogIn(account[0], account[1] + "x");
            Assert.Equal(LoginStatusCode.NG_ID_PASS, agent.LoginStatusCode);
            Assert.Equal(PostLoginStatusCode.Unknown, agent.PostLoginStatusCode);
        }

        [Fact]
        public void AnAccountWithoutPlayDataEndsItsLoginForTheSignUp()
        {
            // a generated account whose sign-up was left after the licence, before its play data, logged in as a program starts (no event info yet)
            string id = null, password = null;
            ApplicationServerAPI.RequestGenerateAccount((ok, status, mjmID, pw) => { id = mjmID; password = pw; });
            Wait(() => id != null);
            bool agreed = false;
            ApplicationServerAPI.RequestLicenseAgreement(LogIn(id, password).LicenseAgreeKey, (ok, status, code) => agreed = ok);
            Wait(() => agreed);
            typeof(ApplicationServerAPI).Assembly.GetType("MJM.Event.EventManager")
                .GetField("eventInfoManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            var agent = LogIn(id, password);  // ends, so that the Login scene goes on to Regist
            Assert.Equal(PostLoginStatusCode.OK_NO_PLAYDATA, agent.PostLoginStatusCode);
        }

        /// <summary>
        /// The play log that a login sends when the server asks for it (PlayLog.getUploadLog) holds the lines that the
        /// game logged and flushed: one of two lines, and lines longer than 128 bytes, the file's last among them.
        /// </summary>
        [Fact]
        public void ThePlayLogHoldsWhatWasLogged()
        {
            var begin = DateTime.Now.AddSeconds(-2);
            var longText = string.Join(" ", Enumerable.Repeat("ron by player 2", 12));
            PlayLog.AppendLine("LOGINTEST", "first line\nnext");
            for (int line = 0; line < 40; line++) PlayLog.AppendLine("LOGINTEST", longText);
            PlayLog.Flush();
            var log = PlayLog.getUploadLog(new[] { "LOGINTEST" }, begin, DateTime.Now.AddSeconds(2), 100000);
            Assert.Contains("[LOGINTEST]first line", log);
            Assert.Contains("[LOGINTEST]" + longText, log);
        }
    }
}
