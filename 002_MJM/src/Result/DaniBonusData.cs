/*
 * Turns the dan bonus part of a game result received from the network into client objects and
 * renders them as JSON-like text. Public constructors take the network type and chain to private
 * ones: DaniBonusData converts each network bonus into a DaniBonus, which converts its bonus
 * parameter into a BonusParam and each network reward into a Reward, and the finished bonus list
 * is sorted by dan level and then type. Fields are set only in constructors, and both lists are
 * exposed through read-only wrappers. Each ToString nests the ToString of its children, so the
 * outer string holds the whole tree.
 */
using MJM.Item;
using MJM.Network.Playdata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Result
{

	/// <summary>段位ボーナスデータ</summary>
	public class DaniBonusData
	{
		/// <summary>段位ボーナスリストの実体を保持するメンバ（外部からはゲッター経由でアクセス）</summary>
		private List<DaniBonus> _daniBonusList;
		/// <summary>段位ボーナスリスト</summary>
		[XmlIgnore]
		public IList<DaniBonus> daniBonusList { get { return _daniBonusList.AsReadOnly(); } }
		/// <summary>次のボーナスがあるか</summary>
		public readonly bool next;

		/// <summary>コンストラクタ</summary>
		private DaniBonusData() { }
		/// <summary>
		/// Copies the array into a new list, so later changes to the caller's array do not reach
		/// this object; the list is then sorted in place once, here only.
		/// </summary>
		private DaniBonusData(DaniBonus[] in_daniBonusList, bool in_next) {
			this._daniBonusList = new List<DaniBonus>(in_daniBonusList);
			this.next = in_next;
			this._daniBonusList.Sort(
				(a, b) =>
				{
					// Orders by dan level, then by type, both ascending by enum integer value.
					// Example: dani 3 against 5 gives -2, so a comes first; equal dani with type 1
					// against 0 gives 1, so b comes first. List.Sort is not stable, so bonuses
					// equal on both keys may change order.
					return a.bonusParam.dani != b.bonusParam.dani ? (int)a.bonusParam.dani - (int)b.bonusParam.dani : (int)a.bonusParam.type - (int)b.bonusParam.type;
				});
		}
		/// <summary>
		/// Converts each network bonus through DaniBonus's network constructor before the private
		/// constructor copies and sorts them.
		/// </summary>
		public DaniBonusData(GameResultReceiveData.DaniBonusResultData in_networkParam) :
			this(in_networkParam.daniBonusList.Select((a) => new DaniBonus(a)).ToArray(), in_networkParam.next) {
		}

		/// <summary>文字列化</summary>
		public override string ToString()
		{
			// Doubled braces emit literal { and }, and next is written with bool's own formatting,
			// for example True.
			return String.Format("{{\"bonus_list\":[{0}], \"next\":{1}}}",
				MJM.PrjStringUtil.ConcatWithDelimiter(_daniBonusList, ", "),
				next);
		}

		/// <summary>ボーナスの内容（クライアントに返却するデータではない）</summary>
		public class BonusParam
		{
			/// <summary>段位のタイプ</summary>
			public readonly Result.ResultDaniBonus.DaniBonusDefines.DaniType type;
			/// <summary>段位</summary>
			public readonly MJM.DaniLevel dani;

			/// <summary>コンストラクタ</summary>
			private BonusParam() { }
			private BonusParam(Result.ResultDaniBonus.DaniBonusDefines.DaniType in_type, MJM.DaniLevel in_dani)
			{
				this.type = in_type;
				this.dani = in_dani;
			}
			public BonusParam(GameResultReceiveData.DaniBonusResultData.BonusParam in_networkParam) : this(in_networkParam.type, in_networkParam.dani) { }

			/// <summary>文字列化</summary>
			public override string ToString() { return String.Format("{{\"type\":{0}, \"dani\":{1}}}", this.type, this.dani); }
		}

		/// <summary>報酬アイテム</summary>
		public class Reward
		{
			/// <summary>報酬ロケーション</summary>
			public readonly ItemLocation location;
			/// <summary>報酬アイテムの種類</summary>
			public readonly TreasureItemType itemType;
			/// <summary>振り分け演出解禁かどうか</summary>
			public readonly bool showTreasureBox;
			/// <summary>振り分ける報酬の種類</summary>
			public readonly TreasureBoxKind treasureBoxType;
			/// <summary>振り分け報酬のデータ(共通インターフェース用)</summary>
			[XmlIgnore]
			public readonly ITreasureData treasureData;

			/// <summary>コンストラクタ</summary>
			private Reward() { }
			private Reward(ItemLocation in_location,
				TreasureItemType in_itemType,
				bool in_showTreasureBox,
				TreasureBoxKind in_treasureBoxType,
				ITreasureData in_treasureData)
			{
				this.location = in_location;
				this.itemType = in_itemType;
				this.showTreasureBox = in_showTreasureBox;
				this.treasureBoxType = in_treasureBoxType;
				this.treasureData = in_treasureData;
			}
			public Reward(GameResultReceiveData.DaniBonusResultData.Reward in_networkParam) :
				this(in_networkParam.location, in_networkParam.itemType, in_networkParam.showTBox, in_networkParam.tBoxType, in_networkParam.itemData) { }

			/// <summary>文字列化</summary>
			public override string ToString()
			{
				return String.Format("{{\"location_id\":{0}, \"location_type\":{1}, \"item_type\":{2}, \"item_data\":{3}, \"show_tbox\":{4}, \"tbox_type\":{5}}}",
					this.location.ID, this.location.LocationType, this.itemType, this.treasureData, this.showTreasureBox, this.treasureBoxType);
			}
		}

		/// <summary>段位ボーナス</summary>
		public class DaniBonus
		{
			/// <summary>ボーナスパラメータ</summary>
			public readonly BonusParam bonusParam;
			/// <summary>報酬リストの実体を保持するメンバ（外部からはゲッター経由でアクセス）</summary>
			private List<Reward> _rewardList;
			/// <summary>報酬アイテムリスト</summary>
			[XmlIgnore]
			public IList<Reward> rewardList { get { return _rewardList.AsReadOnly(); } }

			/// <summary>コンストラクタ</summary>
			private DaniBonus() { }
			private DaniBonus(GameResultReceiveData.DaniBonusResultData.BonusParam in_bonusParam, Reward[] in_rewardList)
			{
				// Unlike the rewards, which arrive already converted, the bonus parameter is
				// converted here from its network form.
				this.bonusParam = new BonusParam(in_bonusParam);
				this._rewardList = new List<Reward>(in_rewardList);
			}
			public DaniBonus(GameResultReceiveData.DaniBonusResultData.DaniBonus in_networkParam) :
				this(in_networkParam.bonusParam, in_networkParam.rewardList.Select((a) => new Reward(a)).ToArray()) { }

			/// <summary>文字列化</summary>
			public override string ToString()
			{
				// Writes bonusParam through its own ToString and the rewards through
				// ConcatWithDelimiter with a ", " delimiter, inside square brackets.
				return String.Format("{{\"bonus_param\":{0}, \"reward\":[{1}]}}", this.bonusParam.ToString(), MJM.PrjStringUtil.ConcatWithDelimiter(this._rewardList, ", "));
			}
		}
	}
}
