/*
 * Gathers per-finger touches each frame, dispatches them to a priority-sorted tree of touch areas,
 * and plays an OK or NG effect where each new touch begins. Areas sit under one group per
 * TouchAreaGroupName beneath a root group. Adding or removing an area only queues the request, and
 * the tree changes at the next Update. Update is driven once a frame by
 * TouchManagerBehaviour.OnUpdate: it applies queued removals and then additions, refreshes the
 * finger objects, re-sorts the tree when it changed, and delivers touches unless ignoring is on
 * now or was on in the previous frame. Debug menu switches can swap the device fingers for
 * generated input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AEU = DraveBex;

namespace TouchWrapper {
    public static class TouchManager {
        /// <summary>
        /// Number of finger slots; it also sizes the OK and NG effect pools and caps how many
        /// effects are kept playing.
        /// </summary>
        public static readonly int FingerMax = 5;

        /// <summary>
        /// While either ignore flag is set, Update still tracks fingers but delivers nothing to
        /// touch areas and shows no touch effects.
        /// </summary>
        public static bool IsIgnoreTouches { get; set; }
        public static bool IsIgnoreTouchesByButton { get; set; }

        /// <summary>
        /// 直前のフレームでタッチを無視するかどうか. 呼ぶのはTouchManager.Updateの後.
        /// </summary>
        public static bool isIgnoreTouchesPrevFrame = false;
        /// <summary>
        /// 直前のフレームでボタンタッチによりタッチを無視するかどうか. 呼ぶのはTouchManager.Updateの後.
        /// </summary>
        public static bool isIgnoreTouchesByButtonPrevFrame = false;

        /// <summary>
        /// Owns one touch object per finger slot and keeps the live touches, so a touch is reported
        /// from its Began frame through the frame it ends.
        /// </summary>
        private class TouchInstanceManager {
            /// <summary>
            /// Indexed by finger ID; entries are replaced wholesale when a debug input source is
            /// switched on or off.
            /// </summary>
            private ITouch[] touchInstances = new ITouch[FingerMax];
            /// <summary>
            /// Touches seen Began and not yet Ended.
            /// </summary>
            private List<ITouch> aliveTouches = new List<ITouch>();
            /// <summary>
            /// Touches that ended in the current frame; they are reported for that one frame only.
            /// </summary>
            private List<ITouch> changeEndedTouches = new List<ITouch>();

            public TouchInstanceManager() {
                for (int i = 0; i < touchInstances.Length; i++) {
                    touchInstances[i] = new TouchWrapper.Impl.DeviceTouch() {
                        FingerID = i,
                    };
                }
            }

            public void Update() {
                // Cleared first, so a touch that ended in the previous frame is not reported
                // again.
                changeEndedTouches.Clear();

                // Runs before the touches are polled, so a newly installed source is read in the
                // same frame.
                updateDummySystem();

                foreach (var touch in touchInstances) {
                    touch.Update();
                }

                // タッチが始まったものはタッチインスタンスリストAに詰める
                foreach (var touch in touchInstances) {
                    // Example: finger 2 reports Began in frame 1 and joins aliveTouches, and it
                    // stays there through its Moved frames. When it reports Ended in frame 9, it
                    // moves into changeEndedTouches for that frame only, so areas see the Ended
                    // phase once. Frame 10 drops it.
                    if (touch.Phase == TouchPhase.Began) {
                        aliveTouches.Add(touch);
                    }
                }

                // Endedになったものを リストCに詰める
                foreach (var touch in aliveTouches) {
                    if (touch.Phase == TouchPhase.Ended) {
                        changeEndedTouches.Add(touch);
                    }
                }

                // Endedになったものを タッチインスタンスリストAから削除する
                aliveTouches.RemoveAll(touch => touch.Phase == TouchPhase.Ended);
            }

            public List<ITouch> GetTouchList() {
                // タッチインスタンスリストAとリストCを結合しリストBにして返す
                List<ITouch> touches = new List<ITouch>();
                // Live touches come first, then the ones that ended this frame; a new list is
                // built on each call.
                touches.AddRange(aliveTouches);
                touches.AddRange(changeEndedTouches);

                return touches;
            }

            private void updateDummySystem() {
                // Sources are swapped only while no touch is live, so a touch in progress is never
                // cut off by a replacement object.
                if (aliveTouches.Count > 0) {
                    return;
                }

                // The switches are checked in order, so RANDOM TOUCH wins over RANDOM BUTTON
                // TOUCH, which wins over auto play. The type of slot 0 tells which source is
                // installed, so replacement happens only once per switch change.
                if (DebugMenu.GetSwitch(DebugMenu.MenuTitle.AGING_MENU, "RANDOM TOUCH")) {
                    if (!(touchInstances[0] is TouchWrapper.Impl.RandomTouch)) {
                        for (int i = 0; i < touchInstances.Length; i++) {
                            touchInstances[i] = new TouchWrapper.Impl.RandomTouch() {
                                FingerID = i,
                            };
                        }
                    }
                } else if (DebugMenu.GetSwitch(DebugMenu.MenuTitle.AGING_MENU, "RANDOM BUTTON TOUCH")) {
                    // デバッグメニューでランダムボタンタッチが有効
                    if (!(touchInstances[0] is TouchWrapper.Impl.RandomButtonTouch)) {
                        // 生成時に設定を読み込む様にしているので, ここで LoadSettings を呼び出す
                        TouchWrapper.Impl.RandomButtonTouch.LoadSettings();
                        for (int i = 0; i < touchInstances.Length; i++) {
                            touchInstances[i] = new TouchWrapper.Impl.RandomButtonTouch(i);
                        }
                    }
                } else if (DebugMenu.GetSwitch(DebugMenu.MenuTitle.TOUCH_AUTO_PLAY_MENU, "TOUCH AUTO PLAY ENABLE")) {
                    if (!(touchInstances[0] is TouchWrapper.Impl.TouchAutoPlay)) {
                        // TouchAutoPlayのインスタンスが生成されていない場合は, TouchAutoPlayのインスタンスを生成する
                        TouchWrapper.Impl.TouchAutoPlay.LoadSettings();
                        // Auto play replaces only finger slot 0; the other slots keep whatever
                        // touch objects they already held.
                        touchInstances[0] = new TouchWrapper.Impl.TouchAutoPlay(0);
                        // Turning auto play on also sets this aging-menu switch, and leaving auto
                        // play clears it again.
                        DebugMenu.SetSwitch(DebugMenu.MenuTitle.AGING_MENU, "代打ち君(反映は次局)", true);
                    }
                    else{
                        //TouchAutoPlayインスタンスが生成されている場合は、デバッグメニューからゲームの進行速度を変更されても、代打ち設定の進行速度を表示したままにしておきます。
                        DebugMenu.SetCount(DebugMenu.MenuTitle.ROOT_MENU, "GAME SPEED", DebugMenu.GetCount(DebugMenu.MenuTitle.TOUCH_AUTO_PLAY_MENU, "GAME SPEED"));
                    }
                } else {
                    // Leaving auto play resets the related switch and both GAME SPEED counters to
                    // 1.
                    if (touchInstances[0] is TouchWrapper.Impl.TouchAutoPlay) {
                            DebugMenu.SetSwitch(DebugMenu.MenuTitle.AGING_MENU, "代打ち君(反映は次局)", false);
                            DebugMenu.SetCount(DebugMenu.MenuTitle.ROOT_MENU, "GAME SPEED", 1);
                            DebugMenu.SetCount(DebugMenu.MenuTitle.TOUCH_AUTO_PLAY_MENU, "GAME SPEED", 1);
                    }

                    
                    // さらに現在のタッチインスタンスがダミーの物であった場合は, 通常のタッチインスタンスを生成する.
                    if ((touchInstances[0] is TouchWrapper.Impl.RandomTouch) ||
                        (touchInstances[0] is TouchWrapper.Impl.RandomButtonTouch) ||
                        (touchInstances[0] is TouchWrapper.Impl.TouchAutoPlay)
                    ) {
                        // Every slot is rebuilt, which also restores the slots that auto play left
                        // untouched.
                        for (int i = 0; i < touchInstances.Length; i++) {
                            touchInstances[i] = new TouchWrapper.Impl.DeviceTouch() {
                                FingerID = i,
                            };
                        }
                    }
                }
            }
        }

        //-----------------------------------------
        //
        // タッチエリア管理

        private static TouchAreaGroup touchAreaRoot = new TouchAreaGroup("root", 0);
        /// <summary>
        /// One group per TouchAreaGroupName, indexed by the enum's integer value.
        /// </summary>
        private static TouchAreaGroup[] touchAreaGroups;
        private static TouchInstanceManager touchInstanceManager = new TouchInstanceManager();

        /// <summary>
        /// Pending additions per group, applied at the next Update.
        /// </summary>
        private static List<TouchArea>[] addAreas;
        /// <summary>
        /// Pending removals across all groups, applied at the next Update before the additions.
        /// </summary>
        private static List<TouchArea> removeAreas = new List<TouchArea>();

        /// <summary>
        /// Builds one group per enum value and attaches it under the root. Names and indexes come
        /// from casting 0 to count-1 back to the enum, so the enum values must run contiguously
        /// from 0 for AddTouchArea's index to land on the right group.
        /// </summary>
        static TouchManager() {
            int groupCount = Enum.GetValues(typeof(TouchAreaGroupName)).Length;
            addAreas = new List<TouchArea>[groupCount];

            touchAreaGroups = new TouchAreaGroup[groupCount];
            for (int i = 0; i < touchAreaGroups.Length; i++) {
                touchAreaGroups[i] = new TouchAreaGroup(((TouchAreaGroupName)i).ToString(), i);
                touchAreaRoot.Add(touchAreaGroups[i]);

                addAreas[i] = new List<TouchArea>();
            }

            touchAreaRoot.SortByPriority();
        }

        public static void AddTouchArea(TouchArea touchArea, TouchAreaGroupName group) {
            // Only queued; the area starts receiving touches from the next Update.
            addAreas[(int)group].Add(touchArea);
        }

        public static void RemoveTouchArea(TouchArea touchArea) {
            // Because the pending addition is dropped too, Add followed by Remove before Update
            // leaves the area out of the tree. Remove followed by Add leaves it in, since Update
            // applies removals before additions.
            removeAreas.Add(touchArea);

            //この次のフレームになるか分からないので (Update()に入ることなく AddTouchArea() & RemoveTouchArea() が呼ばれて, addAreas にエリアが残ってしまう
            //ことがある模様) 消しておく
            foreach (var group in addAreas) {
                group.Remove(touchArea);
            }
        }

        public static void Update() {
            // Set when the tree changed, so sorting happens only on those frames.
            bool dirty = false;

            // タッチエリアの削除
            if (removeAreas.Count > 0) {
                foreach (var touchArea in removeAreas) {
                    touchAreaRoot.Remove(touchArea);
                }

                removeAreas.Clear();
                dirty = true;
            }

            // タッチエリアの追加
            for (int parent = 0; parent < addAreas.Length; parent++) {
                if (addAreas[parent].Count > 0) {
                    foreach (var child in addAreas[parent]) {
                        touchAreaGroups[parent].Add(child);
                    }

                    addAreas[parent].Clear();
                    dirty = true;
                }
            }

            // Fingers are refreshed after the tree changes, so areas added this frame can already
            // receive this frame's touches.
            touchInstanceManager.Update();

            var touches = touchInstanceManager.GetTouchList();

            if (dirty) {
                touchAreaRoot.SortByPriority();
            }

            // Both the current and the previous-frame flags are checked, so delivery resumes only
            // on the second Update after a flag is cleared.
            if (!IsIgnoreTouches && !isIgnoreTouchesPrevFrame
                && !IsIgnoreTouchesByButton && !isIgnoreTouchesByButtonPrevFrame
            ) {
                bool isAreaTouched = false;
                foreach (var touch in touches) {
                    // The value returned for one touch is passed into the call for the next touch.
                    // The value after a Began touch chooses between the OK and NG effect.
                    isAreaTouched = touchAreaRoot.NoticeEvent(touch, isAreaTouched);

                    if (touch.Phase == TouchPhase.Began) {
                        TouchAuthDisplay.Request(touch.Position, isAreaTouched);
                    }
                }
            }

            // Copied at the end, so during the next Update these fields describe this frame.
            isIgnoreTouchesPrevFrame = IsIgnoreTouches;
            isIgnoreTouchesByButtonPrevFrame = IsIgnoreTouchesByButton;
        }

        //--------------------------------
        //
        // ギズモ

        public static void DrawGizmo(Gizmo2DHud hud) {
           //ギズモによるタッチエリアの表示は廃止する
        }

        /// <summary>
        /// Composite nodes recurse into every child with the same color; a leaf that is not a
        /// TouchArea draws nothing.
        /// </summary>
        private static void DrawGizmo(Gizmo2DHud hud, ITouchAreaComposite comp, Color color) {
            if (comp.Children != null) {
                // 子ノードがある = コンポジットノードであれば子ノードを再帰的に描画する
				foreach (var child in comp.Children) {
					DrawGizmo(hud, child, color);
				}
			} else if (comp is TouchArea) {
                // TouchArea の場合は自ノードも描画
                TouchAreaDrawGizmo.DrawGizmo((TouchArea)comp, hud, color);
            }
        }

        /// <summary>
        /// Maps each group to a color with alpha 0.3. A group without a case throws, so each new
        /// enum value needs a color here.
        /// </summary>
        private static Color getGizmoColor(TouchAreaGroupName groupName) {
            float a = 0.3f;

            switch (groupName) {
            case TouchAreaGroupName.System:
                return new Color(1f, 0f, 0f, a);
            case TouchAreaGroupName.ItemMenu:
                return new Color(1f, 0f, 1f, a);
            case TouchAreaGroupName.Bar:
                return new Color(0f, 1f, 0f, a);
            case TouchAreaGroupName.User:
                return new Color(0f, 0f, 1f, a);
            case TouchAreaGroupName.GameConsole:
                return new Color(1f, 1f, 0f, a);
            case TouchAreaGroupName.GameConsoleAvatar:
                return new Color(0f, 1f, 1f, a);
            default:
                throw new ArgumentOutOfRangeException("TouchManager.getGizmoColor : groupNameに対応する色が無い (groupName:" + groupName + ")");
            }
        }

        //-----------------------------------------
        //
        // タッチ可否表示

        static private class TouchAuthDisplay {

            /// <summary>
            /// Set only once setup succeeds, and it also serves as the ready flag.
            /// </summary>
            private static AEAuthScreenManager touchScreenManager;
            private static DraveBex.AELayoutPivot fullScreenPivot;

            /// <summary>
            /// Fixed pools of FingerMax players each: ng players for requests with isAreaTouched
            /// false, ok players for requests with it true.
            /// </summary>
            static DraveBex.AEPlayer[] ngTouchPlayers = new DraveBex.AEPlayer[FingerMax];
            static DraveBex.AEPlayer[] okTouchPlayers = new DraveBex.AEPlayer[FingerMax];

            /// <summary>
            /// Players started by Request, in start order; used to cap how many effects are kept
            /// playing.
            /// </summary>
            static Queue<DraveBex.AEPlayer> playings = new Queue<DraveBex.AEPlayer>();

            private static void setup() {
                if (isReady) {
                    return;
                }

                // If the TOUCH file set is not loaded yet, setup leaves everything null and is
                // tried again on the next Request.
                if(!DraveBex.FileSets.CMN.TOUCH.IsLoaded) {
					return;
				}

                touchScreenManager = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.System);

				// 指定したピボット内に収まる場所にいるか検査したいので, ピボットをセットアップする
				GameObject fullScreenPivotObject = DraveBex.AEFunctions.CreateUniqGameObject(touchScreenManager.transform, "TouchAuthDisplayLayout_BL");
				// Players are parented to this pivot, and Request sets their localPosition
				// straight to the touch position.
				fullScreenPivot = fullScreenPivotObject.AddComponent<DraveBex.AELayoutPivot>();
				fullScreenPivot.pivot = AEU.LayoutPivot.BottomLeft;
				fullScreenPivot.stretchType = AEU.StretchType.Both;
				fullScreenPivot.contentHeight = Screen.height;
				fullScreenPivot.contentWidth = Screen.width;
				fullScreenPivot.Update();

                for (int i = 0; i < ngTouchPlayers.Length; i++) {
                    ngTouchPlayers[i] = createTouchPlayer(false, touchScreenManager);
                    okTouchPlayers[i] = createTouchPlayer(true, touchScreenManager);
                }

                // Scales all ten pool players by 1.5 in x and y.
                SetScale(new Vector3(1.5f, 1.5f, 1f));

                Global.GlobalUtility.DontDestroyOnLoadRecursive(Global.GlobalUtility.FindRootComponent(touchScreenManager));
            }

            public static void Request(Vector2 pos, bool isAreaTouched) {
                // Setup is attempted on each call until it succeeds, so effects start once the
                // TOUCH file set is loaded.
                setup();

                // セットアップできていない場合は何もしない
                if (!isReady) {
                    return;
                }

                // 再生中でなくなったプレイヤーをキューから消す
                while (playings.Count > 0 && playings.Peek().playState == AEU.PlayState.Stopped) {
                    playings.Dequeue();
                }

                // 再生開始させるプレイヤーを検索
                DraveBex.AEPlayer player = findStoppedPlayer(isAreaTouched);

                // パラメータを設定し再生開始
                player.transform.localPosition = pos;

                // Rewinding before Play restarts a reused player from its first frame.
                player.currentTime = 0f;
                player.Play();

                // 再生中キューに入れる
                playings.Enqueue(player);


                // キューに余分にあれば再生をやめて消す
                while (playings.Count > FingerMax) {
                    DraveBex.AEPlayer purgePlayer = playings.Dequeue();

                    if (object.ReferenceEquals(player, purgePlayer)) {
                        continue;
                    }

                    if (purgePlayer.playState != AEU.PlayState.Stopped) {
                        purgePlayer.Stop();
                    }
                }
            }

            private static bool isReady {
                get {
                    return touchScreenManager != null;
                }
            }

            public static void SetScale(Vector3 scale) {
                for (int i = 0; i < FingerMax; i++) {
                    // Must run after the pools are filled, as setup does; before that, the array
                    // slots are null.
                    ngTouchPlayers[i].transform.localScale = scale;
                    okTouchPlayers[i].transform.localScale = scale;
                }
            }

            static DraveBex.AEPlayer createTouchPlayer(bool isAreaTouched, AEAuthScreenManager manager) {
                // Both kinds share one creation path and differ in item name and priority: OK
                // players get 1001, one above the NG players' 1000.
                DraveBex.AEPlayer player = AEU.Util.CreateItem<DraveBex.AEPlayer>(manager, fullScreenPivot.transform, isAreaTouched ? "TOUCH_OK" : "TOUCH_NG");

				player.composition = DraveBex.FileManager.LoadComposition(DraveBex.FileSets.CMN.TOUCH.FileSet, DraveBex.FileSets.CMN.TOUCH.CompList.OK);

                player.wrapMode = AEU.WrapMode.Once;
                player.priority = isAreaTouched ? 1001 : 1000;
                AEU.AEFunctions.SetAnchorPoint(player, AEU.LayoutPivot.MiddleCenter);
                // Stopped right away so the new player counts as free to findStoppedPlayer.
                player.Stop();

                return player;
            }

            static DraveBex.AEPlayer findStoppedPlayer(bool isAreaTouched) {
                DraveBex.AEPlayer[] players = isAreaTouched ? okTouchPlayers : ngTouchPlayers;

                // Returns the first stopped player in array order.
                for (int i = 0; i < players.Length; i++) {
                    if (players[i].playState == AEU.PlayState.Stopped) {
                        return players[i];
                    }
                }

                //全部が再生中だったら, 一番古い(再生終盤の余韻重視の意)ものを返す
                DraveBex.AEPlayer first = players.OrderBy(player => player.currentTime).Last();
                first.Stop();
                return first;
            }
        }
    }
}
