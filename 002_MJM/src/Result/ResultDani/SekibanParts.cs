/*
 * Builds and keeps track of the animated parts that make up one sekiban display: an inner frame,
 * an outer frame, a class label, and a ball part and a hole part for each slot arranged on two
 * circles. Every part is requested from an AuthController by a composition name and a tag. The
 * Param holding that pair is stored, so later calls can fetch the same part again, re-snap it or
 * destroy it. The Set methods create the frames and class, SetBallInner and SetBallOuter lay out
 * the balls, ReSnap re-attaches everything using the stored params and offsets, and Reset destroys
 * all of it. The After flag adds a suffix to every tag, so an instance with it set does not share
 * tags with one without.
 */
using UnityEngine;
using System.Collections.Generic;
using MJM;
using MJM.SequenceAuthController;
using DraveBex;
using FileSets = DraveBex.FileSets;
using System.Linq;

namespace Result.ResultDani
{
    /// <summary>
    /// Part names come from lookup tables keyed by DaniClassColor, which is derived from a
    /// DaniData's daniLevel.
    /// </summary>
    public class SekibanParts
    {
        //----------------------------------------------------------------------
        #region  定数
        
        /// <summary>
        /// 内周サイズ
        /// </summary>
        private const float
            innerR = 125f;

        /// <summary>
        /// 外周サイズ
        /// </summary>
        private const float
            outerR = 205f;

        /// <summary>
        /// 内周開始位置
        /// </summary>
        private const float
            innerStartAngle = 60f;
        /// <summary>
        /// Each start angle is subtracted from a ball's share of 360 degrees, so the first outer
        /// ball sits at -90 degrees and the first inner ball at -60 degrees.
        /// </summary>
        private const float
            outerStartAngle = 90f;

        /// <summary>
        /// 最強位の開始段位
        /// </summary>
        private const int
            saikyouiStartLevel = 40;

        #endregion
        
        //----------------------------------------------------------------------
        #region  内部クラス
        
        /// <summary>
        /// パーツ生成情報クラス
        /// </summary>
        public class Param
        {
            /// <summary>
            /// Composition name passed to the AuthController; together with tag it identifies one
            /// part.
            /// </summary>
            public string compName;

            /// <summary>
            /// Distinguishes several parts built from the same composition, such as the balls of
            /// one ring, which all share one compName.
            /// </summary>
            public string tag;
            
            public Param(string compName, string tag)
            {
                this.compName = compName;
                this.tag = tag;
            }
        }
        
        public class SnapInfo
        {
            /// <summary>
            /// Path of the layer the part is snapped to.
            /// </summary>
            public string SnapLayerName;
            /// <summary>
            /// Player that owns the snap layer. It may be null; snapAuthOffset then falls back to
            /// the controller's authPlayer.
            /// </summary>
            public AEPlayer SnapPlayer;
            
            public SnapInfo(string layerName, AEPlayer player = null)
            {
                SnapLayerName = layerName;
                SnapPlayer = player;
            }
        }

        /// <summary>
        /// ボールパラメータクラス
        /// </summary>
        public class BallParam
        {
            public Param Ball;

            /// <summary>
            /// Param of the hole part for the same slot; it uses the same tag as the ball but with
            /// HoleCompName.
            /// </summary>
            public Param Hall;
            
            /// <summary>
            /// Ring position from calcBallPosition, reused by ReSnap as the snap offset of both the
            /// ball and the hole.
            /// </summary>
            public Vector3 Offset;

            public BallParam(Param ball, Param hall, Vector3 offset)
            {
                Ball = ball;  Hall = hall; Offset = offset;
            }
        }
        
        #endregion
        
        //----------------------------------------------------------------------
        #region  変数
        
        public bool After;
        
        // 内枠関連
        public Param Inner;
        
        // 外枠
        public Param Outer;
        
        // クラス表示
        public Param Class;

        // 内枠ボール配置(座標、角度)
        public List<BallParam> InnerBall = new List<BallParam>();

        // 外枠ボール配置
        public List<BallParam> OuterBall = new List<BallParam>();

        // AuthController
        private AuthController authController;
        
        // ボールのコンポット名
        private Dictionary<DaniClassColor, string> ballCompNames = new Dictionary<DaniClassColor, string>()
        {
            { DaniClassColor.NON, string.Empty },
            { DaniClassColor.BLUE, (string)FileSets.RESULT.SEKIBAN.CompList.BALL_BLUE },
            { DaniClassColor.RED, (string)FileSets.RESULT.SEKIBAN.CompList.BALL_RED },
            { DaniClassColor.PURPLE, (string)FileSets.RESULT.SEKIBAN.CompList.BALL_PURPLE },
            { DaniClassColor.GOLD, (string)FileSets.RESULT.SEKIBAN.CompList.BALL_GOLD },
        };
        
        // 外枠のコンポジット名
        private Dictionary<DaniClassColor, string> outerCompNames = new Dictionary<DaniClassColor, string>()
        {
            { DaniClassColor.NON, string.Empty },
            { DaniClassColor.BLUE, (string)FileSets.RESULT.SEKIBAN.CompList.LV1_LARGE },
            { DaniClassColor.RED, (string)FileSets.RESULT.SEKIBAN.CompList.LV1_LARGE },
            { DaniClassColor.PURPLE, (string)FileSets.RESULT.SEKIBAN.CompList.LV1_LARGE },
            { DaniClassColor.GOLD, (string)FileSets.RESULT.SEKIBAN.CompList.LV1_LARGE },
        };
        
        // 内枠のコンポジット名
        private Dictionary<DaniClassColor, string> innerCompNames = new Dictionary<DaniClassColor, string>()
        {
            { DaniClassColor.NON, string.Empty },
            { DaniClassColor.BLUE, (string)FileSets.RESULT.SEKIBAN.CompList.LV1_SMALL },
            { DaniClassColor.RED, (string)FileSets.RESULT.SEKIBAN.CompList.LV1_SMALL },
            { DaniClassColor.PURPLE, (string)FileSets.RESULT.SEKIBAN.CompList.LV1_SMALL },
            { DaniClassColor.GOLD, (string)FileSets.RESULT.SEKIBAN.CompList.LV1_SMALL },
        };

        // 穴のコンポジット
        public readonly string HoleCompName = (string)FileSets.RESULT.SEKIBAN.CompList.LV1_ANA;
        
        #endregion
        
        //----------------------------------------------------------------------
        #region  初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="authController">認証コントローラー</param>
        /// <param name="after">演出後フラグ</param>
        public SekibanParts(AuthController authController, bool after)
        {
            // The controller may be null, in which case GetAuthPlayer and DestoroyAuthPlayer do
            // nothing.
            this.authController = authController;
            After = after;
        }
        
        /// <summary>
        /// 関石情報のリセット
        /// </summary>
        public void Reset()
        {
            // Each part is destroyed through its stored Param before the reference is dropped,
            // since afterwards these methods can no longer name that part.
            DestoroyAuthPlayer(Inner);  Inner = null;
            DestoroyAuthPlayer(Outer);  Outer = null;
            DestoroyAuthPlayer(Class);  Class = null;

            foreach (var b in InnerBall)
            {
                DestoroyAuthPlayer(b.Ball);  DestoroyAuthPlayer(b.Hall);
            }
            // Clearing after destruction keeps later SetBall calls from appending behind old
            // entries, which GetBallPlayer would otherwise count in its numbering.
            InnerBall.Clear();

            foreach (var b in OuterBall)
            {
                DestoroyAuthPlayer(b.Ball);  DestoroyAuthPlayer(b.Hall);
            }
            OuterBall.Clear();
        }
        
        #endregion
        
        //----------------------------------------------------------------------
        #region  認証パーツ取得
        
        /// <summary>
        /// 認証パーツ取得をする
        /// </summary>
        public AEPlayer GetAuthPlayer(Param param)
        {
            // Returns null when no controller or param is set, for example for Inner before
            // SetInner has run.
            if (authController == null || param == null)
            {
                return null;
            }

            // The stored compName and tag pair is passed on each call; this is how ReSnap and
            // GetBallPlayer look up the part created earlier.
            return authController.requestOrGetAuthParts(param.compName, param.tag);
        }

        /// <summary>
        /// 認証パーツを破棄をする
        /// </summary>
        /// <param name="param"></param>
        public void DestoroyAuthPlayer(Param param)
        {
            if (authController == null || param == null)
            {
                return;
            }

            authController.destroyAuthParts(param.compName, param.tag);
        }

        #endregion
        
        //----------------------------------------------------------------------
        #region  状態設定

        /// <summary>
        /// ボールの状態設定
        /// </summary>
        public void SetBallStatus(int genNum, BallStatus status)
        {
            // genNum is one-based across both rings, as resolved by GetBallPlayer.
            var player = GetBallPlayer(genNum);
            SekibanUtility.SetBallStatus(status, player);
        }
        
        /// <summary>
        /// ボールプレイヤー取得
        /// </summary>
        public AEPlayer GetBallPlayer(int genNum)
        {
            BallParam param = null;

            // genNum is one-based, counting all inner balls first and then the outer ones.
            if (genNum <= 0)
            {
                return null;
            }
            else if (genNum <= InnerBall.Count)
            {
                param = InnerBall[genNum - 1];
            }
            else if (genNum <= InnerBall.Count + OuterBall.Count)
            {
                // Example: with 4 inner and 6 outer balls, genNum 3 is InnerBall[2], 5 is
                // OuterBall[0] and 10 is OuterBall[5], while 0 or 11 gives null.
                param = OuterBall[genNum - InnerBall.Count - 1];
            }
            else
            {
                return null;
            }
            
            // Only the ball part is returned; holes are never reached through this path.
            return GetAuthPlayer(param.Ball);
        }
        
        #endregion
        
        //----------------------------------------------------------------------
        #region  セット
        
        public AEPlayer SetInner(DaniData dani, string snapLayerName)
        {
            return SetInner(dani, new SnapInfo(snapLayerName));
        }

        public AEPlayer SetInner(DaniData dani, SnapInfo snapInfo)
        {
            var compName = GetInnerCompName(dani);
            // The tag is Inner, or InnerAfter when After is set.
            var tag = "Inner" + (After ? "After" : string.Empty);
            Inner = new Param(compName, tag);
            // Inner is stored before the part is requested, so Reset and ReSnap can reach it
            // later.
            var player = GetAuthPlayer(Inner);
            // A SnapInfo built from a layer name alone has a null SnapPlayer, which snapAuth
            // passes on unchanged.
            snapAuth(player, snapInfo.SnapPlayer, snapInfo.SnapLayerName);

            return player;
        }

        public AEPlayer SetOuter(DaniData dani, string snapLayerName)
        {
            return SetOuter(dani, new SnapInfo(snapLayerName));
        }

        public AEPlayer SetOuter(DaniData dani, SnapInfo snapInfo)
        {
            var compName = GetOuterCompName(dani);
            var tag = "Outer" + (After ? "After" : string.Empty);
            Outer = new Param(compName, tag);
            var player = GetAuthPlayer(Outer);
            snapAuth(player, snapInfo.SnapPlayer, snapInfo.SnapLayerName);
            
            return player;
        }

        public AEPlayer SetClass(DaniData dani, string snapLayerName)
        {
            return SetClass(dani, new SnapInfo(snapLayerName));
        }

        public AEPlayer SetClass(DaniData dani, SnapInfo snapInfo)
        {
            // compName is empty for levels that are not UPPER; the part is still requested with
            // that name.
            var compName = GetClassCompName(dani);
            var tag = "Class" + (After ? "After" : string.Empty);
            Class = new Param(compName, tag);
            var player = GetAuthPlayer(Class);
            
            // 最強位の場合は表示するレベルを設定する
            if ((int)dani.daniLevel >= saikyouiStartLevel)
            {
                // From saikyouiStartLevel (40) upward, the class part also shows a number taken
                // from GetSaikyouiLevel.
                var saikyouiLevel = DaniData.GetSaikyouiLevel(dani.daniLevel);
                
                // 最強位10以上の場合は2桁表示
                if (saikyouiLevel >= 10)
                {
                    // The 10-and-up case matches GetClassCompName, which picks CLASS_SAIKYOUI_W
                    // there, so NUM0 and NUM00 are both filled only on that composition.
                    var numSekiban0 = (player.composition.FindLayerByName("NUM0").sourceItem as AE.IComposition);
                    var numSekiban00 = (player.composition.FindLayerByName("NUM00").sourceItem as AE.IComposition);
                    AEFunctions.SetNumberLayer(saikyouiLevel, false, numSekiban0, numSekiban00);
                }
                // それ以外は1桁表示
                else
                {
                    // Levels below 10 fill only the NUM0 layer, on the CLASS_SAIKYOUI composition.
                    var numSekiban0 = (player.composition.FindLayerByName("NUM0").sourceItem as AE.IComposition);
                    AEFunctions.SetNumberLayer(saikyouiLevel, false, numSekiban0);
                }
            }
            // Snapping happens after the number has been set.
            snapAuth(player, snapInfo.SnapPlayer, snapInfo.SnapLayerName);
            
            return player;
        }
        
        #endregion
        
        //----------------------------------------------------------------------
        #region ボール生成

        /// <summary>
        /// ボール生成
        /// </summary>
        public void SetBallInner(SekibanStatus status, string snapLayerBall, string snapLayerHole)
        {
            SetBallInner(status, new SnapInfo(snapLayerBall), new SnapInfo(snapLayerHole));
        }

        public void SetBallOuter(SekibanStatus status, string snapLayerBall, string snapLayerHole)
        {
            SetBallOuter(status, new SnapInfo(snapLayerBall), new SnapInfo(snapLayerHole));
        }
        
        public void SetBallInner(SekibanStatus status, SnapInfo snapInfoBall, SnapInfo snapInfoHole)
        {
            // Every inner ball uses the same composition, picked by the dani's class color; the
            // tags keep them apart.
            var compName = GetBallCompName(status.Dani);
            
            // Creates InnerGen slots, each with a ball and a hole, even when fewer balls have been
            // earned; unearned slots get status Non.
            for (int idx = 0; idx < status.InnerGen; ++idx)
            {
                // タグ
                var tag = string.Format("InnerBall{0}{1}", idx, (After ? "After" : string.Empty));
                
                // 位置
                var angle = 360f * idx / status.InnerGen - innerStartAngle;
                // Example with InnerGen 4: idx 0 gives -60 degrees and position (62.5, -108.25),
                // and idx 1 gives 30 degrees and (108.25, 62.5).
                var pos = calcBallPosition(innerR, angle);
                
                // ボールパラメータ
                var pballParam = new Param(compName, tag);
                var holeParam = new Param(HoleCompName, tag);
                // 生成
                var pballAuth = GetAuthPlayer(pballParam);
                var holdAuth = GetAuthPlayer(holeParam);
                // BallParams are added in idx order, which is the order GetBallPlayer relies on
                // for its one-based numbering.
                InnerBall.Add(new BallParam(pballParam, holeParam, pos));

                // スナップ
                snapAuthOffset(pballAuth, snapInfoBall.SnapPlayer, snapInfoBall.SnapLayerName, pos);
                // The ball and the hole are snapped with the same offset, each to its own layer.
                snapAuthOffset(holdAuth, snapInfoHole.SnapPlayer, snapInfoHole.SnapLayerName, pos);
                
                //　状態設定
                if (idx < status.GenNum)
                {
                    // An idx below GenNum marks an earned slot: with GenNum 2, slots 0 and 1 are
                    // Stop and the rest are Non.
                    SekibanUtility.SetBallStatus(BallStatus.Stop, pballAuth);
                }
                else
                {
                    SekibanUtility.SetBallStatus(BallStatus.Non, pballAuth);
                }
            }
        }
        
        /// <summary>
        /// ボール生成
        /// </summary>
        /// <param name="status">関石の状態</param>
        public void SetBallOuter(SekibanStatus status, SnapInfo snapInfoBall, SnapInfo snapInfoHole)
        {
            var compName = GetBallCompName(status.Dani);
            
            // idx runs over global positions from InnerGen to TotalGen - 1, so the outer balls
            // continue the numbering of the inner ones.
            for (int idx = status.InnerGen; idx < status.TotalGen; ++idx)
            {
                // タグ
                var tag = string.Format("OuterBall{0}{1}", (idx - status.InnerGen), (After ? "After" : string.Empty));
                
                // 位置
                var angle = 360f * (idx - status.InnerGen) / status.OuterGen - outerStartAngle;
                // Example with InnerGen 4 and OuterGen 6: idx 4 is the first outer slot at -90
                // degrees, about (0, -205), and each further slot adds 60 degrees.
                var pos = calcBallPosition(outerR, angle);
                
                // ボールパラメータ
                var pballParam = new Param(compName, tag);
                var holeParam = new Param(HoleCompName, tag);
                // 生成
                var pballAuth = GetAuthPlayer(pballParam);
                var holdAuth = GetAuthPlayer(holeParam);
                OuterBall.Add(new BallParam(pballParam, holeParam, pos));

                // スナップ
                snapAuthOffset(pballAuth, snapInfoBall.SnapPlayer, snapInfoBall.SnapLayerName, pos);
                snapAuthOffset(holdAuth, snapInfoHole.SnapPlayer, snapInfoHole.SnapLayerName, pos);

                //　状態設定
                if (idx < status.GenNum)
                {
                    // GenNum is compared with the global idx, so with InnerGen 4 and GenNum 6 the
                    // first two outer balls are Stop and the other four are Non.
                    SekibanUtility.SetBallStatus(BallStatus.Stop, pballAuth);
                }
                else
                {
                    SekibanUtility.SetBallStatus(BallStatus.Non, pballAuth);
                }
            }
        }
        
        #endregion
        
        //----------------------------------------------------------------------
        #region スナップ
        
        /// <summary>
        /// 再スナップ
        /// </summary>
        public void ReSnap(SnapInfo snapInfo)
        {
            // Sends every part to the same snap target.
            ReSnap(
                snapInfo, snapInfo, snapInfo, 
                snapInfo, snapInfo, snapInfo, snapInfo);
        }

        public void ReSnap(
            SnapInfo innerSnap, SnapInfo outerSnap, SnapInfo classSnap, 
            SnapInfo innerBallSnap, SnapInfo innerHoleSnap, SnapInfo outerBallSnap, SnapInfo outerHoleSnap)
        {
            // 再スナップ
            var player = GetAuthPlayer(Inner);
            // Each part is looked up again through its stored Param and snapped to the new target;
            // a null Param yields a null player here.
            snapAuth(player, innerSnap.SnapPlayer, innerSnap.SnapLayerName);
            
            player = GetAuthPlayer(Outer);
            snapAuth(player, outerSnap.SnapPlayer, outerSnap.SnapLayerName);
            
            player = GetAuthPlayer(Class);
            snapAuth(player, classSnap.SnapPlayer, classSnap.SnapLayerName);

            foreach (var b in InnerBall)
            {
                var pballPlayer = GetAuthPlayer(b.Ball);
                var holeplayer = GetAuthPlayer(b.Hall);
                
                // Balls and holes reuse the Offset saved at creation, so the ring layout carries
                // over to the new layer.
                snapAuthOffset(pballPlayer, innerBallSnap.SnapPlayer, innerBallSnap.SnapLayerName, b.Offset);
                snapAuthOffset(holeplayer, innerHoleSnap.SnapPlayer, innerHoleSnap.SnapLayerName, b.Offset);
            }

            foreach (var b in OuterBall)
            {
                var pballPlayer = GetAuthPlayer(b.Ball);
                var holeplayer = GetAuthPlayer(b.Hall);
                
                snapAuthOffset(pballPlayer, outerBallSnap.SnapPlayer, outerBallSnap.SnapLayerName, b.Offset);
                snapAuthOffset(holeplayer, outerHoleSnap.SnapPlayer, outerHoleSnap.SnapLayerName, b.Offset);
            }
        }

        #endregion
        
        //----------------------------------------------------------------------
        #region  ボール位置計算
        
        /// <summary>
        /// ボール位置計算
        /// </summary>
        private Vector3 calcBallPosition(float r, float angle)
        {
            // Converts degrees to radians and the polar position to x and y; z is always 0.
            float x = r * Mathf.Cos(angle * Mathf.Deg2Rad);
            float y = r * Mathf.Sin(angle * Mathf.Deg2Rad);
            return new Vector3(x, y, 0);
        }
        
        #endregion
        
        //----------------------------------------------------------------------
        #region  汎用処理
        
        // パーツをスナップさせる
        private void snapAuth(AEPlayer player, AEPlayer snapPlayer, string snapLayerName)
        {
            // Unlike snapAuthOffset, this passes a null snapPlayer on rather than replacing it.
            authController.snapToAELayer2(player, snapLayerName, true, snapPlayer);
        }

        // スナップにオフセットを指定する
        private void snapAuthOffset(AEPlayer player, AEPlayer snapPlayer, string snapLayerName, Vector3 offsetPos)
        {
            if (snapPlayer == null)
            {
                // With no snap player given, the layer is searched in the controller's own
                // authPlayer.
                snapPlayer = authController.authPlayer;
            }
            // snapLayerName is treated as a layer path within that player's composition.
            var snapLayer = AEFunctions.FindLayerByPath(snapPlayer.composition, snapLayerName);
            AEFunctions.SnapToAELayerPermanent(snapPlayer, snapLayer, player, true, true, offsetPos);
        }

        /// <summary>
        /// 外枠のコンポジット名取得
        /// </summary>
        /// <param name="dani">段位</param>
        public string GetOuterCompName(DaniData dani)
        {
            if (dani == null)
            {
                return string.Empty;
            }
            var daniColor = DaniData.GetDaniClassColor(dani.daniLevel);
            // Every color except NON maps to the same LV1_LARGE composition; NON gives an empty
            // name.
            return outerCompNames[daniColor];
        }

        /// <summary>
        /// 内枠のコンポジット名取得
        /// </summary>
        /// <param name="dani">段位</param>
        public string GetInnerCompName(DaniData dani)
        {
            if (dani == null)
            {
                return string.Empty;
            }
            var daniColor = DaniData.GetDaniClassColor(dani.daniLevel);
            // Every color except NON shares LV1_SMALL; NON gives an empty name.
            return innerCompNames[daniColor];
        }

        /// <summary>
        /// クラスのコンポジット名取得
        /// </summary>
        /// <param name="dani">段位</param>
        /// <returns>コンポジット名</returns>
        public string GetClassCompName(DaniData dani)
        {
            if (dani == null)
            {
                return string.Empty;
            }
            // 上級者以外の場合は空文字
            if (DaniData.GetDaniType(dani.daniLevel) != DaniType.UPPER)
            {
                return string.Empty;
            }

            // 最強位の場合は共通
            if ((int)dani.daniLevel >= saikyouiStartLevel)
            {
                // Example: a saikyoui level of 12 gives CLASS_SAIKYOUI_W, and a level of 3 gives
                // CLASS_SAIKYOUI.
                var saikyouiLevel = DaniData.GetSaikyouiLevel(dani.daniLevel);
                
                // 10以上は共通
                if (saikyouiLevel >= 10)
                {
                    return "CLASS_SAIKYOUI_W";
                }

                return "CLASS_SAIKYOUI";
            }

            // Other upper levels append the daniLevel enum's ToString text, giving one composition
            // name per level.
            return "CLASS_" + dani.daniLevel;
        }
        
        /// <summary>
        /// ボールのコンポジット名取得
        /// </summary>
        /// <param name="dani">段位</param>
        public string GetBallCompName(DaniData dani)
        {
            if (dani == null)
            {
                return string.Empty;
            }
            var daniColor = DaniData.GetDaniClassColor(dani.daniLevel);
            // NON maps to an empty name; every other color picks its own ball composition.
            return ballCompNames[daniColor];
        }
        
        #endregion
    }
}
