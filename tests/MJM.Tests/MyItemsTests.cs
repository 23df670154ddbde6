using System;
using System.IO;
using System.Linq;
using MJM.Item;
using MJM.Network;
using MJM.Network.MedalExchange;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>My items and the Shop past their first page: the item data of the Global scene's set-up, against the server stand-in.</summary>
    public class MyItemsTests : EngineTest
    {
        static readonly string serverUrl = LoginTests.StartServer();

        public MyItemsTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            EngineLoop.BeforeFrame += ApplicationServerAPI.Update;
            new GameObject("Global").AddComponent<GlobalSceneManager>();
        }

        static void LogInNewAccount()
        {
            LogInNewAccount(new CharacterAvatar { Type = CharacterType.Street, HeadItemID = 1003, AcceItemID = 1004, InnerItemID = 1008 });
        }

        static void LogInNewAccount(CharacterAvatar avatar)
        {
            string id = null, password = null;
            bool created = false;
            ApplicationServerAPI.RequestGenerateAccount((ok, status, mjmID, pw) => { id = mjmID; password = pw; });
            LoginTests.Wait(() => id != null);
            ApplicationServerAPI.RequestCreatePlaydata(id, password, "jiro", Region.Akita, avatar, (ok, status, made, fox) => created = ok && made);
            LoginTests.Wait(() => created);
            LoginTests.LogIn(id, password);
        }

        /// <summary>The closet's page: the equipped items and the character's default items load (their data cached), as its category buttons wait for.</summary>
        [Fact]
        public void TheClosetLoadsTheEquippedAndDefaultItems()
        {
            LogInNewAccount();
            var info = new Menu.Item.MyItemInfo();
            info.requestDownloadEquipItems();
            info.requestDownloadDefaultItems(info.CurrentCharaType);
            LoginTests.Wait(() => info.isEquipAndDefaultItemLoaded());
            Assert.Equal(1004u, info.getCurrentEquipItemID(ItemCategory.Acce));
            Assert.Equal(1003u, info.getDefaultItemHeader(ItemCategory.Head).ID);
        }

        /// <summary>An avatar that wears no part: the worn items count as loaded, as the closet's and the selectors' pages wait for.</summary>
        [Fact]
        public void TheWornItemsLoadWhenNoPartIsWorn()
        {
            LogInNewAccount(new CharacterAvatar { Type = CharacterType.Street });
            var info = new Menu.Item.MyItemInfo();
            info.requestDownloadEquipItems();
            LoginTests.Wait(() => info.isEquipItemLoaded());
        }

        /// <summary>An exchange that the account's medals can't pay is refused by the server, and nothing is taken.</summary>
        [Fact]
        public void AnExchangeTheMedalsCantPayIsRefused()
        {
            LogInNewAccount();
            ShopData[] shops = null;
            LocalItemDB.RequestShopList(received => shops = received);
            LoginTests.Wait(() => shops != null);
            var shop = shops.First(s => s.Type == ShopType.MedalExchange);

            MedalExchangeShopProduct[] articles = null;
            string token = null;
            LocalItemDB.RequestMedalExchangeShopItemList(shop, ItemCategory.Acce, CharacterType.Street, 0, 8, ItemSort.InsertTimeDesc,
                (s, index, count, sort, total, products, exchangeToken) => { articles = products; token = exchangeToken; });
            LoginTests.Wait(() => articles != null);
            Assert.NotEmpty(articles);
            Assert.True(articles[0].Price[MedalKind.Bronze] > 0);

            BuyResponseCode code = BuyResponseCode.Unknown;
            BuyErrorReason reason = BuyErrorReason.Unknown;
            Menu.Item.ItemEquipUtil.requestMedalExchangeDirect(shop, (ItemHeader)articles[0].Product, token,
                (ok, status, response, cause, items, b0, s0, g0, b1, s1, g1) => { code = response; reason = cause; });
            LoginTests.Wait(() => code != BuyResponseCode.Unknown);
            Assert.Equal(BuyResponseCode.ERROR, code);
            Assert.Equal(BuyErrorReason.MEDAL_NOT_ENOUGH, reason);
        }

        /// <summary>The Login scene's cache clear deletes the item data cache and ends (with its completion dialog).</summary>
        [Fact]
        public void TheCacheClearDeletesTheItemCache()
        {
            string item = Path.Combine(Application.persistentDataPath, "data", "item", "cbg1002");
            Directory.CreateDirectory(Path.GetDirectoryName(item));
            var tar = new Prj.Tar.TarFile();
            tar.AddEntry("texture.png", new byte[] { 1, 2, 3 });
            tar.Write(item);
            bool completed = false;
            var manager = new CacheClearManager(new CacheClearManagerOption(m => completed = true, null, null));
            manager.RequestCacheClear();
            for (int frame = 0; frame < 600 && !completed; frame++) EngineLoop.Frame();
            Assert.True(completed);
            Assert.False(File.Exists(item));
        }

        /// <summary>A downloaded voice bundle (an asset bundle of the bundle list) is current once its checksum is right: it has no add-on header.</summary>
        [Fact]
        public void ADownloadedVoiceBundleIsCurrent()
        {
            var info = new DLFileList.DLFileInformation(DLFileList.Defines.FileListID.BundleAssets, false,
                new DLFileList.DLFileData(0x030201, 3, "sp_voice/Android/vc1011.Android.unity3d", MJM.Delivery.FileType.Addon));
            Directory.CreateDirectory(Path.GetDirectoryName(info.LocalFullPath));
            File.WriteAllBytes(info.LocalFullPath, new byte[] { 1, 2, 3 });
            var checkedFile = Assert.Single(DLFileList.Validation.ValidateLocalFiles(DLFileList.Validation.CheckLevel.FullCheck, new[] { info }.ToList()));
            Assert.Equal(DLFileList.Validation.ValidateStatus.Ok, checkedFile.Status);
        }
    }
}
