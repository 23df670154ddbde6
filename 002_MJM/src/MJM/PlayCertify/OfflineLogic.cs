/*
 * Util builds per-login file names for offline play records, rewrites the cached player profile
 * after a game, and stores recovery values in static fields. Data keeps the last game result for
 * use across scenes. Each per-login name joins a three-letter tag, a scramble of that tag plus the
 * login ID, and ".bin", so one tag and ID always give the same name. updatePlayerProfileData reads
 * the profile from UserDataManager, overwrites only the fields whose arguments are given, and
 * writes the profile back.
 */
#region Using

using System;
using MJM;
using MJM.Network.Playdata;
using UnityEngine;

#endregion

namespace MJM.PlayCertify
{
	#region 機能クラス

	/// <summary>
	/// オフライン用ユーティリティクラス
	/// </summary>
	public static class Util
	{


		#region 変数定義
		private static System.DateTime start_time;
		private static uint counter;
		private static string serial;
		private static string ms_hostname;
		#endregion

		#region メソッド定義
		#region 定数に関わるメソッド

		#region JSONのファイル名
		/// <summary>
		/// 遊戯開始の返答JSONファイル名
		/// </summary>
		/// <returns></returns>
		public static string getFileName()
		{
			// A fixed name with no login ID, so unlike the names below it is shared by all logins.
			return "pas.bin";
		}

		/// <summary>
		/// 退席時、途中報告ファイル名
		/// </summary>
		/// <param name="loginid"></param>
		/// <returns></returns>
		public static string getMiddleGameFileName(string loginid)
		{
			// The tag appears both as a readable prefix and inside the scrambled input, so files
			// of one kind share a prefix while the rest of the name depends on the login ID.
			return "mid" + getScrambleFileName("mid" + loginid) + ".bin";
		}

		/// <summary>
		/// 退席時、異常途中終了報告ファイル名
		/// </summary>
		/// <param name="loginid"></param>
		/// <returns></returns>
		public static string getErrorGameFileName(string loginid)
		{
			return "eot" + getScrambleFileName("eot" + loginid) + ".bin";
		}

		public static string getResumeGameFileName(string loginid)
		{
			return "rsm" + getScrambleFileName("rsm" + loginid) + ".bin";
		}

		public static string getCountRecoveryInfoFileName(string loginid)
		{
			return "cri" + getScrambleFileName("cri" + loginid) + ".bin";
		}

		public static string getGlobalSequenseRecorderFileName(string loginid)
		{
			return "gsr" + getScrambleFileName("gsr" + loginid) + ".bin";
		}
		#endregion

		/// <summary>
		/// スクランブルなファイル名を取得する
		/// </summary>
		/// <param name="org"></param>
		/// <returns></returns>
		public static string getScrambleName(string org)
		{
			// A public entry point to the same scrambler, for callers that assemble their own
			// names.
			return getScrambleFileName(org);
		}

		/// <summary>
		/// スクランブルなファイル名を作成
		/// </summary>
		/// <param name="org">元のファイル名</param>
		/// <returns>スクランブルされたファイル名</returns>
		private static string getScrambleFileName(string org)
		{
			const string file_name_scramble_table = "MpiBgIeWhAlUkGbEaurLf1mFjDdNSqOZYoVxPcHvXt7s3nR6J52y4z9-CQT_K0w8";

			// UTF-16 encoding gives two bytes per character. For example, "mid" plus a
			// five-character ID (8 characters) gives 16 bytes and a 32-character result.
			byte[] array = System.Text.Encoding.Unicode.GetBytes(org);

			int sum = 0;
			// The sum of all input bytes offsets every output position, so each output character
			// depends on the whole input.
			foreach (byte code in array) {
				sum += code;
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < array.Length; i++) {
				// Each byte is split into its low and high 4-bit halves, and each half picks one
				// table character. For example, byte 109 at index 1 has halves 13 and 6, giving
				// positions 15+sum and 9+sum, each wrapped by the table length.
				sb.Append(file_name_scramble_table[(array[i] % 16 + i * 2 + sum) % file_name_scramble_table.Length].ToString() + file_name_scramble_table[(array[i] / 16 % 16 + i * 2 + 1 + sum) % file_name_scramble_table.Length].ToString());
			}

			return sb.ToString();
		}

		#endregion

		#region プロフィール・復帰情報
		/// <summary>
		/// プレイヤープロフィール情報更新
		/// </summary>
		/// <returns></returns>
		public static string updatePlayerProfileData(int after_chip, int after_gold, DaniLevel after_dani, int after_exp, int after_rating, bool is_sanma, string[] after_degree, GameResultReceiveData.MileageResultData mileageResultData, int after_bronze_medal, int after_silver_medal, int after_gold_medal)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();




			PlayerProfileData profile;

			// If the read fails, a new PlayerProfileData is filled from the arguments and stored,
			// and the returned text holds one line noting the failure. Otherwise the returned text
			// is empty.
			if (!UserDataManager.GetData(UserDataType.PlayerProfile, out profile))
			{
				sb.AppendLine("player profile get failed");

				profile = new PlayerProfileData();
			}

			// -1 means "leave unchanged". Chip and gold change only as a pair, so after_chip 500
			// with after_gold -1 leaves both as they were.
			if (after_chip != -1 && after_gold != -1)
			{
				profile.MJChip = after_chip;
				profile.Gold = after_gold;
			}

			if (after_dani != DaniLevel.NULL)
			{
				// is_sanma selects the three-player fields and otherwise the four-player ones;
				// experience and rating use the same split.
				if (is_sanma)
				{
					profile.Dani3nin.daniLevel = after_dani;
				}
				else
				{
					profile.Dani4nin.daniLevel = after_dani;
				}
			}

			if (after_exp != -1)
			{
				if (is_sanma)
				{
					profile.DaniExp3nin = after_exp;
				}
				else
				{
					profile.DaniExp4nin = after_exp;
				}
            }

            if (after_rating != -1)
            {
                if (is_sanma)
                {
                    profile.Rating3nin = after_rating;
                }
                else
                {
                    profile.Rating4nin = after_rating;
                }
            }

            // Titles are cleared on every call, so a null or empty array leaves no titles and a
            // one-element array sets only Degree1.
            profile.Degree1 = profile.Degree2 = null;
			if (after_degree != null)
			{
				if (after_degree.Length > 1)
				{
					profile.Degree2 = after_degree[1];
				}
				if (after_degree.Length > 0)
				{
					profile.Degree1 = after_degree[0];
				}
			}

			if (mileageResultData != null)
			{
				profile.Mileage = mileageResultData.AfterMileage;
				profile.MemberRank = mileageResultData.AfterMemberRank;
			}

			// Medals are written only when all three are given; a -1 in any of them leaves all
			// three unchanged.
			if (after_bronze_medal != -1 && after_silver_medal != -1 && after_gold_medal != -1)
			{
				profile.BronzeMedal = after_bronze_medal;
				profile.SilverMedal = after_silver_medal;
				profile.GoldMedal = after_gold_medal;
			}

			UserDataManager.SetData(UserDataType.PlayerProfile, profile);

			return sb.ToString();
		}

		/// <summary>
		/// The values persist process-wide until the next call. Before this has run, the recover
		/// getters return defaults: DateTime.MinValue, 0 and null.
		/// </summary>
		public static void setRecoverData(DateTime _start_time, uint _counter, string _serial, string _ms_hostname)
		{
			start_time = _start_time;
			counter = _counter;
			serial = _serial;
			ms_hostname = _ms_hostname;
		}

		public static DateTime recoverDateTime()
		{
			return start_time;
		}

		public static uint recoverCounter()
		{
			return counter;
		}

		public static string recoverSerial()
		{
			return serial;
		}

		public static string recoverMsIPAddress()
		{
			return ms_hostname;
		}
		#endregion

		#region プロパティ定義

		/// <summary>
		/// 現在進行中の連勝数を取得・設定
		///
		/// ローカルの連勝回数の更新を行うためのフラグでもある。
		///
		/// 負値を設定すると連勝回数の更新は行われない。
		/// </summary>
		public static int NowChainOfWin {get; set;}


		#endregion
		#endregion


	}
	#endregion

	#region データクラス

	/// <summary>
	/// 各シーン間で使用するデータの管理クラス
	/// </summary>
	public static class Data
	{
		/// <summary>
		/// ゲーム終了時に持っていればいい内容のみを設定する
		/// </summary>
		public static GameResultReceiveData result;

		/// <summary>
		/// 変数resultの値設定
		/// </summary>
		/// <param name="data"></param>
		public static void setResult(GameResultReceiveData data)
		{
			result = data;
		}
	}

	#endregion


}
