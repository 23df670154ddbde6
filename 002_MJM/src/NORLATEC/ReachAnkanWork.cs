/*
 * Keeps the state of a stepped process: step runs through the enum values, and FINISHED is -1. The
 * constructor starts with step FINISHED, finished true and all references null.
 */
using System.Collections.Generic;

namespace NORLATEC
{
public class ReachAnkanWork
{
	public enum Step
	{
		GET_LIST,
		CALC_SHANTEN_AFTER,
		CHK_MACHI_PAI,
		FINISHED			= -1,
	}

	public ReachAnkanWork()
	{
		//. ステップを終了に設定
		//. 終了フラグを true に設定
		pattern = null;
		ankan   = null;
		count   = 0;
		sw1     = null;
		tehai   = null;
		step    = Step.FINISHED;
		finished = true;
	}
	

	public List<MJM.NakiPattern> pattern;
	public List<MJM.PaiData> ankan;           //リスト構造を格納する変数
	public int count;               //回数を数える
	public  Step step = Step.FINISHED;    //リーチ時暗槓検索状態
	public bool  finished = true;  //処理の終了を確認


	public ShantenWork	sw1;
	public MJM.Tehai	tehai;


}

}
