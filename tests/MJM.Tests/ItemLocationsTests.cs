using System;
using System.Linq;
using MJM.Item;
using MJM.Network;
using MJM.Network.UserCustomize;
using Sound;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>My items' other locations, through the game's own requests against the server stand-in.</summary>
    public class ItemLocationsTests : EngineTest
    {
        static readonly string serverUrl = LoginTests.StartServer();

        public ItemLocationsTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            EngineLoop.BeforeFrame += ApplicationServerAPI.Update;
            new GameObject("Global").AddComponent<GlobalSceneManager>();
        }

        static ItemHeader[] Items(ItemLocation at, ItemCategory category)
        {
            ItemHeader[] items = null;
            ApplicationServerAPI.RequestGetLocationItems(at, category, CharacterType.Street, 0, 8, ItemSort.Default,
                (ok, status, total, found) => items = found.Cast<ItemHeader>().ToArray());
            LoginTests.Wait(() => items != null);
            return items;
        }

        /// <summary>
        /// Each location the client has a page for is listed; the BGM held is equipped, a win effect not held is not (a reach BGM alone
        /// comes back as the reach BGM, as the login reads it) and a closet's part moves to the garage.
        /// </summary>
        [Fact]
        public void ThePagesEquipAndMoveTheAccountsItems()
        {
            var account = LoginTests.NewAccount();
            LoginTests.LogIn(account[0], account[1]);
            ItemLocation[] locations = null;
            LocalItemDB.RequestItemLocationList(received => locations = received);
            LoginTests.Wait(() => locations != null);
            Assert.Equal(Enumerable.Range(1, 9), locations.Select(l => (int)l.LocationType).OrderBy(t => t));
            Func<ItemLocationType, ItemLocation> at = type => locations.First(l => l.LocationType == type);

            var sets = Enumerable.Range(0, 8).Select(i => new BgmSetList()).ToArray();
            uint bgm = Items(at(ItemLocationType.BgmSelector), ItemCategory.BGM).Single().ID;
            sets[0].setItemID(BgmKind.REACH_DEFAULT, bgm);
            bool? equipped = null;
            ApplicationServerAPI.RequestUpdateEquipBgmList(sets, (ok, status, message) => equipped = ok);
            LoginTests.Wait(() => equipped == true);
            BgmSetList[] read = null;
            ApplicationServerAPI.RequestGetUserEquipBgm((ok, status, list) => read = list);
            LoginTests.Wait(() => read != null);
            Assert.Equal(new[] { 0u, bgm }, new[] { read[0].getItemID(BgmKind.BGM_DEFAULT), read[0].getItemID(BgmKind.REACH_DEFAULT) });

            // a win effect that the account doesn't hold (only the win-effect exchange gives them) is not equipped
            Assert.Empty(Items(at(ItemLocationType.AgariEffectSelector), ItemCategory.AgariEffect));
            int readEffect = -1;
            equipped = null;
            ApplicationServerAPI.RequestUpdateEquipAgariEffect(20101, (ok, status, updated, message) => equipped = ok && updated);
            LoginTests.Wait(() => equipped != null);
            Assert.False(equipped);
            ApplicationServerAPI.RequestGetUserEquipAgariEffect((ok, status, id) => readEffect = id);
            LoginTests.Wait(() => readEffect == 0);

            ItemHeader part = Items(at(ItemLocationType.Closet), ItemCategory.Head).Single();
            var moved = MoveItemResponseCode.Unknown;
            ApplicationServerAPI.RequestMoveItem(at(ItemLocationType.Closet), at(ItemLocationType.Garage), part, (ok, status, code) => moved = code);
            LoginTests.Wait(() => moved != MoveItemResponseCode.Unknown);
            Assert.Equal(MoveItemResponseCode.SUCCESS, moved);
            Assert.Equal(part.UItemUID, Items(at(ItemLocationType.Garage), ItemCategory.Head).Single().UItemUID);
        }
    }
}
