using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DLFileList;
using MJM.AgariEffectItem;
using MJM.Delivery;
using MJM.Item;
using MJM.Network;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The Shop's other shops against the server stand-in, which offers the win-effect data (--win-effects).</summary>
    public class ShopsTests : EngineTest
    {
        static readonly string serverUrl = LoginTests.StartServer("--win-effects");

        public ShopsTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            EngineLoop.BeforeFrame += ApplicationServerAPI.Update;
            new GameObject("Global").AddComponent<GlobalSceneManager>();
        }

        /// <summary>The nickname change's price is in gold; a new account has none, so the change is refused with the server's message.</summary>
        [Fact]
        public void TheNicknameChangeIsRefusedForWantOfGold()
        {
            MenuPagesTests.SignUpAndLogIn();
            var info = CasinoTests.Request("GetChangeNicknameInfo");
            Assert.True((bool)info[0]);
            Assert.True((int)info[2] > 0);
            var change = CasinoTests.Request("ChangeNickname", "taro");
            Assert.True((bool)change[0]);
            Assert.False((bool)change[4]);
            Assert.NotEmpty((string)change[2]);
            Assert.Equal(0, (int)change[3]);
        }

        /// <summary>The win-effect exchange's articles have their data once the bundle list's files are downloaded: each loads its thumbnail.</summary>
        [Fact]
        public void TheWinEffectArticlesLoadTheirDownloadedData()
        {
            if (Directory.Exists(DeliveryFileSettings.DLResourcesPath)) Directory.Delete(DeliveryFileSettings.DLResourcesPath, true);
            Manager.Reset();
            MenuPagesTests.SignUpAndLogIn();
            ShopData[] shops = null;
            LocalItemDB.RequestShopList(received => shops = received);
            LoginTests.Wait(() => shops != null);
            Assert.Contains(shops, s => s.Type == ShopType.WebShop);
            Assert.Contains(shops, s => s.Type == ShopType.ChangeNickname && s.Currency == ShopCurrency.Gold);
            MedalExchangeShopProduct[] articles = null;
            LocalItemDB.RequestMedalExchangeShopItemList(shops.First(s => s.Type == ShopType.AgariEffectExchange), ItemCategory.AgariEffect,
                CharacterType.Street, 0, 8, ItemSort.EquipableRarityAsc, (s, index, count, sort, total, products, token) => articles = products);
            LoginTests.Wait(() => articles != null);
            Assert.NotEmpty(articles);

            LoadWinEffectList();
            foreach (var article in articles)
            {
                Assert.Equal(TreasureItemType.AgariEffect, article.Product.ItemType);
                AgariEffectItemLoader.Contents contents = null;
                new AgariEffectItemLoader().StartLoad(AgariEffectItemLoader.Usage.MenuScene, (int)((ItemHeader)article.Product).ID, c => contents = c);
                LoginTests.Wait(() => contents != null);
                Assert.NotNull(contents.Thumbnail);
            }
        }

        /// <summary>A win effect whose asset list names an addon that its bundle lacks still loads for the Game scene, without the addon.</summary>
        [Fact]
        public void AWinEffectWithoutItsListedAddonLoadsForTheGameScene()
        {
            if (Directory.Exists(DeliveryFileSettings.DLResourcesPath)) Directory.Delete(DeliveryFileSettings.DLResourcesPath, true);
            Manager.Reset();
            MenuPagesTests.SignUpAndLogIn();
            LoadWinEffectList();
            AgariEffectItemListLoader.GetItemAssetInfo(20101).AddonFileName = "Addon_ag20101.bytes";

            var loader = new AgariEffectItemLoader();
            AgariEffectItemLoader.Contents contents = null;
            loader.StartLoad(AgariEffectItemLoader.Usage.GameScene, 20101, c => contents = c);
            LoginTests.Wait(() => contents != null);
            Assert.False(loader.IsLoading);
            Assert.False(loader.IsError);
            Assert.Equal(20101, contents.ItemID);
            Assert.False(contents.IsExistAddon());
        }

        /// <summary>Downloads the asset bundles' file list and files, then loads the win-effect list, as the Menu does.</summary>
        static void LoadWinEffectList()
        {
            var list = new DLFileListReceiver(DLFileListReceiver.AssetFileListType.Bundle);
            LoginTests.Wait(() => !list.IsDownloading);
            var files = new DLFileListResourceDownloader(new List<DLFileListResourceDownloader.ReqArgs> { Util.CreateDLFileListResourceDownloaderReqArgs(DLFileList.Defines.FileListID.BundleAssets) }, null);
            LoginTests.Wait(() => files.IsFinished);
            AgariEffectItemListLoader.StartLoad();
            LoginTests.Wait(() => !AgariEffectItemListLoader.IsLoading);
        }
    }
}
