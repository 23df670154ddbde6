/*
 * Simulates a button press for one finger: each instance registers itself in a static Generator by
 * finger ID, and Update asks the Generator for the next state and copies it back. The Generator
 * clones the registered touch, and the clone replaces it in the registry. An active touch stays
 * Stationary with an 8 in 10 chance or ends, a canceled touch ends, and an ended touch is returned
 * unchanged. Until LoadSettings runs, the built-in defaults apply (no log, TouchMax 1);
 * LoadSettings also creates the settings folder, empty name files and a default settings.json when
 * they are missing.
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
    class RandomButtonTouch : ITouch
    {
        /// <summary>
        /// Holds the registry and the loaded settings; all of its state is static, so every
        /// instance shares it.
        /// </summary>
        private static class Generator
        {
            /// <summary>
            /// Holds at most one entry per finger ID, kept so by Add. The entry for a finger is the
            /// most recently constructed instance with that ID, which after an Update is the clone
            /// made there.
            /// </summary>
            private static List<RandomButtonTouch> touches = new List<RandomButtonTouch>();

            /// <summary>
            /// Settings folder under the app's persistent data path; Load joins the three file
            /// names below to it.
            /// </summary>
            private static readonly string SettingPath = Application.persistentDataPath + Path.DirectorySeparatorChar + "RandomButtonTouch";
            private static readonly string includeFileName = "include_names.txt";
            private static readonly string excludeFileName = "exclude_names.txt";
            private static readonly string settingFileName = "settings.json";
            /// <summary>
            /// Filled from the include and exclude files by Load, and cleared when Load has to
            /// create the file.
            /// </summary>
            private static List<string> includeNames = new List<string>();
            private static List<string> excludeNames = new List<string>();

            /// <summary>
            /// Immutable settings read from settings.json: WriteLog turns on the Ended log line in
            /// decideNextAction, and TouchMax is compared with the finger ID in the Ended case of
            /// Update.
            /// </summary>
            private class Config
            {
                public readonly bool WriteLog;
                public readonly int TouchMax;
                private Config(bool writeLog, int touchMax)
                {
                    this.WriteLog = writeLog;
                    this.TouchMax = touchMax;
                }
                /// <summary>
                /// A new object is built on each access, with logging off and TouchMax 1. It is
                /// used until Load runs, and it is written out when settings.json does not exist.
                /// </summary>
                public static Config Default { get { return new Config(false, 1); } }
                /// <summary>
                /// A missing write_log becomes false and a missing touch_max becomes
                /// TouchManager.FingerMax. Any value is clamped into 0..FingerMax, so -3 becomes 0
                /// and a value above FingerMax becomes FingerMax.
                /// </summary>
                public static Config ReadFromFile(string filename)
                {
                    string text = File.ReadAllText(filename);
                    // The as cast leaves hash null when the JSON root is not an object.
                    var hash = NewJSON.JsonDecode(text) as System.Collections.Hashtable;

                    bool writeLog = MJM.JSONUtil.NoExeption.GetBooleanFromJSON(hash, "write_log") ?? false;
                    int? touchMax = (int?)MJM.JSONUtil.NoExeption.GetNumberFromJSON(hash, "touch_max");

                    return new Config(writeLog, Mathf.Clamp(touchMax ?? TouchManager.FingerMax, 0, TouchManager.FingerMax));
                }

                /// <summary>
                /// Overwrites filename with both settings as indented JSON, under the same keys
                /// ReadFromFile reads.
                /// </summary>
                public void Write(string filename)
                {
                    System.Collections.Hashtable hash = new System.Collections.Hashtable
                    {
                        { "write_log", WriteLog },
                        { "touch_max", TouchMax },
                    };

                    using (var writer = File.CreateText(filename))
                    {
                        writer.Write(MJM.JSONUtil.MakeIndentFormattedJSONString(NewJSON.JsonEncode(hash)));
                    }
                }
            }
            /// <summary>
            /// Starts as the defaults so that Update works before Load; Load replaces it.
            /// </summary>
            static Config config = Config.Default;

            /// <summary>
            /// Any entry with the same finger ID is removed first, which keeps one entry per
            /// finger, so a new instance (including a clone) takes over that finger's slot.
            /// </summary>
            public static void Add(RandomButtonTouch touch)
            {
                touches.RemoveAll(t => t.FingerID == touch.FingerID);
                touches.Add(touch);
            }

            /// <summary>
            /// Returns the next state for fingerID, or null when no touch with that ID is
            /// registered. Because clone goes through the constructor, the returned copy also
            /// becomes the registered entry, and the next call starts from it rather than from
            /// target.
            /// </summary>
            public static RandomButtonTouch Update(int fingerID)
            {
                RandomButtonTouch target = touches.Find(t => t.FingerID == fingerID);
                if (target != null)
                {
                    RandomButtonTouch n = target.clone();
                    // The next phase is chosen from target's phase and only n is changed. Began,
                    // Moved and Stationary go to decideNextAction, and Canceled becomes Ended.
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
                            if (config.TouchMax > fingerID && UnityEngine.Random.Range(0, 10) == 0)
                            {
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
            /// Range(0, 10) returns 0..9, so 0..7 (8 of 10) keep the press Stationary and 8 or 9
            /// end it. The position is never changed here.
            /// </summary>
            private static void decideNextAction(RandomButtonTouch current, RandomButtonTouch next)
            {
                // ボタンを押す

                next.Phase = TouchPhase.Ended;
                if (UnityEngine.Random.Range(0, 10) < 8)
                {
                    next.Phase = TouchPhase.Stationary;
                }

                if (next.Phase == TouchPhase.Stationary)
                {
                    next.DeltaPosition = Vector2.zero;
                }
                else
                {
                    // Both outcomes zero the movement. Ending also resets TapCount to 0 and, when
                    // logging is on, builds a line from the finger ID, area name and position,
                    // such as "2 OkButton Ended (120,40)".
                    next.DeltaPosition = Vector2.zero;
                    next.TapCount = 0;

                    // ログ
                    if (config.WriteLog) WriteLog(string.Format("{0} {1} Ended ({2},{3})", next.FingerID, next.touchAreaName, next.Position.x, next.Position.y));
                }
            }

            /// <summary>
            /// Flattens a touch-area tree into its TouchArea leaves, depth-first in child order. A
            /// TouchArea node gives a one-element list and a composite with null Children gives an
            /// empty list. Composite nodes themselves never appear in the result.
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
            /// Creates the folder and any missing file, then loads. A missing name file is created
            /// empty and its list is cleared, a missing settings.json is written from the defaults,
            /// and existing files are read. Exceptions from the file system or from ReadFromFile
            /// are not caught here.
            /// </summary>
            public static void Load()
            {
                // ディレクトリがなければ作成する
                if (!Directory.Exists(SettingPath))
                {
                    Directory.CreateDirectory(SettingPath);
                }

                string includePath = SettingPath + Path.DirectorySeparatorChar + includeFileName;
                string excludePath = SettingPath + Path.DirectorySeparatorChar + excludeFileName;
                string settingPath = SettingPath + Path.DirectorySeparatorChar + settingFileName;

                // ファイルがなければ作成する
                if (!File.Exists(includePath))
                {
                    includeNames.Clear();
                    // The using statement with an empty body creates a zero-length file and
                    // disposes the writer at once, so the file is not left open.
                    using (var writer = File.CreateText(includePath));
                }
                else
                {
                    includeNames = loadNamesFromFile(includePath);
                }

                if (!File.Exists(excludePath))
                {
                    excludeNames.Clear();
                    using (var writer = File.CreateText(excludePath));
                }
                else
                {
                    excludeNames = loadNamesFromFile(excludePath);
                }

                if (!File.Exists(settingPath))
                {
                    config = Config.Default;
                    config.Write(settingPath);
                }
                else
                {
                    config = Config.ReadFromFile(settingPath);
                }
            }

            /// <summary>
            /// Returns one entry per useful line: each line is trimmed, everything from the first
            /// "//" on is dropped, and lines left empty are skipped. The cut comes after the trim,
            /// so "  Btn // main" yields "Btn " with its trailing space.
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

            static void WriteLog(string message)
            {
            }
        }

        /// <summary>
        /// Area name carried through clone and Update and printed in the Ended log line; it is null
        /// when the short constructor is used.
        /// </summary>
        private string touchAreaName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fingerID"></param>
        public RandomButtonTouch(int fingerID)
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
        public RandomButtonTouch(int fingerID, Vector2 pos, Vector2 deltaPos, float deltaTime, int tapCount, TouchPhase phase, string name)
        {
            this.FingerID = fingerID;
            this.Position = pos;
            this.DeltaPosition = deltaPos;
            this.DeltaTime = deltaTime;
            this.TapCount = tapCount;
            this.Phase = phase;
            this.touchAreaName = name;

            // Because it registers here, every new instance, clones included, replaces the earlier
            // registry entry for this finger ID.
            Generator.Add(this);
        }

        /// <summary>
        /// Generator matches entries on this value, so changing it changes which entry Update
        /// finds.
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
            // Null means no touch with this ID is registered, and the current state is kept.
            // Otherwise every field, the area name included, is copied from the new state, while
            // the registry now holds that new object and not this one.
            RandomButtonTouch newTouch = Generator.Update(this.FingerID);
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
        /// Uses the full constructor, so the copy registers itself and replaces the current entry
        /// for its finger ID.
        /// </summary>
        private RandomButtonTouch clone()
        {
            return new RandomButtonTouch(this.FingerID, this.Position, this.DeltaPosition, this.DeltaTime, this.TapCount, this.Phase, touchAreaName);
        }

        /// <summary>
        /// Reads or creates the files in the settings folder; until this is called, the Generator
        /// uses the built-in defaults and empty name lists.
        /// </summary>
        public static void LoadSettings()
        {
            Generator.Load();
        }
    }
}
