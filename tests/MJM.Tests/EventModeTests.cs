using System;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.SpMode;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The modes that the server stand-in schedules with --events (here event C's double-up kind), through the game's own requests.</summary>
    public class EventModeTests : EngineTest
    {
        static readonly string serverUrl = LoginTests.StartServer("--events", "wup");

        public EventModeTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            EngineLoop.BeforeFrame += ApplicationServerAPI.Update;
            new GameObject("Global").AddComponent<GlobalSceneManager>();
        }

        /// <summary>The special modes and the event C mode are read as the login keeps them, and a play of the event C mode is authorized with its data.</summary>
        [Fact]
        public void TheScheduledEventCModeIsAuthorizedWithItsData()
        {
            string id = null, password = null;
            bool created = false;
            ApplicationServerAPI.RequestGenerateAccount((ok, status, mjmID, pw) => { id = mjmID; password = pw; });
            LoginTests.Wait(() => id != null);
            ApplicationServerAPI.RequestCreatePlaydata(id, password, "taro", Region.Akita, new CharacterAvatar { Type = CharacterType.Street },
                (ok, status, made, fox) => created = ok && made);
            LoginTests.Wait(() => created);
            LoginTests.LogIn(id, password);

            bool received = false;
            SpecialModeSetting special = null;
            SpecialModeData eventC = null;
            ApplicationServerAPI.RequestSpecialModeSetting((ok, status, sp, c, doubleup, d) => { received = ok; special = sp; eventC = c; });
            LoginTests.Wait(() => received);
            Assert.NotEmpty(special.ModeDataList);
            Assert.Equal(GameMode.OfficialEventCDoubleupTonpu, eventC.Mode);
            Assert.NotNull(eventC.Doubleup);

            bool answered = false;
            PlayAuthStatusCode code = PlayAuthStatusCode.Unknown;
            ApplicationServerAPI.RequestPlayAuth(eventC.Mode, false, null, null, eventC.TableID, eventC.ScheduleID, string.Empty, eventC.MJChipDeposit,
                eventC.MJChipRate, eventC.MJChipCharge, eventC.ConfigHash, null, true, null,
                (ok, status, auth, count, serial, time, rand, skip, interval, ms, chain, status_, message, group, shop, url) => { answered = ok && auth; code = status_; });
            LoginTests.Wait(() => code != PlayAuthStatusCode.Unknown);
            Assert.True(answered);
            Assert.Equal(PlayAuthStatusCode.OK, code);
        }

        /// <summary>A file set whose animation does not read (blank delivered art) still destroys the assets it was given when it is unloaded.</summary>
        [Fact]
        public void AFileSetWhoseAnimationDoesNotReadUnloadsItsAssets()
        {
            var set = AEAuthFileSet.Create();
            var given = new UnityEngine.Object[] { new UnityEngine.Object(), new UnityEngine.Object() };
            set.LoadData("SPECIALMODE_BUTTON", new byte[0], given);
            set.Dispose();
            Assert.Null(given[0]);
        }
    }
}
