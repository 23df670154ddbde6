using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    public class AETests : EngineTest
    {
        [Fact]
        public void CompositionKeyFramesPlayOverTimeOnTheScreenManager()
        {
            var screen = new GameObject("screen").AddComponent<AEAuthScreenManager>();
            var player = new GameObject("player").AddComponent<AEAuthPlayer>();
            player.manager = screen;

            var comp = new AE.Impl.Composition();
            comp.duration = 1.0f; comp.frameRate = 60; comp.width = 200; comp.height = 100;
            var layer = new AE.Impl.Layer();
            layer.name = "MOVE";
            layer.inPoint = 0; layer.duration = 1.0f; layer.stretchTime = 1.0f;
            layer.layerFlags = AE.LayerFlags.VideoActive;
            comp.AddLayer(layer);
            layer.anchorPoint = Vector3.zero; layer.position = Vector3.zero; layer.orientation = Vector3.zero;
            layer.rotate = Vector3.zero; layer.scale = new Vector3(100, 100, 100); layer.opacity = 100;
            // X is 0 at 0 s, rises to 300 at 0.5 s and falls back to 100 at 1.0 s, so the two
            // checks below fall at the peak and at the end.
            layer.SetAnimation(AE.CID.ADBE_PositionX, new[] { new AE.AnimKey(0, 0, 0, 0), new AE.AnimKey(0.5f, 300, 0, 0), new AE.AnimKey(1.0f, 100, 0, 0) });
            comp.markers = new System.Collections.Generic.List<AE.Marker>();
            player.composition = comp;
            player.wrapMode = DraveBex.WrapMode.Once;
            int ends = 0;
            player.PlayEnd += s => ends++;
            player.Play();

            // The limit of 40 frames leaves a margin past the half-second point; the loop fails if
            // the player does not reach it in time.
            Assert.True(EngineLoop.RunUntil(() => player.currentTime >= 0.5f, 40));
            // currentTime can stop just past 0.5, where X has already begun falling toward 100, so
            // the range allows a little under 300.
            Assert.InRange(layer.positionX, 299f, 300.01f);
            Assert.Equal(DraveBex.PlayState.Playing, player.playState);
            Assert.True(EngineLoop.RunUntil(() => ends == 1, 40));
            Assert.Equal(DraveBex.PlayState.Stopped, player.playState);
            // After a Once play ends, the layer holds the value of its last key rather than going
            // back to 0.
            Assert.InRange(layer.positionX, 99.9f, 100.1f);
            // Ten more frames must not end the play again: PlayEnd fires exactly once.
            EngineLoop.Run(10);
            Assert.Equal(1, ends);
        }

        [Fact]
        public void ALayersAudioLevelInDecibelsScalesItsVolume()
        {
            var screen = new GameObject("screen").AddComponent<AEAuthScreenManager>();
            var player = new GameObject("player").AddComponent<AEAuthPlayer>();
            player.manager = screen;

            var comp = new AE.Impl.Composition();
            comp.duration = 1.0f; comp.frameRate = 60; comp.width = 200; comp.height = 100;
            var layer = new AE.Impl.Layer();
            layer.name = "VOICE";
            layer.inPoint = 0; layer.duration = 1.0f; layer.stretchTime = 1.0f;
            layer.layerFlags = AE.LayerFlags.AudioActive;
            comp.AddLayer(layer);
            // A key of -20 dB gives 10^(-20/20) = 0.1 and a key of -6 dB gives about 0.501; the
            // asserts below look for those two values on globalVolume's x and y.
            layer.SetAnimation(AE.CID.ADBE_AudioLevelR, new[] { new AE.AnimKey(0, -20, 0, 0) });
            layer.SetAnimation(AE.CID.ADBE_AudioLevelL, new[] { new AE.AnimKey(0, -6, 0, 0) });
            comp.markers = new System.Collections.Generic.List<AE.Marker>();
            player.composition = comp;
            player.Play();
            // One frame is enough for the levels to be applied to globalVolume.
            EngineLoop.Run(1);

            Assert.InRange(layer.globalVolume.x, 0.099f, 0.101f);
            Assert.InRange(layer.globalVolume.y, 0.50f, 0.51f);
        }

        [Fact]
        public void ALoopingCompositionFiresItsStartMarkerOnEveryLoop()
        {
            var screen = new GameObject("screen").AddComponent<AEAuthScreenManager>();
            var player = new GameObject("player").AddComponent<AEAuthPlayer>();
            player.manager = screen;

            var comp = new AE.Impl.Composition();
            comp.duration = 0.25f; comp.frameRate = 60; comp.width = 200; comp.height = 100;
            // The marker sits at time 0, so it fires when play begins and again each time the
            // composition wraps.
            comp.markers = new System.Collections.Generic.List<AE.Marker> { new AE.Marker { time = 0, comment = "start" } };
            player.composition = comp;
            player.wrapMode = DraveBex.WrapMode.Loop;
            int loops = 0, starts = 0;
            player.PlayLooped += s => loops++;
            player.CompositionMarker += (s, c, m) => starts++;
            player.Play();

            Assert.True(EngineLoop.RunUntil(() => loops == 3, 120));
            EngineLoop.Run(2);
            // Four starts: one from the first pass plus one for each of the three loops. The two
            // extra frames give the marker of the last wrap time to fire.
            Assert.Equal(4, starts);
        }

        /// <summary>A text emptied after a string was drawn gives the blank texture, not the string's.</summary>
        [Fact]
        public void ATextEmptiedAfterAStringGivesNoMoreTheStringsTexture()
        {
            var text = new FontRender.FontRenderTexture("ron", 24);
            var drawn = text.Texture;
            text.Text = "";
            // Emptying the text must replace the texture; if "ron"'s texture were kept, it would
            // still be shown.
            Assert.NotSame(drawn, text.Texture);
        }

        [Fact]
        public void ADrawnRichTextKeepsTheSizeOfItsTilesAndText()
        {
            var db = new MJM.RichText.RichTextSpriteDB();
            var style = new FontRender.FontRenderStyle { FontSize = 32, LetterSpace = 8.0f };
            var lines = MJM.RichText.RichTextUtil.setTextInRect(new System.Collections.Generic.List<string> { "あ＊東＊南い" }, style, db,
                new Rect(0, 0, 800, 200), TextAnchor.UpperLeft);
            var size = MJM.RichText.RichTextUtil.CalcDrawSize_ALine("あ＊東＊南い", style, db);

            // The frames run after layout, so any later pass that changes the line's size would
            // make the assert below fail.
            EngineLoop.Run(3);

            Assert.Equal(size, lines[0].contentSize);
        }

        [Fact]
        public void AButtonKeepsItsAnchorWhenItsMarginChanges()
        {
            var button = new MJM.SystemUI.CommonButton(MJM.SystemUI.CommonButton.Color.Green, "OK", 32, 0);
            button.SetAnchorPoint(DraveBex.LayoutPivot.TopLeft);
            button.MarginLeft = 20;

            // Setting MarginLeft after SetAnchorPoint must not move the sprite's anchor away from
            // zero.
            Assert.Equal(Vector3.zero, button.gameObject.GetComponent<DraveBex.SpriteBase>().anchorPoint);
        }

        [Fact]
        public void APauseButtonThatPlaysItsLoopIsNotReportedDisabled()
        {
            var screen = new GameObject("screen").AddComponent<AEWidget.AEWidgetScreenManager>();
            screen.gameObject.AddComponent<Camera>();
            var button = new AEWidget.LoopPushPauseMarkerButton(AEAuthFileSet.Create(), "CONFIRM_BUTTON", 53, screen);
            int disabled = 0;
            button.OnDisabled.AddEventListener(s => disabled++);
            // Over 200 frames the button plays its loop; OnDisabled firing even once at any point
            // would fail the test.
            EngineLoop.Run(200);
            Assert.Equal(0, disabled);
        }
    }
}
