using UnityEngine;
using System.Linq;
using MJM.Event;

namespace MJM.Event
{
	/// <summary>
	/// 順位に対するカードやお宝付与情報
	/// </summary>
	public struct RewardData : System.IEquatable<RewardData>
	{
		#region メンバ定義
		/// <summary>
		/// イベントのID
		/// </summary>
		public readonly int eventId;
		
		/// <summary>
		/// 種目のNO
		/// </summary>
		public readonly int syumokuNo;
		
		/// <summary>
		/// プレイヤーが持ってる情報
		/// </summary>
		public readonly EventExpResult? eventExpResult;
		
		/// <summary>
		/// カード情報
		/// </summary>
		public readonly EventTreasureResult[] eventTreasureResult;
		
		/// <summary>
		/// キャラクタ情報
		/// </summary>
		public readonly EventTitleResult[] eventTitleResult;
		#endregion
		
		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="eventId">Event identifier.</param>
		/// <param name="syumokuNo">Syumoku no.</param>
		/// <param name="eventExpResult">Player data.</param>
		/// <param name="eventTreasureResult">Treasure data array.</param>
		/// <param name="eventTitleResult">Title data sarray.</param>
		public RewardData(int eventId, int syumokuNo, EventExpResult? eventExpResult, EventTreasureResult[] eventTreasureResult, EventTitleResult[] eventTitleResult)
		{
			this.eventId = eventId;
			this.syumokuNo = syumokuNo;
			this.eventExpResult = eventExpResult;
			this.eventTreasureResult = eventTreasureResult;
			this.eventTitleResult = eventTitleResult;
		}
		#endregion
		
		#region IEquatable
		/// <summary>
		/// Determines whether the specified <see cref="MJM.Event.RewardData"/> is equal to the current <see cref="MJM.Event.RewardData"/>.
		/// </summary>
		/// <param name="other">The <see cref="MJM.Event.RewardData"/> to compare with the current <see cref="MJM.Event.RewardData"/>.</param>
		/// <returns><c>true</c> if the specified <see cref="MJM.Event.RewardData"/> is equal to the current
		/// <see cref="MJM.Event.RewardData"/>; otherwise, <c>false</c>.</returns>
		public bool Equals(RewardData other)
		{
			// Two null arrays count as equal; one null array and one non-null array do not.
			// Otherwise arrays match only if their elements are equal in order.
			bool isEqual_eventTreasureResult = (eventTreasureResult == null && other.eventTreasureResult == null) || (eventTreasureResult != null && other.eventTreasureResult != null && eventTreasureResult.SequenceEqual(other.eventTreasureResult));
			bool isEqual_eventTitleResult = (eventTitleResult == null && other.eventTitleResult == null) || (eventTitleResult != null && other.eventTitleResult != null && eventTitleResult.SequenceEqual(other.eventTitleResult));
			bool isEqual_eventExpResult;
			// Both sides null counts as equal; otherwise the nullable Equals also handles the case
			// where only one side has a value.
			if (eventExpResult != null || other.eventExpResult != null) {
				isEqual_eventExpResult = eventExpResult.Equals(other.eventExpResult);
			} else {
				isEqual_eventExpResult = true;
			}
			
			// Equality covers every field, but no GetHashCode override is visible, so using this
			// as a dictionary or hash set key may not behave like value equality.
			return (this.eventId == other.eventId
				&& this.syumokuNo == other.syumokuNo
				&& isEqual_eventExpResult
				&& isEqual_eventTitleResult
				&& isEqual_eventTreasureResult
				);
		}
		#endregion
	}
}
