/*
 * Provides an auto-play touch that ends any active press on its next update. Instances register in
 * a static Generator with one entry per finger ID, and Update asks the Generator for the next
 * state and copies it back. The Generator clones the registered touch, and the clone becomes the
 * new entry. Began, Moved, Stationary and Canceled all move to Ended, while an Ended touch is
 * returned unchanged. LoadSettings creates the settings folder and an empty include_names.txt when
 * they are missing, or else reads the names from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TouchWrapper.Impl
{
    /// <summary>
    /// ボタンのタッチ
    /// </summary>
    class TouchAutoPlay : ITouch
    {
        private static class Generator
        {
            /// <summary>
            /// Holds one entry per finger ID, kept so by Add; after an Update, the entry is the
            /// clone made there.
            /// </summary>
            private static List<TouchAutoPlay> touches = new List<TouchAutoPlay>();

            /// <summary>
            /// Settings folder under the app's persistent data path, created by Load when missing.
            /// </summary>
            private static readonly string SettingPath = Application.persistentDataPath + Path.DirectorySeparatorChar + "TouchAutoPlay";
            private static readonly string includeFileName = "include_names.txt";
            /// <summary>
            /// Filled from include_names.txt by Load, and cleared when Load has to create the file.
            /// </summary>
            private static List<string> includeNames = new List<string>();

            /// <summary>
            /// Any entry with the same finger ID is removed first, so a new instance, clones
            /// included, takes over that finger's slot.
            /// </summary>
            public static void Add(TouchAutoPlay touch)
            {
                touches.RemoveAll(t => t.FingerID == touch.FingerID);
                touches.Add(touch);
            }

            /// <summary>
            /// Returns null when no touch has fingerID. Since clone registers the copy, the
            /// returned object also becomes the entry that the next call starts from.
            /// </summary>
            public static TouchAutoPlay Update(int fingerID)
            {
                TouchAutoPlay target = touches.Find(t => t.FingerID == fingerID);
                if (target != null)
                {
                    TouchAutoPlay n = target.clone();
                    // There is no case for Ended, so an ended touch comes back as an identical
                    // copy.
                    switch (target.Phase)
                    {
                        case TouchPhase.Began:
                        case TouchPhase.Moved:
                        case TouchPhase.Stationary:
                            decideNextAction(target, n);
                            break;
                        case TouchPhase.Canceled:
                            n.Phase = TouchPhase.Ended;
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
            /// Every active phase ends at once: the movement is zeroed and TapCount reset, while
            /// the position and area name are kept.
            /// </summary>
            private static void decideNextAction(TouchAutoPlay current, TouchAutoPlay next)
            {
                next.Phase = TouchPhase.Ended;
                next.DeltaPosition = Vector2.zero;
                next.TapCount = 0;
            }

            /// <summary>
            /// Collects the TouchArea leaves of a tree, depth-first in child order. A leaf returns
            /// itself, a composite with null Children returns an empty list, and composites are
            /// never included.
            /// </summary>
            private static List<TouchArea> TreeToList(ITouchAreaComposite node)
            {
                if (node is TouchArea)
                {
                    List<TouchArea> nodes = new List<TouchArea>();
                    nodes.Add(node as TouchArea);
                    return nodes;
                }
                else
                {
                    if (node.Children != null)
                    {
                        List<TouchArea> parent = new List<TouchArea>();
                        foreach (ITouchAreaComposite child in node.Children)
                        {
                            if (child is TouchArea)
                            {
                                parent.Add(child as TouchArea);
                            }
                            else
                            {
                                parent.AddRange(TreeToList(child));
                            }
                        }
                        return parent;
                    }
                    else
                    {
                        return new List<TouchArea>();
                    }
                }
            }

            /// <summary>
            /// Creates the folder and the include file when they are missing, leaving the name list
            /// empty; otherwise it reads the names. File-system exceptions are not caught.
            /// </summary>
            public static void Load()
            {
                // ディレクトリがなければ作成する
                if (!Directory.Exists(SettingPath))
                {
                    Directory.CreateDirectory(SettingPath);
                }

                string includePath = SettingPath + Path.DirectorySeparatorChar + includeFileName;

                // ファイルがなければ作成する
                if (!File.Exists(includePath))
                {
                    includeNames.Clear();
                    // The empty using creates a zero-length file and disposes the writer
                    // immediately.
                    using (var writer = File.CreateText(includePath));
                }
                else
                {
                    includeNames = loadNamesFromFile(includePath);
                }
            }

            /// <summary>
            /// Trims each line, drops everything from the first "//" on, and skips lines left
            /// empty. The cut follows the trim, so "Btn // note" yields "Btn " with its trailing
            /// space.
            /// </summary>
            private static List<string> loadNamesFromFile(string filename)
            {
                var lines = File.ReadAllLines(filename);
                var list = new List<string>();
                foreach (var line in lines)
                {
                    if (line == null) continue;
                    string trimed = line.Trim();
                    if (trimed.Contains("//"))
                    {
                        trimed = trimed.Substring(0, trimed.IndexOf("//"));
                    }
                    if (string.IsNullOrEmpty(trimed)) continue;
                    list.Add(trimed);
                }
                return list;
            }
        }

        /// <summary>
        /// Area name carried through clone and Update; it is null when the short constructor is
        /// used.
        /// </summary>
        private string touchAreaName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fingerID"></param>
        public TouchAutoPlay(int fingerID)
            : this(fingerID, Vector2.zero, Vector2.zero, 0.0f, 0, TouchPhase.Ended, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fingerID"></param>
        /// <param name="pos"></param>
        /// <param name="deltaPos"></param>
        /// <param name="deltaTime"></param>
        /// <param name="tapCount"></param>
        /// <param name="phase"></param>
        public TouchAutoPlay(int fingerID, Vector2 pos, Vector2 deltaPos, float deltaTime, int tapCount, TouchPhase phase, string name)
        {
            this.FingerID = fingerID;
            this.Position = pos;
            this.DeltaPosition = deltaPos;
            this.DeltaTime = deltaTime;
            this.TapCount = tapCount;
            this.Phase = phase;
            this.touchAreaName = name;

            // Registering here lets each new instance, clones included, replace the earlier entry
            // for this finger ID.
            Generator.Add(this);
        }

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
            // Null keeps the current state. Otherwise all fields are copied from the generated
            // state, while the registry holds that new object rather than this one.
            TouchAutoPlay newTouch = Generator.Update(this.FingerID);
            if (newTouch != null)
            {
                this.FingerID = newTouch.FingerID;
                this.Position = newTouch.Position;
                this.DeltaPosition = newTouch.DeltaPosition;
                this.DeltaTime = newTouch.DeltaTime;
                this.TapCount = newTouch.TapCount;
                this.Phase = newTouch.Phase;
                this.touchAreaName = newTouch.touchAreaName;
            }
        }

        /// <summary>
        /// Going through the full constructor registers the copy in place of the current entry for
        /// its finger ID.
        /// </summary>
        private TouchAutoPlay clone()
        {
            return new TouchAutoPlay(this.FingerID, this.Position, this.DeltaPosition, this.DeltaTime, this.TapCount, this.Phase, touchAreaName);
        }

        /// <summary>
        /// Until this is called, the include name list stays empty and no folder or file is
        /// created.
        /// </summary>
        public static void LoadSettings()
        {
            Generator.Load();
        }
    }
}
