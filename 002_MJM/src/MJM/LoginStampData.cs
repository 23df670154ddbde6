/*
 * Holds the login stamp sheet from a login response: a sheet setting, per-item entries and reward
 * entries, each with readonly fields set in its constructor. Each ToString builds a JSON-like
 * string and nests its children's strings. CreateLoginStampData reads these from a parsed JSON
 * Hashtable under "stamp_data". It returns null when the input or that table is absent, or when
 * any step throws, since it catches all exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MJM.Item;
using MJM.Network;
using MJM.Network.Internal;

namespace MJM {


	/// <summary>
	/// Login.cs > ResponseStampData クラス用
	/// </summary>
	public class LoginStampSetting {
		public readonly string BaseImageURL;
		public readonly string BaseImageSHA1;
		public readonly string ScheduleText;

		/// <summary>
		/// Leaves all three fields null; used when the response has no stamp_setting table.
		/// </summary>
		public LoginStampSetting() { }

		public LoginStampSetting( string baseImageURL, string baseImageSHA1, string scheduleText ) {
			this.BaseImageURL = baseImageURL;
			this.BaseImageSHA1 = baseImageSHA1;
			this.ScheduleText = scheduleText;
		}

		public override string ToString() {
			return string.Format(
				"{{\"base_image_url\":\"{0}\", \"base_image_sha1\":\"{1}\", \"schedule\":\"{2}\"}}",
				BaseImageURL ?? string.Empty,
				BaseImageSHA1 ?? string.Empty,
				ScheduleText
			);
		}
	}



	/// <summary>
	/// Login.cs > ResponseStampData クラス用
	/// </summary>
	public class LoginStampItemData {
		public readonly string ItemImageURL;
		public readonly string ItemImageSHA1;
		public readonly MemberRank ItemMemberRank;
		public readonly bool IsItemReceived;

		public LoginStampItemData( string itemImageURL, string itemImageSHA1, MemberRank itemMemberRank, bool isItemReceived ) {
			this.ItemImageURL = itemImageURL;
			this.ItemImageSHA1 = itemImageSHA1;
			this.ItemMemberRank = itemMemberRank;
			this.IsItemReceived = isItemReceived;
		}

		/// <summary>
		/// Rank is printed as its integer value and the flag through ToJsonBooleanString.
		/// </summary>
		public override string ToString() {
			return string.Format(
				"{{\"item_image_url\":\"{0}\", \"item_image_sha1\":\"{1}\", \"member_rank\":{2}, \"received\":{3}}}",
				ItemImageURL,
				ItemImageSHA1,
				(int) ItemMemberRank,
				NetworkUtil.ToJsonBooleanString( IsItemReceived )
			);
		}
	}


	/// <summary>
	/// Login.cs > ResponseStampData クラス用
	/// </summary>
	public class LoginStampRewardData {
		public readonly RewardData rewardData;
		public readonly TreasureBoxKind treasureBoxKind;

		/// <summary>
		/// When no box kind is given, boxKind defaults to TreasureBoxKind.Unknown.
		/// </summary>
		public LoginStampRewardData( RewardData reward, TreasureBoxKind boxKind = TreasureBoxKind.Unknown ) {
			this.rewardData = reward;
			this.treasureBoxKind = boxKind;
		}

		public override string ToString() {
			// rewardData must be non-null here, since its ToString is called directly.
			return string.Format(
				"{{\"treasure_data\":\"{0}\", \"treasure_box_kind\":{1}}}",
				rewardData.ToString(),
				(int) treasureBoxKind
			);
		}
	}




	/// <summary>
	/// Login.cs > ResponseStampData クラス用
	/// </summary>
	public class LoginStampData {
		public readonly LoginStampSetting Setting;
		public readonly LoginStampItemData[] Items;
		public readonly LoginStampRewardData[] Rewards;

		public LoginStampData( LoginStampSetting setting, LoginStampItemData[] items, LoginStampRewardData[] rewards ) {
			this.Setting = setting;
			this.Items = items;
			this.Rewards = rewards;
		}

		/// <summary>
		/// Item and reward strings are joined with ", " inside brackets; a null Setting formats as
		/// empty text.
		/// </summary>
		public override string ToString() {
			return string.Format(
				"{{\"stamp_setting\":{0}, \"item_data_list\":[{1}], \"reward_data_list\":[{2}]}}",
				Setting,
				PrjStringUtil.ConcatWithDelimiter( Items, ", " ),
				PrjStringUtil.ConcatWithDelimiter( Rewards, ", " )
			);
		}



		/// <summary>
		/// Input null or without "stamp_data" gives null. Any exception while parsing items or
		/// rewards also gives null, and any entries already parsed are dropped.
		/// </summary>
		public static LoginStampData CreateLoginStampData( Hashtable json ) {
			try {
				if ( json == null ) {
					return null;
				}

				// ログインでもらえる、スタンプシート関連
				Hashtable stampData;
				stampData = JSONUtil.NoExeption.GetTableFromJSON( json, "stamp_data" );
				if ( stampData != null ) {
					// --　スタンプシート設定
					LoginStampSetting stampSetting;
					{
						Hashtable stampSetData = JSONUtil.NoExeption.GetTableFromJSON( stampData, "stamp_setting" );
						if ( stampSetData == null ) {
							// 【不正データ】「スタンプシート設定」情報が無い。
							stampSetting = new LoginStampSetting();
						}
						else {
							// Schedule : スタンプシートの付与予定情報
							//            表示は、スタンプシート取得後の説明に使用されることを想定しているので、
							//            詳しくは、ログイン結果がフルで返却された時にデータ取得しますが、
							//            取得後から、ログイン結果が返却されるまでの間に、
							//            スタンプシート情報を表示する場合があったら、使ってください。
							stampSetting
								= new LoginStampSetting(
									JSONUtil.NoExeption.GetStringFromJSON( stampSetData, "base_image_url" ),
									JSONUtil.NoExeption.GetStringFromJSON( stampSetData, "base_image_sha1" ),
									JSONUtil.GetStringFromJSON( stampSetData, "schedule" )
								);
						}
					}
					// --　共通アイテム情報
					Hashtable[] itemTables = ( JSONUtil.GetArrayFromJSON( stampData, "item_data_list" ).ToArray( typeof( Hashtable ) ) ) as Hashtable[];
					// itemTables comes from item_data_list with no fallback, so if that list is
					// missing the chain fails and the catch turns the whole result into null.
					List<LoginStampItemData> itemData_list = new List<LoginStampItemData>();
					foreach ( Hashtable subItemTable in itemTables ) {
						// 付与条件がない場合、ランク１とする
						double? tmpMemberRank = JSONUtil.NoExeption.GetNumberFromJSON( subItemTable, "member_rank" );
						// A number such as 3.0 is cast to int 3 and then to MemberRank, with no
						// check that the value names a defined rank.
						itemData_list.Add(
							new LoginStampItemData(
								JSONUtil.GetStringFromJSON( subItemTable, "item_image_url" ),
								JSONUtil.GetStringFromJSON( subItemTable, "item_image_sha1" ),
								(MemberRank) ( tmpMemberRank == null ? 1 : (int) tmpMemberRank.Value ),
								JSONUtil.GetBooleanFromJSON( subItemTable, "received" )
							)
						);
					}	// foreach

					// --　報酬情報
					Hashtable[] rewardTables = ( ( JSONUtil.GetArrayFromJSON( stampData, "reward_data_list" ) ?? new ArrayList() ).ToArray( typeof( Hashtable ) ) ) as Hashtable[];
					// A missing reward_data_list becomes an empty ArrayList just above, so it
					// yields an empty Rewards array rather than failing.
					List<LoginStampRewardData> rewardData_list = new List<LoginStampRewardData>();
					foreach ( Hashtable subRewardTable in rewardTables ) {
						// Each reward needs an "item" table and a numeric "treasure_box_kind"; the
						// number is cast to int and then to TreasureBoxKind.
						rewardData_list.Add(
							new LoginStampRewardData(
								ItemHeaderReceiveUtil.CreateRewardDataFromJSONObject( JSONUtil.GetTableFromJSON( subRewardTable, "item" ) ),
								(TreasureBoxKind) (int) JSONUtil.GetNumberFromJSON( subRewardTable, "treasure_box_kind" )
							)
						);
					}

					return new LoginStampData( stampSetting, itemData_list.ToArray(), rewardData_list.ToArray() );
				}
			}
			catch ( Exception ) {
			}
			// Reached when "stamp_data" is missing or when parsing threw.
			return null;
		}
	}




}
