/*
 * Holds static display helpers shared across screens. init builds a 1x1 black texture, and
 * dispLoading_OnGUI stretches it over the screen under an animated "Loading" label, so init must
 * run before the black background can appear. The rating helpers divide a raw rating by
 * RATING_FACTOR before comparing or printing it. The Is*Game and IsRule* checks read the current
 * game mode, or the replay's own flags during a replay, and every event check answers false
 * outside the default startup mode. The schedule helpers turn a special mode's start and end times
 * and reception hours into one line of Japanese text, and the notice helpers track whether menu
 * notice demos are loaded or running.
 */
using System;
using UnityEngine;
using BribeVex;

namespace MJM
{
	public static class DispUtil
	{
		/// <summary>
		/// Raw ratings are divided by this before any comparison or display, e.g. 160000000 becomes
		/// 1600.
		/// </summary>
		private static readonly int RATING_FACTOR = 100000;
		/// <summary>
		/// Display range for createRatingString: a scaled rating below 1300 or above 3000 is shown
		/// as that bound.
		/// </summary>
		private static readonly int RATING_MIN = 1300;
		private static readonly int RATING_MAX = 3000;
		/// <summary>
		/// A scaled rating is shown when it is at or above its border: 1600 for the local player
		/// and 1800 for an opponent, as checked in checkDispRating.
		/// </summary>
		private static readonly int MY_RATING_DISP_BORDER    = 1600;
		private static readonly int ENEMY_RATING_DISP_BORDER = 1800;

		/// <summary>
		/// Created once by init and marked DontDestroyOnLoad so it survives scene loads; while it
		/// is null, dispLoading_OnGUI skips the black background.
		/// </summary>
		private static Texture2D m_loading_bg_texture;
		/// <summary>
		/// Set by LoadNoticeSound after the notice sound effect is loaded and cleared by
		/// InitNoticeDemos, so the load happens at most once per reset.
		/// </summary>
		public static bool IsNoticeDemoSoundLoaded = false;

		public static void init()
		{
			createLoadingBackground_OnGUI();
		}

		private static void createLoadingBackground_OnGUI()
		{
			// The null check makes repeated init calls reuse the existing texture instead of
			// creating another.
			if (m_loading_bg_texture == null)
			{
				m_loading_bg_texture = new Texture2D(1, 1);
				UnityEngine.Object.DontDestroyOnLoad(m_loading_bg_texture);
				m_loading_bg_texture.name = "DispUtil.m_loading_bg_texture";
				// A single black pixel, which GUI.DrawTexture stretches to the given rect; Apply
				// uploads the pixel change so it becomes visible.
				m_loading_bg_texture.SetPixel(0, 0, Color.black);
				m_loading_bg_texture.Apply();
			}
		}

		/// <summary>
		/// Must be called from OnGUI because it uses GUI drawing calls; pass false to draw only the
		/// label over whatever is already on screen.
		/// </summary>
		public static void dispLoading_OnGUI(bool in_disp_black_screen = true)
		{
			if (in_disp_black_screen && m_loading_bg_texture != null)
			{
				float kMargin = 0f;	// 十分な余白を確保できない状況で調整するため、今は隙間を無くす。
				GUI.DrawTexture(new Rect(-kMargin, -kMargin, Screen.width + kMargin, Screen.height + kMargin), m_loading_bg_texture);
			}

			// GUI.skin is shared by every OnGUI caller, so the label font size is saved here and
			// restored at the end.
			int old_fontsize = GUI.skin.label.fontSize;
			int new_fontsize = 36;
			// The base size of 36 is scaled by the resolution scale, e.g. 72 at a scale of 2.
			GUI.skin.label.fontSize = (int)(new_fontsize * ScreenUtil.getResolutionScale());

			// The dot count cycles 0, 1, 2, 3 and steps every two frames, e.g. frame 10 gives
			// (10/2)%4 = 1 dot.
			int n_dot = (Time.frameCount / 2) % 4;
			string	loading_text = "Loading" + new string('.', n_dot) + " ";
			GUIStyle style = new GUIStyle(GUI.skin.label);
			// The size is measured on the three-dot text, so the rect stays fixed while the dot
			// count changes and shorter text leaves space at the right.
			Vector2 base_size = style.CalcSize(new GUIContent("Loading... "));
			// Anchors the label to the bottom right of the target layout, inset by the main view
			// margins and raised by half the gap between the bottom bar height and the unscaled
			// font size.
			Rect	loading_rect = new Rect
			{
				x = (int)(ScreenUtil.TARGET_WIDTH  - ScreenUtil.MAINVIEW_BASE_MARGINE_X - base_size.x),
				y = (int)(ScreenUtil.TARGET_HEIGHT - ScreenUtil.MAINVIEW_BASE_MARGINE_Y - base_size.y - (Global.BottomBar.BarHeight - new_fontsize) * 0.5f),
				width = (int)base_size.x,
				height = (int)base_size.y
			};

			// A black copy is drawn 3 pixels right and down first, so the normal text drawn over
			// it gets a drop shadow; the rich-text color tag sets the shadow colour.
			loading_rect.x += 3;
			loading_rect.y += 3;
			GUI.Label(loading_rect, "<color=black>" + loading_text + "</color>");

			// Moves the rect back before the foreground text is drawn.
			loading_rect.x -= 3;
			loading_rect.y -= 3;
			GUI.Label(loading_rect, loading_text);

      		GUI.skin.label.fontSize = old_fontsize;
		}

		/// <summary>
		/// Compares the scaled rating with the border for the local player or for an opponent, e.g.
		/// 170000000 gives 1700, which is shown for the local player but not for an opponent.
		/// </summary>
		public static bool checkDispRating(int in_rating_int, bool in_is_my_player = true)
		{
			int i = in_rating_int / RATING_FACTOR;
			if (in_is_my_player)
			{
				if (MY_RATING_DISP_BORDER <= i)
				{
					return true;
				}
			}
			else
			{
				if (ENEMY_RATING_DISP_BORDER <= i)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 段位数値から文字列を生成する.
		/// </summary>
		/// <returns>表示可能な段位文字列.</returns>
		/// <param name="in_rating_int">In rating int.</param>
		public static string createRatingString(int in_rating_int)
		{
			// Integer division drops the remainder, so 159999999 shows as 1599; the clamp then
			// turns 120000000 into 1300 and 350000000 into 3000.
			int i = in_rating_int / RATING_FACTOR;
			i = Mathf.Clamp(i, RATING_MIN, RATING_MAX);

			string ret = i.ToString();

			return ret;
		}

		public static bool IsRuleWithWareme()
		{
			// A replay decides from its own recorded rule; a live game counts if either the
			// inflation rule or the wareme rule is on.
			if (SpAPI.IsReplayGSE())
			{
				if (SpAPI.IsWaremeReplay())
				{
					return true;
				}
			}
			else
			{
				if (GameModeUtil.IsInflationRule()	// リーグで言うわれめ(要余剰点返却打点制限).
					|| GameModeUtil.IsWaremeRule())  // リーグで言う通しわれめ(要余剰点返却打点無し).
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True only in the default startup mode, outside replays, and when the current mode is one
		/// of the listed doubleup event modes; the other event checks below follow the same pattern
		/// with their own mode lists.
		/// </summary>
		public static bool IsDoubleUpGame()
		{
			if (DispConfig.getStartupMode() != DispConfig.StartupMode.DEFAULT)
			{
				return false;
			}
			if (SpAPI.IsReplayGSE())
			{
				return false;
			}

			switch (GameModeUtil.CurrentGameMode)
			{
				case GameMode.OfficialEventCDoubleupDoubleDora3Nin:
				case GameMode.OfficialEventCDoubleupAka2Mai3Nin:
				case GameMode.OfficialEventCDoubleupBakuDora3Nin:
				case GameMode.OfficialEventCDoubleupDoraZoushoku3Nin:
				case GameMode.OfficialEventCDoubleupInflation3Nin:
				case GameMode.OfficialEventCDoubleupTonpu:
				case GameMode.OfficialEventCDoubleupSanma:
					// Listed modes leave the switch and reach the true return; any other mode
					// returns false.
					break;
				default:
					return false;
			}

			return true;
		}

		public static bool IsGentenKoubouGame()
		{
			if (DispConfig.getStartupMode() != DispConfig.StartupMode.DEFAULT)
			{
				return false;
			}
			if (SpAPI.IsReplayGSE())
			{
				return false;
			}

			switch (GameModeUtil.CurrentGameMode)
			{
				case GameMode.OfficialEventCGentenKoubouTonpu:
				case GameMode.OfficialEventCGentenKoubouSanma:
					break;
				default:
					return false;
			}

			return true;
		}

		public static bool IsChipCompetitionGame()
		{
			if (DispConfig.getStartupMode() != DispConfig.StartupMode.DEFAULT)
			{
				return false;
			}
			if (SpAPI.IsReplayGSE())
			{
				return false;
			}

			switch (GameModeUtil.CurrentGameMode)
			{
				case GameMode.OfficialEventCChipCompetitionTonpu:
				case GameMode.OfficialEventCChipCompetitionSanma:
					break;
				default:
					return false;
			}

			return true;
		}

		public static bool IsIkkyokuGame()
		{
			if (DispConfig.getStartupMode() != DispConfig.StartupMode.DEFAULT)
			{
				return false;
			}
			if (SpAPI.IsReplayGSE())
			{
				return false;
			}

			switch (GameModeUtil.CurrentGameMode)
			{
				case GameMode.OfficialEventCIkkyokuDoubleDora4Nin:
				case GameMode.OfficialEventCIkkyokuDoubleDora3Nin:
				case GameMode.OfficialEventCIkkyokuAka2Mai4Nin:
				case GameMode.OfficialEventCIkkyokuAka2Mai3Nin:
				case GameMode.OfficialEventCIkkyokuBakuDora4Nin:
				case GameMode.OfficialEventCIkkyokuBakuDora3Nin:
				case GameMode.OfficialEventCIkkyoku4Nin:
				case GameMode.OfficialEventCIkkyoku3Nin:
					break;
				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike the event checks, this has no startup mode check: a replay uses its recorded rule
		/// and a live game uses the current mode's rule.
		/// </summary>
		public static bool IsRuleDoraZoushoku()
		{
			if (SpAPI.IsReplayGSE())
			{
				return SpAPI.IsDoraZoushokuReplay();
			}

			return GameModeUtil.IsDoraZoushokuRule();
		}

		public static bool IsYonkyokuGame()
		{
			if (DispConfig.getStartupMode() != DispConfig.StartupMode.DEFAULT)
			{
				return false;
			}
			if (SpAPI.IsReplayGSE())
			{
				return false;
			}

			switch (GameModeUtil.CurrentGameMode)
			{
				case GameMode.OfficialEventC4Kyokusen:
					break;
				default:
					return false;
			}

			return true;
		}

		public static bool IsSankyokuGame()
		{
			if (DispConfig.getStartupMode() != DispConfig.StartupMode.DEFAULT)
			{
				return false;
			}
			if (SpAPI.IsReplayGSE())
			{
				return false;
			}

			switch (GameModeUtil.CurrentGameMode)
			{
				case GameMode.OfficialEventC3Kyokusen:
					break;
				default:
					return false;
			}

			return true;
		}

		public static void InitNoticeDemos()
		{
			// Clearing the flag makes the next LoadNoticeSound call load the sound again; both
			// notice demos are then reset.
			IsNoticeDemoSoundLoaded = false;

			LeagueUtil.LeagueNotice.Init();
			Menu.TournamentResult.Notice.Init();
		}

		public static void LoadNoticeSound()
		{
			// Loads the sound only once until InitNoticeDemos clears the flag.
			if (IsNoticeDemoSoundLoaded) { return; }
			SoundManager.loadSceneSE(Sound.SoundDefines.NOTICE_SE_PATH);
			IsNoticeDemoSoundLoaded = true;
		}

		/// <summary>
		/// True while any of the three notice demos is running or a notice demo avatar is still
		/// downloading.
		/// </summary>
		public static bool IsMenuNoticeDemosBusy()
		{
			// デモ再生中の場合は表示しない
			if (   MJM.LeagueUtil.LeagueNotice.IsBusy
				|| Menu.LoginBonus.LoginBonusDemo.IsBusy
				|| Menu.TournamentResult.Notice.IsBusy)
			{
				return true;
			}

			if(global::MenuSequenceManager.IsNoticeDemoAvatarDownloading) 
				return true;

			return false;
		}

		/// <summary>
		/// Passes the special mode's start and end times and its weekday and holiday reception
		/// hours to the formatter below.
		/// </summary>
		public static string GetFormattedScheduleString(MJM.SpMode.SpecialModeData in_data)
		{
			return GetFormattedScheduleString(
				in_data.StartTime,
				in_data.EndTime,
				in_data.WeekdayOpenTime,
				in_data.WeekdayCloseTime,
				in_data.HolidayOpenTime,
				in_data.HolidayCloseTime);
		}

		private static string GetFormattedScheduleString(
			string StartTime,
			string EndTime,
			string WeekdayOpenTime,
			string WeekdayCloseTime,
			string HolidayOpenTime,
			string HolidayCloseTime)
		{
			// Start and end are each shown as month/day without leading zeros, followed by the
			// bracketed Japanese weekday mark.
			string str = String.Format("{0}～{1}",
				FormatScheduleTime(StartTime),
				FormatScheduleTime(EndTime));
			// If any of the four reception times is null or empty, only the date range is
			// returned, with no reception hours.
			if (String.IsNullOrEmpty(WeekdayOpenTime)) { return str; }
			if (String.IsNullOrEmpty(WeekdayCloseTime)) { return str; }
			if (String.IsNullOrEmpty(HolidayOpenTime)) { return str; }
			if (String.IsNullOrEmpty(HolidayCloseTime)) { return str; }
			str += "　受付時間：";
			// Identical weekday and holiday hours collapse into one range, e.g. 10:00 to 22:00 on
			// both days gives a single 10:00～22:00; otherwise both ranges are listed, weekday
			// first.
			if (WeekdayOpenTime == HolidayOpenTime && WeekdayCloseTime == HolidayCloseTime)
			{
				str += String.Format("{0}～{1}", WeekdayOpenTime, WeekdayCloseTime);
			}
			else
			{
				str += String.Format("平日 {0}～{1}　休日 {2}～{3}",
					WeekdayOpenTime, WeekdayCloseTime,
					HolidayOpenTime, HolidayCloseTime);
			}
			return str;
		}

		/// <summary>
		/// Any string that DateTime.TryParse rejects, including null or empty, yields a fixed dash
		/// placeholder in place of the date.
		/// </summary>
		private static string FormatScheduleTime(string in_string)
		{
			DateTime t;
			if (!DateTime.TryParse(in_string, out t))
			{
				return "-/-(-)";
			}
			return String.Format("{0}/{1}", t.Month, t.Day)
				+ GetDayOfWeekStrJP_Short(t.DayOfWeek);
		}

		private static string GetDayOfWeekStrJP_Short(DayOfWeek in_day_of_week)
		{
			switch (in_day_of_week)
			{
				case DayOfWeek.Sunday: return "(日)";
				case DayOfWeek.Monday: return "(月)";
				case DayOfWeek.Tuesday: return "(火)";
				case DayOfWeek.Wednesday: return "(水)";
				case DayOfWeek.Thursday: return "(木)";
				case DayOfWeek.Friday: return "(金)";
				case DayOfWeek.Saturday: return "(土)";
			}
			// Only reached for a value outside the seven named days.
			return string.Empty;
		}
	}

} // namespace MJM
