/*
 * Stands in for a Unity touch by producing random finger activity on screen. Each instance
 * registers in a static list, and Update builds the next state from a copy of the first registered
 * touch with its finger ID, then copies that state back. An active touch moves, holds or ends at
 * random, with its position kept inside the screen, and an ended touch now and then begins again
 * at a random point. A new instance starts Ended at the origin with finger ID 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchWrapper.Impl
{
    /// <summary>
    /// ランダムにUnityTouchの代わりとなるタッチ
    /// </summary>
    class RandomTouch : ITouch
    {
        /// <summary>
        /// 前回とランダムをつかさどるクラス
        /// </summary>
        private static class Generator
        {
            /// <summary>
            /// Every constructed instance is appended here, and Update uses the first one whose
            /// FingerID matches.
            /// </summary>
            private static List<RandomTouch> touches = new List<RandomTouch>();

            /// <summary>
            /// Appends without checking for an existing entry with the same finger ID.
            /// </summary>
            public static void Add(RandomTouch touch)
            {
                touches.Add(touch);
            }

            /// <summary>
            /// Returns null when no registered touch has fingerID.
            /// </summary>
            public static RandomTouch Update(int fingerID)
            {
                RandomTouch target = touches.Find(t => t.FingerID == fingerID);
                if (target != null)
                {
                    RandomTouch n = target.clone();
                    // clone calls the public constructor, which appends the copy. Removing it
                    // again keeps the list from growing by one on each update and leaves the
                    // original as the entry that is found.
                    touches.Remove(n);
                    // The next phase is chosen from target's phase, and only n is changed.
                    switch (target.Phase)
                    {
                        case TouchPhase.Began:
                            decideNextAction(target, n);
                            break;
                        case TouchPhase.Moved:
                            decideNextAction(target, n);
                            break;
                        case TouchPhase.Stationary:
                            decideNextAction(target, n);
                            break;
                        case TouchPhase.Canceled:
                            n.Phase = TouchPhase.Ended;
                            break;
                        case TouchPhase.Ended:
                            // ときどき、新規タッチを発生させる
                            if (UnityEngine.Random.Range(0, 10) == 0)
                            {
                                // This branch runs 1 time in 10. The touch begins again with x
                                // from 0 to Screen.width - 1, y from 0 to Screen.height - 1, and
                                // TapCount 1.
                                n.Position = new Vector2(UnityEngine.Random.Range(0, Screen.width), UnityEngine.Random.Range(0, Screen.height));
                                n.DeltaPosition = Vector2.zero;
                                n.TapCount = 1;
                                n.Phase = TouchPhase.Began;
                            }
                            break;
                    }

                    return n;
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// r runs from 0 to 9: 0..3 gives Moved, 4..7 gives Stationary, and 8 or 9 gives Ended,
            /// that is 40%, 40% and 20%.
            /// </summary>
            private static void decideNextAction(RandomTouch current, RandomTouch next)
            {
                next.Phase = TouchPhase.Ended;
                int r = UnityEngine.Random.Range(0, 10);
                if (r < 4)
                {
                    next.Phase = TouchPhase.Moved;
                }
                else if (r < 8)
                {
                    next.Phase = TouchPhase.Stationary;
                }

                if (next.Phase == TouchPhase.Stationary)
                {
                    next.DeltaPosition = Vector2.zero;
                }
                else if (next.Phase == TouchPhase.Moved)
                {
                    // はみ出さないように移動量を計算
                    Vector2 pos = new Vector2(UnityEngine.Random.Range(-Screen.width / 2, Screen.width/2), UnityEngine.Random.Range(-Screen.height / 2, Screen.height / 2));
                    // Each axis offset is drawn from minus half to plus half the screen size, then
                    // clamped so the position stays within 0..screen size. With width 800 and x
                    // 700, an offset of 300 becomes min(100, 300) = 100, giving x 800. With x 100,
                    // an offset of -300 becomes max(-100, -300) = -100, giving x 0.
                    if (pos.x >= 0)
                    {
                        pos.x = Math.Min(Screen.width - current.Position.x, pos.x);
                    }
                    else
                    {
                        pos.x = Math.Max(-current.Position.x, pos.x);
                    }
                    if (pos.y >= 0)
                    {
                        pos.y = Math.Min(Screen.height - current.Position.y, pos.y);
                    }
                    else
                    {
                        pos.y = Math.Max(-current.Position.y, pos.y);
                    }
                    next.DeltaPosition = pos;
                    next.Position += pos;
                }
                else
                {
                    // Ending clears the movement and resets TapCount; the position stays where the
                    // touch was.
                    next.DeltaPosition = Vector2.zero;
                    next.TapCount = 0;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RandomTouch()
        {
            // A new touch stays idle until the Ended branch of Generator.Update randomly begins
            // it.
            this.Phase = TouchPhase.Ended;
            Generator.Add(this);
        }

        /// <summary>
        /// Lookups in Generator match on the current value, so several instances left at the
        /// default 0 all resolve to the first one registered.
        /// </summary>
        public int FingerID
        {
            get;
            set;
        }

        public Vector2 Position
        {
            get;
            private set;
        }

        public Vector2 DeltaPosition
        {
            get;
            private set;
        }

        public float DeltaTime
        {
            get;
            private set;
        }

        public int TapCount
        {
            get;
            private set;
        }

        public TouchPhase Phase
        {
            get;
            private set;
        }

        /// <summary>
        /// タッチの更新
        /// </summary>
        public void Update()
        {
            // A null result (no registered touch with this ID) keeps the current state; otherwise
            // all fields are overwritten from the generated state.
            RandomTouch newTouch = Generator.Update(this.FingerID);
            if (newTouch != null)
            {
                this.FingerID = newTouch.FingerID;
                this.Position = newTouch.Position;
                this.DeltaPosition = newTouch.DeltaPosition;
                this.DeltaTime = newTouch.DeltaTime;
                this.TapCount = newTouch.TapCount;
                this.Phase = newTouch.Phase;
            }
        }

        /// <summary>
        /// The parameterless constructor registers the copy as a side effect, and Generator.Update
        /// removes it again.
        /// </summary>
        private RandomTouch clone()
        {
            return new RandomTouch
            {
                FingerID = this.FingerID,
                Position = this.Position,
                DeltaPosition = this.DeltaPosition,
                DeltaTime = this.DeltaTime,
                TapCount = this.TapCount,
                Phase = this.Phase,
            };
        }
        
    }
}
