/*
 * Models a 3x3 bingo card item: a tile code per cell, permanent fill flags, fill status for the
 * game or kyoku being played, and per-line treasure boxes and new-bingo flags. Cells live in flat
 * 9-element arrays addressed as w * 3 + h, and bingoLineIndex lists the three cell indices of each
 * of the eight lines. The line-status methods count filled cells per line, but they weigh free
 * cells, IsFill and IsFillNow differently. On top of CardItemHeader it adds deep cloning,
 * element-wise equality and JSON conversion, though only BingoType goes to or comes from JSON.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using MJM.Item;
using System;

namespace MJM.CardItem
{
	public class CardItemBingo : CardItemHeader, IEquatable<CardItemBingo>, ITreasureData
	{
		public readonly BingoType BingoType;

		public const int CardWidth = 3;     // 行 （ビンゴカードの横幅：牌のサイズ）
		public const int CardHeight = 3;    // 列 （ビンゴカードの縦幅：牌のサイズ）
		public const int LineMax = 8;	    // ビンゴの位置定義数
		public const int DataAkaOffset = 1000;  //赤ドラのオフセット
		public const int DataFree = 2000;	// FREE
		public readonly int[] Data = new int[CardWidth * CardHeight];			// 各マスのデータ（マスの牌番号 1-9m, 赤ドラ時：Dataが1000追加される）
		public readonly bool[] IsFill = new bool[CardWidth * CardHeight];		// 各マスのビンゴ情報（牌を和了時：True）
		public readonly TreasureBoxKind[] TreasureBoxes = new TreasureBoxKind[LineMax];	// 宝箱の色（青が出た時、一度だけ出現）
		public readonly bool[] NowBingoFlag = new bool[LineMax]; // ゲーム、局中に新規ビンゴ区画が揃った場合に、真になる
		/// <summary>
		/// The public constructor does not set this, so it starts as a fresh array of default
		/// values; the clone constructor copies it and Equals compares it.
		/// </summary>
		public FillNowStatus[] IsFillNow = new FillNowStatus[CardWidth * CardHeight];	// 現在展開中のゲーム、局でビンゴが完成している区画

		public readonly int BaseGameNum;	// 運用開始局番号（ 0 - 16 ） GameKindに相当する
		public readonly int UsedGameNum;	// 使用済み局数

		/// <summary>
		/// Row n holds the flat cell indices of line n, and every lineNo argument indexes its first
		/// dimension; NowBingoFlag and TreasureBoxes are sized by the same LineMax.
		/// </summary>
		private readonly int[,] bingoLineIndex = new int[LineMax, CardHeight] {
			{ 0, 3, 6}, //縦
			{ 1, 4, 7},
			{ 2, 5, 8},
			{ 0, 1, 2}, //横
			{ 3, 4, 5},
			{ 6, 7, 8},
			{ 2, 4, 6}, //斜め
			{ 0, 4, 8}
		};


		/// <summary>
		/// 生成
		/// </summary>
		public CardItemBingo(int cardID, ulong uid, CardType type, string name, string shortName, ItemRarity rarity, TargetMode mode, int tradeinPrice, string updateTime, CardDifficulty difficulty, bool isGoldItem, BingoType bingoType, int[] data, bool[] isFill, TreasureBoxKind[] treasures, bool[] nowBingoFlag, int baseGameNum, int usedGameNum)
			: base(cardID, uid, type, name, shortName, rarity, mode, tradeinPrice, updateTime, difficulty, isGoldItem)
		{
			this.BingoType = bingoType;
			// Arrays are stored by reference and their lengths are not checked, so the caller
			// shares them with this card.
			this.Data = data;
			this.IsFill = isFill;
			this.TreasureBoxes = treasures;
			this.NowBingoFlag = nowBingoFlag;
			this.BaseGameNum = baseGameNum;
			this.UsedGameNum = usedGameNum;
		}

		protected CardItemBingo(CardItemBingo src)
			: base(src)
		{
			this.BingoType = src.BingoType;
			// Each array is cloned so a copy made through deepClone shares no mutable cell state
			// with its source.
			this.Data = src.Data.Clone() as int[];
			this.IsFill = src.IsFill.Clone() as bool[];
			this.TreasureBoxes = src.TreasureBoxes.Clone() as TreasureBoxKind[];
			this.NowBingoFlag = src.NowBingoFlag.Clone() as bool[];
			this.BaseGameNum = src.BaseGameNum;
			this.UsedGameNum = src.UsedGameNum;
			this.IsFillNow = src.IsFillNow.Clone() as FillNowStatus[];
		}

		/// <summary>
		/// JSON からの生成
		/// </summary>
		/// <param name="json"></param>
		public CardItemBingo(Hashtable json)
			: base(json)
		{
			// Only BingoType is restored, so the cell arrays keep their freshly allocated default
			// contents.
			var derrivedObj = JSONUtil.GetTableFromJSON(json, "Derrived");
			this.BingoType = (BingoType)JSONUtil.GetNumberFromJSON(derrivedObj, "BingoType");
		}

		protected override CardItemHeader deepClone()
		{
			return new CardItemBingo(this);
		}

		public bool Equals(CardItemBingo other)
		{
			// Arrays are compared element by element, so separately cloned cards with the same
			// contents are equal.
			return base.Equals(other)
				&& this.BingoType == other.BingoType
				&& Enumerable.SequenceEqual(this.Data, other.Data)
				&& Enumerable.SequenceEqual(this.IsFill, other.IsFill)
				&& Enumerable.SequenceEqual(this.TreasureBoxes, other.TreasureBoxes)
				&& Enumerable.SequenceEqual(this.NowBingoFlag, other.NowBingoFlag)
				&& this.BaseGameNum == other.BaseGameNum
				&& this.UsedGameNum == other.UsedGameNum
				&& Enumerable.SequenceEqual(this.IsFillNow, other.IsFillNow)
				;
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return false;
			}
			if (!(other is CardItemBingo))
			{
				return false;
			}
			return this.Equals((CardItemBingo)other);
		}

		/// <summary>
		/// ビンゴの要素番号 (h, w) から ビンゴの要素の値を取得
		/// </summary>
		public int GetData(int h, int w)
		{
			// Out-of-range (h, w) falls back to cell 0 through ConvHWToIndex instead of throwing;
			// the other (h, w) accessors behave the same way.
			int index = ConvHWToIndex(h, w);

			return this.Data[index];
		}

		/// <summary>
		/// ビンゴの要素番号 (h, w) から ビンゴの要素が揃ったか取得
		/// </summary>
		public bool GetIsFill(int h, int w)
		{
			int index = ConvHWToIndex(h, w);

			return this.IsFill[index];
		}
		
		/// <summary>
		///　各マスに対する展開中の状態を返す
		/// </summary>
		public FillNowStatus GetIsFillNow(int h, int w)
		{
			int index = ConvHWToIndex(h, w);
			
			return this.IsFillNow[index];
		}

        /// <summary>
        /// 現在展開中のゲーム、局でビンゴ中の場合に真のフラグをセット（牌はめ込み時に使用）
        /// </summary>
		public void SetIsFillNow(int h, int w, FillNowStatus status)
		{
			int index = ConvHWToIndex(h, w);
		
            this.IsFillNow[index] = status;
		}	
        
		/// <summary>
		/// ビンゴ区画ごとにビンゴ達成しているか判定
		/// </summary>
		public bool IsFillAll(int h, int w)
		{
			int index = ConvHWToIndex(h, w);
			return IsFillAll( index );
		}

		/// <summary>
		/// A cell counts as filled if it is the free cell, is permanently filled, or has Kyoku or
		/// Game status now; the index is not range-checked.
		/// </summary>
		public bool IsFillAll(int index)
		{
		
			//フリーの場合はtrue
			if (Data[index] == DataFree)
			{
				return true;
			};

			if ( IsFill[index] )
			{
				return true;
			}


			if( IsFillNow[index] == FillNowStatus.Kyoku || IsFillNow[index] == FillNowStatus.Game)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// 引数のビンゴが完成しているかの確認(ゲーム、局）Viewに渡す
		/// アガリ牌のみ。
		/// </summary>
		public LineStatus GetBingoLineStatusGame(int lineNo, bool kyokuFlag)
		{
			// Keeps three tallies over the line's cells: permanent IsFill, Kyoku status and Game
			// status. Game cells always add to the total, Kyoku cells only when kyokuFlag is set,
			// and free cells are not counted here.
			LineStatus ret = LineStatus.Non;
			int fillCountReal = 0;
			int fillCountAga = 0;
			int fillCountGame = 0;
			for(int j=0; j < CardHeight; j++)
			{
				if (IsFill[ bingoLineIndex[lineNo, j] ])
				{
					fillCountReal++;
				}
				if( IsFillNow[ bingoLineIndex[lineNo, j] ] == FillNowStatus.Kyoku )
				{
					fillCountAga++;
				}	
				if( IsFillNow[ bingoLineIndex[lineNo, j] ] == FillNowStatus.Game )
				{
					fillCountGame++;
				}	
			}
			
			fillCountReal += fillCountGame;
			if (kyokuFlag)
			{
				fillCountReal += fillCountAga;
			}

			// A total of 2 gives Reach and 3 gives Bingo, raised to NowBingoGame if a Game cell
			// helped and then to NowBingoKyoku if a Kyoku cell did. E.g. one IsFill, one Game and
			// one Kyoku cell with kyokuFlag false totals 2, giving Reach. Any other total stays
			// Non.
			if( fillCountReal == 2)
			{
				ret = LineStatus.Reach;
			}
			if( fillCountReal == 3)
			{
				ret = LineStatus.Bingo;
				if( fillCountGame > 0 )
				{
					ret = LineStatus.NowBingoGame;
				}
				if( fillCountAga > 0 )
				{
					ret = LineStatus.NowBingoKyoku;
				}
			}
			
			return ret;
		}
		

		/// <summary>
		/// 引数のビンゴが完成しているかの確認(局中） Scoreに渡す
		/// </summary>
		public LineStatus GetBingoLineStatus(int lineNo)
		{	
			LineStatus ret = LineStatus.Non;
			int fillCount = 0;
			// Uses IsFillAll, so free cells and current-game or kyoku fills all count.
			for(int j=0; j < CardHeight; j++)
			{
				if ( IsFillAll(bingoLineIndex[lineNo, j]) )
				{
					fillCount++;
				}
			}
			// A set flag wins over the count and reports NowBingoGame even when fewer than three
			// cells are filled.
			if (NowBingoFlag[lineNo])
			{
				ret = LineStatus.NowBingoGame;
			}
			else
			{
				if( fillCount == 2)
				{
					ret = LineStatus.Reach;
				}
				if( fillCount == 3)
				{
					ret = LineStatus.Bingo;
				}
			}
	
			return ret;
		}

		/// <summary>
		/// IsFill 配列のすべてが true か
		/// </summary>
		public bool IsPerfect
		{
			get {
				// Free cells count only if their IsFill entry is true; an empty array yields true.
				IEnumerator ds = this.IsFill.GetEnumerator();
				while (ds.MoveNext())
				{
					if ((bool)ds.Current == false)
					{
						return false;
					}
				}
				return true;
			}
		}
		
		/// <summary>
		/// IsFill または IsFillNow で全マスが埋まっているか
		/// </summary>
		public bool IsPerfectNow
		{
			get {
				IEnumerator ds = this.IsFill.GetEnumerator();
				IEnumerator fn = this.IsFillNow.GetEnumerator();
				// Stops at the end of the shorter array; a cell counts as open only when IsFill is
				// false and its status is Non.
				while (ds.MoveNext() && fn.MoveNext())
				{
					if ((bool)ds.Current == false 
					 && (FillNowStatus)fn.Current == FillNowStatus.Non)
					{
						return false;
					}
				}
				return true;
			}
		}
		
		/// <summary>
		/// マスのHW値に対応するビンゴ9マスのINDEXを返す
		/// </summary>
		public int ConvHWToIndex(int h, int w)
		{
			// E.g. h=2, w=1 gives 1*3+2 = 5; results outside 0..8 become 0, so bad coordinates
			// read or write cell 0.
			int ret = w * CardHeight + h;
			
			// indexの範囲外の場合は、0
			if( ret < 0 || ret >= CardWidth*CardHeight )
			{
				ret = 0;
			}
			return ret;
		}
		
		/// <summary>
		/// ビンゴ9マスのINDEXに対応するマスのHW値を返す
		/// </summary>
		public Vector2 ContIndexToHW(int index)
		{
			if( index < 0 || index >= 9 )
			{
				return new Vector2(0, 0);
			}
			
			// The Vector2 is built as (w, h): index 5 gives w=1, h=2. Indices outside 0..8 give
			// (0, 0).
			int w = index / CardHeight;
			int h = index - ( w * CardHeight);
			Vector2 ret = new Vector2(w, h);
			
			return ret;
		}


		protected override Hashtable toJSONObject()
		{
			// Only BingoType goes into the derived table, which is what the Hashtable constructor
			// reads back.
			var derrived = new Hashtable();
			derrived.Add("BingoType", (int)this.BingoType);
			return derrived;
		}
	}
}
