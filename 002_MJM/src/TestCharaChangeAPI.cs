/*
 * Scene manager that starts the character-change API test by creating its initial TestSeq.
 */
using UnityEngine;
using TestScene.CharaChangeAPI;
using MJM.Sequence;

// キャラチェンジAPI結合試験
public class TestCharaChangeAPI : SequenceManager<TestCharaChangeAPI>
{
	protected override SequenceBase<TestCharaChangeAPI>  CreateInitialSequence()
	{
		return new TestSeq(this);
	}
}
