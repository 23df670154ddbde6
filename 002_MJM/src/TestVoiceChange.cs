/*
 * Sequence manager for the voice-change test; its initial sequence is a TestSeq bound to itself.
 */
using UnityEngine;
using MJM.Sequence;
using TestScene.VoiceChange;

public class TestVoiceChange : SequenceManager<TestVoiceChange> {
    public TestVoiceChange() : base() { }

    protected override SequenceBase<TestVoiceChange> CreateInitialSequence()
    {
        return new TestSeq(this);
    }
}
