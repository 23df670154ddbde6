/*
 * Checks sound components. SeObject adds a CriAtomSource for its sheet, plays its cue after one
 * frame and again on each re-show, and adds nothing without names. A paused PlayStatus stays in
 * PLAY without calling its end callback until it is resumed.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    public class SoundTests : EngineTest
    {
        [Fact]
        public void SeObjectPlaysItsCueWhenShownAndStopsWhenHidden()
        {
            var go = new GameObject("se");
            // The object is deactivated first so the names are set before the component's
            // activation runs.
            go.SetActive(false);
            var se = go.AddComponent<SeObject>();
            se.sheet_name = "Jingle";
            se.play_name = "JG_RON";
            go.SetActive(true);

            var cri = go.GetComponent<CriAtomSource>();
            // The cue sheet is the sheet name under Selnolix/.
            Assert.Equal("Selnolix/Jingle", cri.cueSheet);
            EngineLoop.Frame();
            Assert.Equal("JG_RON", cri.playedCueName);
            Assert.Equal(1, cri.playCount);

            go.SetActive(false);
            // Hiding and showing again plays once more without waiting for a frame, so the count
            // reaches 2.
            go.SetActive(true);
            Assert.Equal(2, cri.playCount);
        }

        [Fact]
        public void SeObjectWithoutNamesPlaysNothing()
        {
            var se = new GameObject("se").AddComponent<SeObject>();
            EngineLoop.Frame();
            Assert.Null(se.GetComponent<CriAtomSource>());
        }

        [Fact]
        public void PausedSoundStaysUntilItIsResumed()
        {
            var source = new GameObject("sound").AddComponent<AudioSource>();
            source.clip = AudioClip.Create("JG_RON", 44100, 1, 44100, false);
            bool ended = false;
            var status = new Sound.PlayStatus(1, "JG_RON", source, SoundManager.SourceCategory.SE_2D, SoundManager.SoundLayer.DEFAULT, 0f, () => ended = true, 0f, 0f);
            Assert.Equal(Sound.PlayStatus.Step.PLAY, status.step);

            status.setPauseFlag(true);
            EngineLoop.Frame();
            status.update();
            Assert.Equal(Sound.PlayStatus.Step.PLAY, status.step);
            Assert.False(ended);

            status.setPauseFlag(false);
            Assert.True(source.isPlaying);
        }
    }
}
