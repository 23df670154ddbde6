/*
 * Checks the order in which SequenceManager drives its sequences. Steps starts with a three-frame
 * deal step linked to a two-frame draw step. Each Step writes its entry, updates and exit into the
 * manager's shared Log.
 */
using System.Collections.Generic;
using MJM.Sequence;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    public class SequenceTests : EngineTest
    {
        class Steps : SequenceManager<Steps>
        {
            public readonly List<string> Log = new List<string>();
            protected override SequenceBase<Steps> CreateInitialSequence() { return new Step(this, "deal", 3, new Step(this, "draw", 2, null)); }
        }

        class Step : SequenceBase<Steps>
        {
            readonly string name; int frames; readonly SequenceBase<Steps> next;
            public Step(Steps parent, string name, int frames, SequenceBase<Steps> next) : base(parent) { this.name = name; this.frames = frames; this.next = next; }
            public override void OnEntry() { base.OnEntry(); parent.Log.Add(name + " entry"); }
            public override void OnUpdate() { frames--; parent.Log.Add(name + " update"); }
            public override void OnExit() { base.OnExit(); parent.Log.Add(name + " exit"); }
            /// <summary>
            /// A step finishes once its frame count reaches zero, so deal logs three updates and
            /// draw logs two.
            /// </summary>
            public override bool IsFinish() { return frames <= 0; }
            /// <summary>
            /// Returns the step given at construction; draw was built with null as its next.
            /// </summary>
            public override SequenceBase<Steps> CreateNextSequence() { return next; }
        }

        [Fact]
        public void SequenceManagerRunsEachSequenceFromEntryToExitThenTheNext()
        {
            var steps = new GameObject("steps").AddComponent<Steps>();
            // Runs at most 120 frames, and the GlobalSceneManager is also expected to be loaded by
            // then.
            Assert.True(EngineLoop.RunUntil(() => steps.Log.Contains("draw exit"), 120));
            Assert.True(GlobalSceneManager.IsLoaded);
            Assert.Equal(new[] { "deal entry", "deal update", "deal update", "deal update", "deal exit",
                                 "draw entry", "draw update", "draw update", "draw exit" }, steps.Log);
        }
    }
}
