/*
 * Holds the live wall and the dead wall for one hand. Yamahai copies the given tiles and deals
 * from the front, asking SpAPI whether a draw is allowed and pushing the remaining count to
 * DispManager. Wanpai copies a 14-tile dead wall, queues four replacement tiles from it and reads
 * dora and ura-dora indicators from fixed index pairs that move down by two per kan.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BribeVex;

namespace MJM
{
	/// <summary>
	/// 山牌に積まれた牌を管理するクラスです。
	/// </summary>
	public class Yamahai
	{
		/// <summary>
		/// 山牌
		/// </summary>
		private List<PaiData> pais;

		#region コンストラクタ
		/// <summary>
		/// 牌列を作って、山牌を初期化します。
		/// </summary>
		public Yamahai(List<PaiData> src)
		{
			// Copies src, so later changes to the caller's list do not change the wall.
			this.pais = new List<PaiData>(src.Count);
			pais.AddRange(src);
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 山の中にある牌の集合の枚数を紹介します。
		/// </summary>
		public int Count
		{
			get
			{
				return pais.Count;
			}
		}

		public PaiData this[int index]
		{
			get
			{
				return pais[index];
			}
		}
		#endregion

		#region HasNext
		public bool HasNext()
		{
			// Availability comes from SpAPI rather than from pais.Count.
			return SpAPI.HasNextYamahai ();
		}

		public PaiData GetNext()
		{
			if (HasNext())
			{
                // Draws from the front; the count sent to the display is SpAPI's wall number minus
                // one for the tile just taken.
                PaiData ret = pais.First();
				pais.RemoveAt(0);
				int rest_yamahai_cnt = SpAPI.GetYamaNum () - 1;
                DispManager.updateRestYamahai (rest_yamahai_cnt);
				return ret;
			}
			// When no draw is allowed the caller gets PaiData.Null, whose paiNum is PN_NULL.
			return PaiData.Null;
		}
		#endregion

		/// <summary>
		/// 配牌終了 から 第一ツモの間で 流局が発生した場合に流局牌を削除する
		/// </summary>
		public void RemoveHaiteiPai() {
			// Drops the last tile of the wall; on an empty wall Debug.Break pauses the Unity
			// editor instead of throwing.
			if (pais.Count > 0) {
				pais.RemoveAt (pais.Count - 1);
			} else {
				Debug.Break ();
			}
		}
	}
	#region Wanpai
	public class Wanpai
	{
		public static int WanpaiMax = 14;
		public static int RinshanMax = 4;
		public static int OpenDoraMax = 5;


		/// <summary>
		/// 嶺上牌
		/// </summary>
		private Queue<PaiData> rinshans;

		/// <summary>
		/// 王牌
		/// </summary>
		private List<PaiData> pais;

		#region コンストラクタ
		public Wanpai(List<PaiData> src)
		{
			pais = new List<PaiData>(src.Count);
			pais.AddRange(src);
			
			// 嶺上牌を取得
			rinshans = new Queue<PaiData>(RinshanMax);
			// 先にドラがあるキューを入れておく
			rinshans.Enqueue(pais[12]);
			// src must hold at least 14 tiles since indices up to 13 are read; replacement draws
			// come out in the order 12, 13, 10, 11, and only copies are queued, so pais keeps all
			// its tiles.
			rinshans.Enqueue(pais[13]);
			// 嶺上牌1枚目
			rinshans.Enqueue(pais[10]);
			// 嶺上牌2枚め
			rinshans.Enqueue(pais[11]);

		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 王牌の枚数を返します。
		/// </summary>
		public int Count
		{
			get
			{
				return pais.Count;
			}
		}
		
		public PaiData this[int index]
		{ 
			get
			{ 
				return pais[index];
			}
		}

		/// <summary>
		/// ドラをめくった回数
		/// </summary>
		public int KandoraCount { get; private set; }
		#endregion

		#region HasNext
		public bool HasNext()
		{
			return rinshans.Count > 0;
		}


		public PaiData GetNext()
		{
            PaiData ret = PaiData.Null;

			if (HasNext())
			{
				ret = rinshans.Dequeue();
				// Only the dequeued copy is flagged rinshan; after four replacements the empty
				// queue yields an unflagged PaiData.Null.
				ret.rinshan = true;
				
			}
			return ret;
		}
		#endregion

		/// <summary>
		/// カンドラをめくる。
		/// </summary>
		public void OpenKanDora(out PaiData omoDora){
			// デフォルトは空データ
			omoDora = PaiData.Null;

			// At most four kan indicators: counts 0..3 read indices 6, 4, 2, 0, and a fifth call
			// returns PaiData.Null without counting.
			if (KandoraCount < 4) {
				omoDora = pais[6-KandoraCount*2];
				KandoraCount++;
			}

			return;
		}

		/// <summary>
		/// カン裏も入れる
		/// 戻り値で配列の最長を返す
		/// </summary>
		public int GetKanUraDora(PaiData[] uraDora){
			// 最初は常設の裏ドラを格納
			uraDora [0] = pais [9];
			for (int i = 0; i < KandoraCount; i++) {
				// Each kan indicator at 6-2k has its ura at 7-2k, so uraDora needs room for
				// KandoraCount+1 entries, e.g. two kans fill slots 0..2 from pais 9, 7, 5.
				uraDora[1+i] = pais[7-i*2];
			}
			// カンドラをめくった回数＋１が返る
			return KandoraCount + 1;
		}

		/// <summary>
		/// ドラ表示牌を返す
		/// 同時に裏ドラ表示牌も返す
		/// </summary>
		public void GetDoraHyoujiPai(out PaiData omoDora, out PaiData uraDora){
			// The first indicator pair sits at 8 (omote) and 9 (ura), the same pairing the kan
			// indicators follow further down.
			omoDora = pais [8];
			uraDora = pais [9];
		}
	}
	#endregion
}
