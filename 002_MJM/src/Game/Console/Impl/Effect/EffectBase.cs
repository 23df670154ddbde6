/*
 * Wraps the AE players for the pieces of the KouHaipai presentation. EffectBase holds one player:
 * Play shows it and sets it to Playing, and Stop hides it, pauses it and rewinds it to frame 0.
 * Spack is one spark animation anchored bottom-center at the tehai window's height that also plays
 * a sound. GoodPaiSet lays out TehaiMax - 1 GoodPaiPart animations side by side and plays, stops
 * and reports them as a group. Each subclass calls Stop in its constructor, so nothing shows until
 * Play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AEU = DraveBex;
using DraveBex;
using MJM;
using FileSets = DraveBex.FileSets;

namespace Game.Console.Impl.Effect
{
    abstract class EffectBase
    {
        private string _name = null;

        protected AEPlayer _player = null;

        public EffectBase(string name)
        {
            // The name only labels error logs; a null or empty name falls back to a generic label.
            this._name = (string.IsNullOrEmpty(name)) ? "AEPlayer" : name;
        }

        /// <summary>
        /// A missing player counts as not playing, so a caller polling this is not kept waiting.
        /// </summary>
        public bool isPlaying { get { return (this._player != null) ? (this._player.playState == PlayState.Playing) : false; } }

        public virtual void Dispose()
        {
            if(this._player != null){
                this._player.Dispose();
                this._player = null;
            }
        }

        public virtual void Play()
        {
            if(this._player == null){
                LogWriter.WriteLogError(this._name + " is null");
                return;
            }

            this._player.videoActive = true;
            this._player.playState = PlayState.Playing;
        }

        public virtual void Stop()
        {
            if (this._player == null)
            {
                LogWriter.WriteLogError(this._name + " is null");
                return;
            }

            this._player.videoActive = false;
            this._player.playState = PlayState.Paused;
            // Rewinding on stop makes the next Play start from the first frame.
            this._player.Seek(0);
        }
    }

    class Spack : EffectBase
    {
        public Spack() : base("spack")
        {
            this._player = AEItemCreator.CreateAEPlayar(FileSets.GAME.CONSOLE.CompList.GOOD_SHANTEN, AEScreens.GameConsole);
            this._player.priority = 16;
            AEFunctions.ConnectToLayoutPivot(this._player.gameObject, AEScreens.GameConsole, LayoutBase.BOTTOM_CENTER, LayoutMode.SAFE_AREA);

            //  表示位置を設定
            float y = 194;
            // Sets the anchor point's y to 194, keeping its x.
            var pos = this._player.anchorPoint;
            pos.y = y;
            this._player.anchorPoint = pos;
            //  Sparkの表示座標を補正
            pos = this._player.transform.localPosition;
            // Assigning the negated height and then negating it again leaves pos.y equal to the
            // tehai window height; for example, a 200-unit window gives y 200 from the
            // bottom-center pivot.
            pos.y = -GameConsole.GetTehaiWindowHeight();
            pos.y *= -1;
            this._player.transform.localPosition = pos;

            // Starts hidden and paused at frame 0.
            this.Stop();
        }

        public override void Play()
        {
            // The check is repeated here so that no sound is requested when there is no player to
            // show.
            if (this._player == null)
            {
                LogWriter.WriteLogError("spack is null");
                return;
            }

            base.Play();

            SoundManager.requestSceneSE(global::Sound.SoundDefines.GAME_SE_HAIPAI_SPARK, SoundManager.SourceCategory.SE_2D);
        }
    }

    class GoodPaiPart : EffectBase
    {
        public GoodPaiPart() : base("goodpai part")
        {
            this._player = AEItemCreator.CreateAEPlayar(FileSets.GAME.CONSOLE.CompList.GOOD_PAI, AEScreens.GameConsole);
            this._player.priority = 15;

            this.Stop();
        }

        /// <summary>
        /// Anchors the part top-left under the bottom-left pivot, so pos places its top-left corner
        /// in pivot space and scale applies to both axes.
        /// </summary>
        public void Setup(Vector3 pos, float scale)
        {
            if(this._player == null){
                LogWriter.WriteLogError("goodpai part is null");
                return;
            }

            AEFunctions.SetAnchorPoint(this._player.gameObject, AEU.LayoutPivot.TopLeft);
            AEFunctions.ConnectToLayoutPivot(this._player.gameObject, AEScreens.GameConsole, LayoutBase.BOTTOM_LEFT, LayoutMode.SAFE_AREA);
            this._player.transform.localScale = new Vector3(scale, scale, 1);
            this._player.transform.localPosition = pos;
        }

        public Vector2 GetSize()
        {
            if(this._player == null){
                LogWriter.WriteLogError("goodpai part is null");
                return Vector2.zero;
            }

            return this._player.contentSize;
        }
    }

    class GoodPaiSet
    {
        /// <summary>
        /// One part per slot, one fewer than the tehai maximum.
        /// </summary>
        private static readonly int GOOD_PAI_MAX = Tehai.TehaiMax - 1;

        List<GoodPaiPart> _parts = null;

        public GoodPaiSet()
        {
            this._parts = new List<GoodPaiPart>(GOOD_PAI_MAX);
            for (int i = 0; i < GOOD_PAI_MAX; i++)
            {
                this._parts.Add(new GoodPaiPart());
            }

            //  位置と大きさを計算
            float scale = ScreenUtil.getTehaiBaseScale();
            float nomalizedY = 16;
            // The row starts at the tehai centering offset divided by the resolution scale. Each
            // part is placed at the current x, then x advances by that part's width.
            float nomalizedX = (ScreenUtil.getTehaiCenteringOffset() / ScreenUtil.getResolutionScale());

            foreach (var pai in this._parts)
            {
                pai.Setup(new Vector3(nomalizedX, nomalizedY, 0), scale);

                var x = pai.GetSize().x;
                x *= scale;
                // Widths are rounded up after scaling: a content width of 40.3 at scale 1.5 gives
                // 60.45 and advances x by 61, so fractional widths never make neighbours overlap.
                x = Mathf.Ceil(x);    // 小数点以下切り上げ

                nomalizedX += x;
            }
        }

        /// <summary>
        /// True while any part is still playing; false after Dispose.
        /// </summary>
        public bool isPlaying{ get { return (this._parts != null) ? this._parts.Any(pai => pai.isPlaying) : false; } }

        public void Dispose()
        {
            if(this._parts != null)
            {
                this._parts.ForEach(pai => pai.Dispose());
                this._parts.Clear();
                // Nulling the list makes any later Play or Stop log an error instead of acting.
                this._parts = null;
            }
        }

        public void Play()
        {
            if (this._parts == null)
            {
                LogWriter.WriteLogError("goodpai set is null");
                return;
            }

            this._parts.ForEach(pai => pai.Play());
        }

        public void Stop()
        {
            if (this._parts == null)
            {
                LogWriter.WriteLogError("goodpai set is null");
                return;
            }

            this._parts.ForEach(pai => pai.Stop());
        }
    }
}
