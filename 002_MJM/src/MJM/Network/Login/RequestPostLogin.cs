/*
 * Sends the post-login request with a force flag, error counts, sequence history and an optional
 * one-time key, then unpacks the large login reply into the many values its callback takes.
 * Required fields are read with throwing JSONUtil calls, and optional ones through NoExeption with
 * empty or zero defaults. play_log and recovery_data become objects only when present. Every path
 * ends in one receiver call; on failure each value keeps whatever was read before the exception,
 * or its initial default.
 */
namespace MJM.Network.Login
{
	using CardItem;

	using System.Collections.Specialized;
	using System.Net;

	internal class RequestPostLogin : JSONTextHttpPost
	{
		public RequestPostLogin(bool isForceLogin, string oneTimeKey, ReceivePostLoginCallback receiveCallback) : base("login/postLogin", makeQuery(isForceLogin, oneTimeKey))
		{
			receiver = receiveCallback;
		}

		private static NameValueCollection makeQuery(bool isForceLogin, string oneTimeKey)
		{
			var query = new NameValueCollection
			{
				{ "ver",           PrjConfig.AppVersion           },
				{ "force_flag",   isForceLogin.ToString()       },
				{ "app_error_count", ErrorCounter.GetUploadJSONText() },
				{ "seq_history", Global.GlobalSequenceRecorder.getHistoryBySendSizeBeforeLogin() },
			};
			// Null and empty keys are both left out entirely rather than sent as an empty
			// onetime_key.
			if(!string.IsNullOrEmpty(oneTimeKey))
			{
				query["onetime_key"] = oneTimeKey;
			}

			return query;
		}
				
		protected override void Receive<ResultType>(HttpStatusCode statusCode, ResultType receive, string message)
		{
			bool isSuccess = statusCode == HttpStatusCode.OK;
			string nickname = string.Empty;
			// These initial values are what the callback receives for any field not reached;
			// Region.Hokkaido and an empty CharacterAvatar are only defaults, not data from the
			// server.
			Region region = Region.Hokkaido;
			CharacterAvatar characterAvatar = new CharacterAvatar();
			PostLoginStatusCode loginStatusCode = PostLoginStatusCode.Unknown;
			uint playCount = 0;
			uint matchingID = 0;
			uint matchingServerID = 0;
			uint gameModeNumber = 0;
			string errorMessage = string.Empty;
			string systemMessage = string.Empty;
			RecvPlayLog recvPlayLog = null;
			CardItemHeader equipCardData = null;
			RecoveryData recoveryData = null;
			string webViewURLText = string.Empty;
			int reportCount = 0;
			RequireMemory requireMemory = new RequireMemory();
			bool isPreallocMemory = false;
			bool isLoadMemory = false;
			string settingUpdateTimeText = string.Empty;
			string casinoAuthKey = string.Empty;
			string casinoMSHost = string.Empty;
            uint distkey = 0;
            uint roomkey = 0;
            uint weekkey = 0;
            uint bootid = 0;
            uint casinoGame = 0;

			if( isSuccess )
			{
				try
				{
					var jsonTable = JSONUtil.ToJSONObject(receive.ToString());
					if(jsonTable == null)
					{
						isSuccess = false;
					}
					else
					{
						nickname = JSONUtil.GetStringFromJSON(jsonTable,"nickname");
						// Numbers arrive as doubles and are cast through int or uint to the enum
						// and ID types. The reads up to game_mode use the throwing JSONUtil calls,
						// so a throw among them skips everything after it.
						region = (Region)(int)JSONUtil.GetNumberFromJSON(jsonTable, "area_details_id");

						characterAvatar.Type = (CharacterType)(int)JSONUtil.GetNumberFromJSON(jsonTable, "chara_id");

						characterAvatar.FrameItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_frame_id");
						characterAvatar.BGItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_back_id");
						characterAvatar.HeadItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_head_id");
						characterAvatar.AcceItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_acce_id");
						characterAvatar.FaceItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_face_id");
						characterAvatar.DecoItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_deco_id");
						characterAvatar.OuterItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_outer_id");
						characterAvatar.InnerItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_inner_id");
						characterAvatar.SurfaceItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_surface_id");
						characterAvatar.CharacterItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_character_item_id");
						characterAvatar.VoiceItemID = (uint)JSONUtil.GetNumberFromJSON(jsonTable, "equip_voice_item_id");

						// status_code is parsed by name; an unknown name gives
						// PostLoginStatusCode.Unknown rather than failing the response.
						loginStatusCode = toLoginStatusCode(JSONUtil.GetStringFromJSON(jsonTable,"status_code"));
						playCount = (uint)JSONUtil.GetNumberFromJSON(jsonTable,"play_count");
						matchingID = (uint)JSONUtil.GetNumberFromJSON(jsonTable,"game_id");
						matchingServerID = (uint)JSONUtil.GetNumberFromJSON(jsonTable,"game_server");
						gameModeNumber = (uint)JSONUtil.GetNumberFromJSON(jsonTable,"game_mode");

						// equip_card is optional; without it equipCardData stays null.
						var cardData = JSONUtil.NoExeption.GetTableFromJSON(jsonTable,"equip_card");
						if(cardData != null)
						{
							equipCardData = Internal.CardDataReceiveUtil.CreateCardItemHeaderFromEquipCardJSONObject(cardData);
						}

						errorMessage = JSONUtil.NoExeption.GetStringFromJSON(jsonTable,"error_message") ?? string.Empty;
						systemMessage = JSONUtil.NoExeption.GetStringFromJSON(jsonTable,"login_msg") ?? string.Empty;
						webViewURLText = JSONUtil.NoExeption.GetStringFromJSON(jsonTable,"webview_url") ?? string.Empty;

						//プレイログ
						var playLog = JSONUtil.NoExeption.GetTableFromJSON(jsonTable,"play_log");
						if(playLog != null)
						{
							// begin, end, maxsize and tag are read with the throwing calls, so a
							// throw on any of them fails the whole response even though play_log
							// itself is optional.
							recvPlayLog = new RecvPlayLog(
								JSONUtil.GetStringFromJSON(playLog,"begin"),
								JSONUtil.GetStringFromJSON(playLog,"end"),
								(int)JSONUtil.GetNumberFromJSON(playLog,"maxsize"),
								JSONUtil.GetArrayFromJSON(playLog,"tag")
							);
						}

						//復帰データ
						var recoveryJSON = JSONUtil.NoExeption.GetTableFromJSON(jsonTable,"recovery_data");
						if(recoveryJSON != null)
						{
							var isSlowTable = JSONUtil.NoExeption.GetBooleanFromJSON(recoveryJSON,"is_slow_table") ?? false;
							// RecoveryData reuses playCount and gameModeNumber read above, so
							// those reads must stay before this block; is_slow_table defaults to
							// false, which gives GameModeAttribute.Normal.
							recoveryData = new RecoveryData
							{
								PlayCount = playCount,
								GameMode = GameModeUtil.ModeNumberToGameMode((int)gameModeNumber),
								GameModeAttr = isSlowTable ? GameModeAttribute.SlowGame : GameModeAttribute.Normal,
								MatchingServerName = JSONUtil.NoExeption.GetStringFromJSON(recoveryJSON,"matching_server_ip"),
							};
						}

						// Optional numbers default to 0 through ?? before the cast; for example a
						// null next_report_count lookup gives reportCount 0.
						reportCount = (int)(JSONUtil.NoExeption.GetNumberFromJSON(jsonTable,"next_report_count") ?? 0);

						// The three memory keys map onto the playAuth, yakuDisplay and result
						// parameters by position in this call, not by matching names.
						requireMemory =
							new RequireMemory
							(
								playAuth: (int)(JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "require_memory_menu") ?? 0),
								yakuDisplay: (int)(JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "require_memory_game") ?? 0),
								result: (int)(JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "require_memory_result") ?? 0)
							);
						isPreallocMemory = JSONUtil.NoExeption.GetBooleanFromJSON(jsonTable, "prealloc_memory") ?? false;
						isLoadMemory = JSONUtil.NoExeption.GetBooleanFromJSON(jsonTable, "load_memory") ?? false;
						settingUpdateTimeText = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "setting_update_time") ?? string.Empty;

						casinoAuthKey = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "casino_auth_key") ?? string.Empty;
						casinoMSHost = JSONUtil.NoExeption.GetStringFromJSON(jsonTable, "casino_ms_host") ?? string.Empty;

                        distkey = (uint)(JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "dist_key") ?? 0);
                        roomkey = (uint)(JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "room_key") ?? 0);
                        weekkey = (uint)(JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "week_key") ?? 0);
                        bootid = (uint)(JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "boot_id") ?? 0);
                        casinoGame = (uint)(JSONUtil.NoExeption.GetNumberFromJSON(jsonTable, "casino_game") ?? 0);
                    }
				}
				catch(System.Exception ex)
				{
					isSuccess = false;
				}
			}
			else
			{
				//不正な応答です
			}

			// The argument order must match ReceivePostLoginCallback exactly: casinoGame sits
			// between matchingID and matchingServerID, not beside the other casino values.
			receiver.Invoke(isSuccess, statusCode, nickname, region, characterAvatar, loginStatusCode, errorMessage, webViewURLText, playCount, matchingID, casinoGame, matchingServerID, gameModeNumber, equipCardData, systemMessage, recvPlayLog, recoveryData,
				reportCount, requireMemory, isPreallocMemory, isLoadMemory, settingUpdateTimeText, casinoAuthKey, casinoMSHost, distkey, roomkey, weekkey, bootid
			);
		}

		/// <summary>
		/// This parser has no empty check; Enum.Parse throws on null or empty text, and the catch
		/// returns Unknown.
		/// </summary>
		PostLoginStatusCode toLoginStatusCode(string str)
		{
			try
			{
				return (PostLoginStatusCode)System.Enum.Parse(typeof(PostLoginStatusCode), str);
			}
			catch
			{
				return PostLoginStatusCode.Unknown;
			}
		}
		ReceivePostLoginCallback receiver;
	}
}
