/*
 * Runs a voice-item equip test as one sequence: OnEntry starts the task coroutine, which logs in,
 * finds the VoiceSelector item location, lists the voice items there, lets the user pick one,
 * uploads the avatar with that voice in its equip set, then reads the equipped items again to
 * check the change. The coroutine and OnGUI share state through fields, and whichever of
 * exception, loginPannel, itemSelector or result is set decides what OnGUI draws. A failing step
 * stores an ApplicationException and ends the coroutine. IsFinish turns true only when the user
 * presses the error's OK button or the result button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MJM;
using MJM.Item;
using MJM.Network;
using MJM.Network.Userdata;
using MJM.Sequence;
using MJM.SystemUI;
using TestScene.SceneLoader;
using UnityEngine;

namespace TestScene.VoiceChange
{
    /// <summary>
    /// CreateNextSequence returns a fresh TestSeq, so after the user confirms, the next sequence
    /// starts the test from login again.
    /// </summary>
    class TestSeq : SequenceBase<TestVoiceChange>
    {
        private SceneLoaderLoginPannel loginPannel = null;
        private ItemSelector itemSelector = null;

        /// <summary>
        /// Set by whichever step fails first; OnGUI checks it before anything else, so the error
        /// screen replaces every other panel.
        /// </summary>
        private ApplicationException exception = null;
        private string result = null;
        /// <summary>
        /// Only the OnGUI buttons set this; the coroutine never ends the sequence by itself.
        /// </summary>
        private bool isFinish = false;

        public TestSeq(TestVoiceChange parent) : base(parent) { }

        public override SequenceBase<TestVoiceChange> CreateNextSequence()
        {
            return new TestSeq(parent);
        }

        public override bool IsFinish()
        {
            return isFinish;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // The coroutine is started on parent; from then on it reports progress only through
            // the fields read by OnGUI.
            parent.StartCoroutine(task());
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnGUI()
        {
            base.OnGUI();

            // Draw priority is error, then login, then item picker, then result; each branch
            // returns, so only one of them is drawn per call.
            if (exception != null)
            {
                GUILayout.Label(exception.ToString());
                if (GUILayout.Button("OK", GUILayout.Width(100), GUILayout.Height(80)))
                {
                    isFinish = true;
                }
                return;
            }

            if (loginPannel != null)
            {
                loginPannel.OnGUI();
                return;
            }

            if (itemSelector != null)
            {
                itemSelector.OnGUI();
                return;
            }

            if (result != null)
            {
                // The button covers the whole screen, so any click on the result ends the
                // sequence.
                if (GUILayout.Button(result, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height)))
                {
                    isFinish = true;
                }
                return;
            }
        }

        private IEnumerator task()
        {
            #region ログイン
            // The using disposes the login panel once IsFinish turns true; clearing the field
            // afterwards lets OnGUI move on to the next panel.
            using (loginPannel = new SceneLoaderLoginPannel())
            {
                while (!loginPannel.IsFinish)
                {
                    yield return null;
                }
            }
            loginPannel = null;
            #endregion

            #region アイテム場所取得
            // Stays at its default value if the request fails or no VoiceSelector location is
            // returned.
            ItemLocation voiceChangeLocation = default(ItemLocation);
            using (new MessageDialog("RequestGetItemLocations"))
            {
                bool isDone = false;

                ApplicationServerAPI.RequestGetItemLocations(
                    (_success, _stat, _locations) =>
                    {
                        if (_success)
                        {
                            if (_locations != null)
                            {
                                voiceChangeLocation = _locations.FirstOrDefault(loc => loc.LocationType == ItemLocationType.VoiceSelector);
                            }
                        }

                        // Failure is judged by the chosen location's type and not only by
                        // _success, so a successful reply without a VoiceSelector entry also sets
                        // exception.
                        if(voiceChangeLocation.LocationType != ItemLocationType.VoiceSelector){
                            exception = new ApplicationException("RequestGetItemLocations failed.");
                        }
                        
                        isDone = true;
                    });

                // Polls once per frame until the callback has run; the MessageDialog stays in
                // scope while waiting.
                while (!isDone)
                {
                    yield return null;
                }

                // Leaving with yield break inside the using still disposes the dialog.
                if (exception != null)
                {
                    yield break;
                }
            }
            #endregion

            #region アイテムリストの取得
            List<ItemHeader> items = null;
            using (new MessageDialog("RequestGetLocationItems"))
            {
                bool isDone = false;
                PlayerProfileData prof;
                // The avatar type from the stored profile is sent with the request, and 0 and the
                // location's Capacity are passed as the range arguments.
                UserDataManager.GetData(UserDataType.PlayerProfile, out prof);
                ApplicationServerAPI.RequestGetLocationItems(
                    voiceChangeLocation
                    , ItemCategory.Voice
                    , prof.AvatarData.Type
                    , 0
                    , voiceChangeLocation.Capacity
                    , ItemSort.Default
                    , (_success, _stat, _count, _items) =>
                {
                    if (_success)
                    {
                        if (_items != null)
                        {
                            // Keeps only non-null entries whose ItemType is Voice and casts each
                            // to ItemHeader; an empty reply gives an empty list, which is not a
                            // failure, unlike a null _items.
                            items =  _items.Where(i => { return i != null && i.ItemType == TreasureItemType.Voice; }).Select(i => { return (ItemHeader) i; }).ToList();
                        }
                    }

                    if(items == null){
                        exception = new ApplicationException("RequestGetLocationItems failed.");
                    }

                    isDone = true;
                });

                while (!isDone)
                {
                    yield return null;
                }

                if (exception != null)
                {
                    yield break;
                }
            }
            #endregion

            #region アイテム選択
            ItemHeader targetItem = default(ItemHeader);
            itemSelector = new ItemSelector(items);
            while (!itemSelector.IsFinish)
            {
                yield return null;
            }
            // Taken after the picker finishes; an ID and UItemUID both of zero are treated further
            // down as taking the voice off.
            targetItem = itemSelector.SelectItem;
            itemSelector = null;
            #endregion

            #region 現在の装備アイテム取得
            // The current equip set is read so that the upload can send every other slot with the
            // item already worn there.
            ItemHeader[] myItems = null;
            using (new MessageDialog("RequestGetEquipItems"))
            {
                bool isDone = false;
                ApplicationServerAPI.RequestGetEquipItems((_succes, _stat, _charaType, _items) =>
                {
                    isDone = true;
                    myItems = _items;
                    if (!_succes || _items == null)
                    {
                        exception = new ApplicationException("get equip items failed.");
                    }
                });

                while (!isDone)
                {
                    yield return null;
                }

                if (exception != null)
                {
                    yield break;
                }
            }
            #endregion

            #region ボイスアイテム装備
            using (new MessageDialog("RequestUploadAvatar"))
            {
                PlayerProfileData data;
                UserDataManager.GetData(UserDataType.PlayerProfile, out data);
                // The profile's avatar data carries the chosen voice ID into the upload request.
                data.AvatarData.VoiceItemID = targetItem.ID;

                Texture2D tex;
                UserDataManager.GetData(UserDataType.AvatarImage, out tex);

                // Each slot gets the UItemUID of the first equipped item in its category; the
                // frame and background slots also accept the Waku_EX and BG_EX categories.
                var acceItemUID = myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.Acce; }).UItemUID;
                var innerItemUID = myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.Inner; }).UItemUID;
                var equipItems = //装着アイテム
                    new EquipItemUID(
                    myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.Waku || item.Category == ItemCategory.Waku_EX; }).UItemUID    //ウインドウ枠
                    , myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.BG || item.Category == ItemCategory.BG_EX; }).UItemUID           //背景
                    , myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.Head; }).UItemUID             //頭
                    , acceItemUID      //アクセ
                    , myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.Face; }).UItemUID             //顔
                    , myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.Deco; }).UItemUID             //デコ
                    , myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.Outer; }).UItemUID             //アウタ
                    , innerItemUID      //インナ
                    , myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.Surface; }).UItemUID            //背面
                    , myItems.FirstOrDefault((item) => { return item.Category == ItemCategory.Character; }).UItemUID            //キャラ
                    , targetItem.UItemUID   //ボイス
                    );

                bool isDone = false;
                ApplicationServerAPI.RequestUploadAvatar(data.AvatarData, equipItems, tex
                    , (_success, _stat, _ok) =>
                    {
                        // Only _ok decides failure here; _success is not checked.
                        if (!_ok)
                        {
                            exception = new ApplicationException("failed to upload!!!");
                        }
                        isDone = true;
                    });

                while (!isDone)
                {
                    yield return null;
                }

                if (exception != null)
                {
                    yield break;
                }
            }
            #endregion

            #region 着せ替え情報再取得
            // Equipment is read from the server again, so the check below compares against what
            // was saved and not against the values sent.
            myItems = null;
            using (new MessageDialog("RequestGetEquipItems"))
            {
                bool isDone = false;
                ApplicationServerAPI.RequestGetEquipItems((_succes, _stat, _charaType, _items) =>
                {
                    isDone = true;
                    myItems = _items;
                    if (!_succes || _items == null)
                    {
                        exception = new ApplicationException("get equip items failed.");
                    }
                });

                while (!isDone)
                {
                    yield return null;
                }

                if (exception != null)
                {
                    yield break;
                }
            }
            #endregion

            #region ボイスアイテムチェック
            // A zero ID and a zero UItemUID mean no voice item was chosen, so success requires
            // that no Voice item is still equipped.
            if (targetItem.ID == 0 && targetItem.UItemUID == 0)
            {
                if (myItems.Any(item => { return item.Category == ItemCategory.Voice; }))
                {
                    exception = new ApplicationException("装備解除失敗");
                }
            }
            else
            {
                // Otherwise the first equipped Voice item must exist, carry the chosen ID and have
                // ItemType Voice; these are checked in that order, so only the first mismatch is
                // reported.
                var myItemVoice = myItems.FirstOrDefault(item => { return item.Category == ItemCategory.Voice; });

                if (myItemVoice.Category != ItemCategory.Voice)
                {
                    exception = new ApplicationException("装備しようとしたアイテムが装備されていない");
                }
                else if (myItemVoice.ID != targetItem.ID)
                {
                    exception = new ApplicationException("装備しようとしたボイスアイテムIDと装備しているボイスアイテムIDが違う");
                }
                else if (myItemVoice.ItemType != TreasureItemType.Voice)
                {
                    exception = new ApplicationException("装備はできたけどItemTypeが違う(" + myItemVoice.ItemType + ")");
                }
            }
            // When no check failed, the coroutine goes on to set result, which OnGUI then shows as
            // a full-screen button.
            if(exception != null){
                yield break;
            }
            #endregion

            //成功終了
            result = "下記のアイテムを装備しました\n\n" + ItemSelector.HeaderToString(targetItem);
        }
    }
}
