/*
 * Builds login stamp answers as JSON text, parses them with JSONUtil and
 * LoginStampData.CreateLoginStampData, and checks that each reward entry becomes the matching
 * treasure with its fields, flags and equip masks. A header missing its name makes the parse
 * return null. The third test loads a display file set by reflection and builds displays for a
 * Voice item and a BGM item through TreasureDispUtil.TreasureDispCreator. It unloads that set in a
 * finally block, so it is released even when an assertion fails.
 */
using MJM.Item;
using Xunit;

namespace MJM.Tests
{
    /// <summary>
    /// Item lists as the server sends them in a login stamp answer: the network layer's own parsing
    /// (LoginStampData through ItemHeaderReceiveUtil) turns each reward entry into its item.
    /// </summary>
    public class ItemTests : EngineTest
    {
        const string Header =
            "\"id\":501,\"uitem_uid\":90001,\"category\":2,\"name_j\":\"Hat\",\"kana\":\"hatto\",\"rare\":3," +
            "\"description_j\":\"a hat\",\"selling_price\":300,\"tradein_price\":30,\"tradein_ok\":1,\"present_ok\":0," +
            "\"version\":2,\"update_time\":\"2015-01-09 10:00:00\",\"is_gold\":true,\"equip_bit\":5,\"conflict_categories_bit\":8";

        /// <summary>
        /// Two rewards: box kind 3 holding a customize item (item_type 1) at location 7 of type 1,
        /// and box kind 1 holding chips (item_type 3) at location 0.
        /// </summary>
        static LoginStampData Stamp(string header)
        {
            var json = JSONUtil.ToJSONObject(
                "{\"stamp_data\":{\"stamp_setting\":{\"schedule\":\"daily\"},\"item_data_list\":[],\"reward_data_list\":[" +
                "{\"treasure_box_kind\":3,\"item\":{\"item_type\":1,\"location_id\":7,\"location_type\":1,\"item_data\":{" + header + "}}}," +
                "{\"treasure_box_kind\":1,\"item\":{\"item_type\":3,\"location_id\":0,\"location_type\":0,\"item_data\":{\"get_chip\":100,\"current_chip\":1500}}}]}}");
            // This checks only that the text is valid JSON. A null from Stamp then comes from
            // CreateLoginStampData and not from a typo in the string.
            Assert.NotNull(json);
            return LoginStampData.CreateLoginStampData(json);
        }

        [Fact]
        public void RewardListFromTheServerBecomesItemHeadersAndChips()
        {
            var stamp = Stamp(Header);
            Assert.Equal(2, stamp.Rewards.Length);

            // The asserts pin the mappings: box kind 3 reads as Gold, location_type 1 as Closet,
            // category 2 as Head and rare 3 as Rare.
            Assert.Equal(TreasureBoxKind.Gold, stamp.Rewards[0].treasureBoxKind);
            Assert.Equal(7u, stamp.Rewards[0].rewardData.Location.ID);
            Assert.Equal(ItemLocationType.Closet, stamp.Rewards[0].rewardData.Location.LocationType);
            var hat = Assert.IsType<ItemHeader>(stamp.Rewards[0].rewardData.Treasure);
            Assert.Equal(501u, hat.ID);
            Assert.Equal(90001ul, hat.UItemUID);
            Assert.Equal(ItemCategory.Head, hat.Category);
            Assert.Equal(ItemRarity.Rare, hat.Rarity);
            Assert.Equal(TreasureItemType.CustomizeItem, hat.ItemType);
            Assert.True(hat.IsGoldItem);
            Assert.True(hat.IsNotDisposable);
            Assert.False(hat.IsPresentOK);
            // equip_bit 5 = Street and NiceGray; conflict bit 8 = Acce
            Assert.True(hat.CanEquip(CharacterType.Street));
            Assert.False(hat.CanEquip(CharacterType.Host));
            Assert.True(hat.CanEquip(CharacterType.NiceGray));
            // conflict_categories_bit rules out Acce only, so Face stays allowed.
            Assert.False(hat.CanEquipWith(ItemCategory.Acce));
            Assert.True(hat.CanEquipWith(ItemCategory.Face));
            // keys the answer leaves out take their defaults
            Assert.Equal(CharacterType.Street, hat.CharacterType);
            Assert.Equal(0u, hat.CopyrightGroupID);

            var chip = Assert.IsType<TreasureMJChip>(stamp.Rewards[1].rewardData.Treasure);
            Assert.Equal(100, chip.AddMJChip);
            Assert.Equal(1500, chip.TotalMJChip);
        }

        [Fact]
        public void HeaderWithoutItsNameDropsTheWholeAnswer()
        {
            // The key is cut out together with its comma, so the JSON stays valid. The null covers
            // the whole answer, including the chip reward, which has no name key.
            Assert.Null(Stamp(Header.Replace("\"name_j\":\"Hat\",", "")));
        }

        /// <summary>A voice or a BGM shown as the default is drawn and flagged as the default, as other items are.</summary>
        [Fact]
        public void ADefaultVoiceOrBgmIsShownAsTheDefault()
        {
            // The set is found by its type name and loaded through LoadSync(true) before any
            // display is built.
            var files = typeof(AEAuthPlayer).Assembly.GetType("DraveBex.FileSets.TREASURE.TREASURE_DISP");
            files.GetMethod("LoadSync").Invoke(null, new object[] { true });
            try
            {
                // The screen manager and its Camera share one GameObject, and the manager is
                // passed as the creator's screen argument.
                var screen = new UnityEngine.GameObject("screen").AddComponent<AEWidget.AEWidgetScreenManager>();
                screen.gameObject.AddComponent<UnityEngine.Camera>();
                // The method is chosen by its exact parameter list, so a call with these four
                // arguments resolves to it.
                var create = typeof(AEAuthPlayer).Assembly.GetType("MJM.Item.Treasure.TreasureDisp.TreasureDispUtil").GetMethod("TreasureDispCreator",
                    new[] { typeof(ITreasureData), typeof(bool), typeof(int), typeof(AEAuthScreenManager) });
                foreach (var kind in new[] { TreasureItemType.Voice, TreasureItemType.BGM })
                {
                    // The category follows the kind (Voice or BGM), and the last argument sets
                    // ItemType. Both items get ID 31011 and DefaultVoiceType.Unknown.
                    var item = new ItemHeader(31011, 1, kind == TreasureItemType.Voice ? ItemCategory.Voice : ItemCategory.BGM, "Item", "", ItemRarity.Rare, "", 0, 0,
                        false, false, 1, "", null, null, false, CharacterType.Street, Sound.CharaVoiceInfo.DefaultVoiceType.Unknown, VoiceItemIconType.Girl,
                        false, 0, 0, "", kind);
                    var disp = (MJM.Item.Treasure.TreasureDisp.ITreasureDisp)create.Invoke(null, new object[] { item, true, 0, screen });
                    Assert.True(disp.IsDefaultItem);
                    // Each display is disposed before the next kind is built.
                    disp.Dispose();
                }
            }
            finally { files.GetMethod("Unload").Invoke(null, null); }
        }
    }
}
