/*
 * Holds one record of play state as public integer fields and flattens it into a comma-separated
 * line. The second constructor fills every field from its arguments and copies the hand's tile ids
 * into haipai. ToString writes mode, tableNum, the 14 haipai slots and then the eleven remaining
 * fields, 27 values with no trailing comma.
 */
using UnityEngine;
using Selnolix;
using Selnolix.Mahjong;
using UnityEngine.UI;

/// <summary>
/// Janqでのplay状況を格納するクラス
/// </summary>
public class SelnolixPlayLog {
	public int mode;//0 = local, 1 = net
	public int tableNum;//卓番
	/// <summary>
	/// Fixed at 14 slots; cleanHaipai fills them with 9999 so slots not filled from a hand read as
	/// 9999.
	/// </summary>
	public int[] haipai = new int[14];//配牌
	public int zandan;//山残り
	public int startEffect;//先行
	public int omoteDora;//表ドラあるか無いか 0無1有 -1 yet
	public int uraDora;//裏ドラあるか無いか 0無1有 -1 yet
	public int area;//liner or unity
	public int nyukyu;//ニューキューあるかないか
	public int sutePai;//捨てた牌
	public int Reach;//リーチあるかないか
	public int playEnd;//プレーが終わったか？続いているか？
	public int payOut;//振り込んだか？
	public int agarihan;//あがったかどうか agari=4 han>0

	public SelnolixPlayLog() {
		mode = 0;
		tableNum = -1;
		cleanHaipai();
		zandan = 0;
		startEffect = 0;
		omoteDora = 0;
		uraDora = 0;
		area = 0;
		nyukyu = 0;
		sutePai = 0;
		Reach = 0;
		playEnd = 0;
		payOut = 0;
		agarihan = 0;
	}

	public SelnolixPlayLog(int _mode, int _tableNum, Pai[] _haipai, int _zandan, int _startEffect, int _omoteDora, int _uraDora, int _area, int _nyukyu, int _sutePai, int _Reach, int _playEnd, int _payout, int _agarihan) {
		mode = _mode;
		tableNum = _tableNum;
		cleanHaipai ();
		// A hand of fewer than 14 tiles leaves the remaining slots at 9999, and more than 14
		// throws IndexOutOfRangeException.
		for (int i = 0; i < _haipai.Length; ++i) {
			haipai[i] = (int)_haipai [i].mPaiId;
		}
		zandan = _zandan;
		startEffect = _startEffect;
		omoteDora = _omoteDora;
		uraDora = _uraDora;
		area = _area;
		nyukyu = _nyukyu;
		sutePai = _sutePai;
		Reach = _Reach;
		playEnd = _playEnd;
		payOut = _payout;
		agarihan = _agarihan;
	}

	/// <summary>
	/// 初期化：全て9999
	/// </summary>
	private void cleanHaipai(){
		for (int i = 0; i < haipai.Length; ++i) {
			haipai [i] = 9999;
		}
	}

	/// <summary>
	/// 文字列にして出力
	/// </summary>
	public override string ToString(){
		string str = mode + "," + tableNum + ",";
		for (int i = 0; i < haipai.Length; ++i) {
			str += haipai [i] + ",";
		}
		str += zandan + "," + startEffect + "," 
			+ omoteDora + "," + uraDora + "," 
			+ area + "," + nyukyu + "," 
			+ sutePai + "," + Reach + "," 
			+ playEnd + "," + payOut + ","
			+ agarihan;
		return str;
	}
}
