/*
 * Draws a score distribution chart on an AE composition played through an AuthController: a yellow
 * line of user counts, coloured bars and up/down arrow markers at the event borders, labels naming
 * the borders, and a marker for the player's own score. The constructor decides from the borders
 * whether the new or the old layout is used, then registers every part with priorities offset by
 * the caller's base priority. Start must then be called once to build everything, after which
 * SetYouPos moves only the player marker. Every horizontal position comes from getScorePosRaito as
 * a 0..1 ratio that is multiplied by bunpuBelfSec and used as a seek time on the part's timeline.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MJM.SequenceAuthController;
using DraveBex;
using AEWidget;
using AE;
using MJM.Event;
using AEU = DraveBex;

namespace MJM.BunpuGraph
{
	/// <summary>
	/// 分布グラフ.
	/// </summary>
	public class AdvancedBunpuGraph : IDisposable
	{
		/// <summary>
		/// Scale from a position ratio to a seek time: a ratio of 0.5 seeks to about 1.667 and a
		/// ratio of 1.0 to about 3.333.
		/// </summary>
		const float bunpuBelfSec = 10.0f / 3.0f;

		/// <summary>
		/// 全体分布　プライオリティ
		/// </summary>
		private enum Priority
		{
			/// <summary>
			/// Offsets that are added to basePriority in initAuthParam and drawGraph; the purple
			/// area is the lowest of the bars and You is the highest value overall.
			/// </summary>
			Base = 0,
			AreaPurple,
			AreaRed,
			AreaGreen,
			AreaBlue,
			AreaGray,
			Line,
			Waku,
			Graph,
			Arrow,
			You,
		}

		/// <summary>
		/// ボーダーの色.
		/// </summary>
		private enum BorderColor
		{
			/// <summary>
			/// setBorderArea compares the colours of neighbouring config entries so that the same
			/// bar is not requested twice in a row.
			/// </summary>
			PURPLE = 0,
			RED,
			GREEN,
			BLUE,
			GRAY,
		}

		/// <summary>
		/// ボーダーごとの表示設定.
		/// </summary>
		private class BorderDispConfig
		{
			/// <summary>
			/// 色.
			/// </summary>
			public readonly BorderColor borderColor;
			/// <summary>
			/// コンポジション名.
			/// </summary>
			public readonly string compName;
			/// <summary>
			/// 旧イベントで表示するかどうか.
			/// </summary>
			public readonly bool isDispOnOldEvent;

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			/// <param name="color"></param>
			/// <param name="comp"></param>
			/// <param name="isDispOnOldEvent"></param>
			public BorderDispConfig(BorderColor color, string comp, bool isDispOnOldEvent)
			{
				// Each config array holds one entry per border index; isDispOnOldEvent decides
				// whether that border's marker and label are shown when a border carries no
				// isDispBorderScore flag.
				this.borderColor = color;
				this.compName = comp;
				this.isDispOnOldEvent = isDispOnOldEvent;
			}
		}

		/// <summary>
		/// 分布データ.
		/// </summary>
		MJM.Event.EventScoreDistribution bunpuData;

		/// <summary>
		/// ボーダーデータ.
		/// </summary>
		MJM.Event.EventBorder[] eventBorders;

		/// <summary>
		/// あなたの情報.
		/// </summary>
		int youScore;
		/// <summary>
		/// あなたのスタイル.
		/// </summary>
		YouType youType;

		/// <summary>
		/// 基準プライオリティ.
		/// </summary>
		int basePriority;

		/// <summary>
		/// グラフ描画用フッテージ.
		/// </summary>
		AEWidget.Footage.GraphFootage graphFootage;

		/// <summary>
		/// 新しいイベント形式かどうか.
		/// </summary>
		readonly bool isNewEventMode;

		/// <summary>
		/// シーケンス制御.
		/// </summary>
		AuthController authController = new AuthController();
		/// <summary>
		/// メインシーケンス.
		/// </summary>
		AuthParam mainAuthParam = new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_GRAPH, (uint)Priority.Graph);
		/// <summary>
		/// 部品のシーケンス.
		/// </summary>
		readonly AuthParam[] partsAuthParams = new AuthParam[] {
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_YOU, (uint)Priority.You, AEU.WrapMode.Once, false, false),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_YOU_POS, (uint)Priority.You),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_UP, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_UP, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_UP, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_DOWN, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_DOWN, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_DOWN, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_GRAY, (uint)Priority.AreaGray, AEU.WrapMode.ClampForever, true, true),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_BLUE, (uint)Priority.AreaBlue, AEU.WrapMode.ClampForever, true, true),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_GREEN, (uint)Priority.AreaGreen, AEU.WrapMode.ClampForever, true, true),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_RED, (uint)Priority.AreaRed, AEU.WrapMode.ClampForever, true, true),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_PURPLE, (uint)Priority.AreaPurple, AEU.WrapMode.ClampForever, true, true),
		};
		/// <summary>
		/// ボーダーごとの表示設定.
		/// </summary>
		private readonly BorderDispConfig[] borderDispConfig = new BorderDispConfig[]
		{
			new BorderDispConfig(BorderColor.PURPLE, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_PURPLE,false),
			new BorderDispConfig(BorderColor.PURPLE, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_PURPLE,false),
			new BorderDispConfig(BorderColor.RED, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_RED,true),
			new BorderDispConfig(BorderColor.GREEN, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_GREEN,true),
			new BorderDispConfig(BorderColor.BLUE, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_BLUE,true),
			new BorderDispConfig(BorderColor.GRAY, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_GRAY,true),
		};

		/// <summary>
		/// ボーダーごとの表示設定（旧イベント）.
		/// </summary>
		private readonly BorderDispConfig[] borderDispConfigOld = new BorderDispConfig[]
		{
			new BorderDispConfig(BorderColor.PURPLE, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_PURPLE,false),
			new BorderDispConfig(BorderColor.PURPLE, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_PURPLE,false),
			new BorderDispConfig(BorderColor.RED, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_RED,true),
			new BorderDispConfig(BorderColor.GREEN, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_GREEN,true),
			new BorderDispConfig(BorderColor.BLUE, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_BLUE,true),
			new BorderDispConfig(BorderColor.BLUE, DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_BLUE,false),
		};

		/// <summary>
		/// ボーダー名のテキストレイヤー.
		/// </summary>
		private readonly string[] borderTextLayers = new string[]
		{
			"NEW_SET/PURPLE__TEXT",
			"NEW_SET/RED__TEXT",
			"NEW_SET/GREEN__TEXT",
			"NEW_SET/BLUE__TEXT",
			string.Empty,
			string.Empty,
		};

		/// <summary>
		/// ボーダー名のテキストレイヤー（旧イベント）.
		/// </summary>
		private readonly string[] borderTextLayersOld = new string[]
		{
			"OLD_SET/PURPLE__TEXT",
			"OLD_SET/RED__TEXT",
			"OLD_SET/GREEN__TEXT",
			string.Empty,
			string.Empty,
			string.Empty,
		};

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="bunpuData"></param>
		/// <param name="eventBroders"></param>
		/// <param name="yourScore"></param>
		/// <param name="youType"></param>
		/// <param name="priority"></param>
		/// <param name="fileSet"></param>
		/// <param name="screenManager"></param>
		public AdvancedBunpuGraph(MJM.Event.EventScoreDistribution bunpuData, MJM.Event.EventBorder[] eventBroders, int yousScore, YouType youType, int priority, AEAuthFileSet fileSet, AEAuthScreenManager screenManager = null)
		{
			// The values are only stored here for Start. The foreach below reads eventBroders, so
			// it must not be null, even though setBorderArea accepts null.
			this.bunpuData = bunpuData;
			this.eventBorders = eventBroders;
			this.youScore = yousScore;
			this.youType = youType;
			this.basePriority = priority;

			// 新しいイベント形式かどうかを判定
			int newEventBordersNum = 0;
			int oldEventBordersNum = 0;
			// A border counts as new-format when its isDispBorderScore flag is non-null.
			foreach (var border in eventBroders)
			{
				if (border.isDispBorderScore != null)
				{
					newEventBordersNum++;
				}
				else
				{
					oldEventBordersNum++;
				}
			}

			// New mode is chosen only when there is at least one border and every border is
			// flagged; a mix of the two, or an empty array, falls through to the old layout.
			if ((newEventBordersNum != 0) && (oldEventBordersNum == 0))
			{
				this.isNewEventMode = true;
			}
			else if ((newEventBordersNum == 0) && (oldEventBordersNum != 0))
			{
				this.isNewEventMode = false;
			}
			else
			{
				this.isNewEventMode = false;
			}

			//初期化1回目
			//2D
			this.initAuthParam(fileSet, screenManager);
		}

		/// <summary>
		/// プレイヤー認可用プレイヤーが必要なWidgetにプレイヤーを提供するプロパティ.
		/// </summary>
		public AEPlayer Player
		{
			get { return authController.authPlayer; }
		}

		/// <summary>
		/// ボーダーの表示設定情報を取得する.（旧イベントの場合は新しい情報が表示されないようにする）
		/// </summary>
		/// <returns></returns>
		private BorderDispConfig[] GetBorderDispConfig()
		{
			// Both configs have six entries, aligned with border indices 0..5. In the old set,
			// index 5 repeats blue and is marked not to show, so the sixth border gets neither its
			// own bar nor a config-driven marker.
			if (this.isNewEventMode)
			{
				return this.borderDispConfig;
			}
			else
			{
				return this.borderDispConfigOld;
			}
		}

		/// <summary>
		/// ボーダーのテキストレイヤー名を取得する.（旧イベントの場合は新しい情報が表示されないようにする）
		/// </summary>
		/// <returns></returns>
		private string[] GetBorderTextLayers()
		{
			// The new set holds four label paths and the old set holds three; the trailing empty
			// strings make setBorderName stop once those paths are used up.
			if (this.isNewEventMode)
			{
				return this.borderTextLayers;
			}
			else
			{
				return this.borderTextLayersOld;
			}
		}

		/// <summary>
		/// デストラクタ.
		/// </summary>
		public void Dispose()
		{
			authController.Dispose();
		}

		/// <summary>
		/// 開始.
		/// </summary>
		public void Start()
		{
			// The controller is started first because every later step reads
			// authController.authPlayer or requests parts from it. setBorderArea also switches the
			// NEW_SET and OLD_SET groups that setBorderName's label paths point into, and
			// getGraphFootage must run before drawGraph or no line is drawn.
			authController.Start();
			this.setBorderArea(bunpuData, eventBorders);
			this.setBorderName(eventBorders);
			this.setBunpuDate(bunpuData.updateTime);
			this.getGraphFootage();
			this.drawGraph(bunpuData);
			this.setYouType(youType, youScore, bunpuData);
		}

		/// <summary>
		/// あなたの位置を更新する.
		/// </summary>
		/// <param name="score"></param>
		/// <param name="type"></param>
		public void SetYouPos(int bestScore, YouType youType)
		{
			// Only the player marker is rebuilt, and setYouType reuses parts that already exist,
			// so this can be called repeatedly after Start.
			youScore = bestScore;
			this.youType = youType;
			this.setYouType(this.youType, youScore, bunpuData);
		}

		/// <summary>
		/// 認可のパラメーターを初期化する.
		/// </summary>
		/// <param name="fileSet"></param>
		/// <param name="screenManager"></param>
		private void initAuthParam(AEAuthFileSet fileSet, AEAuthScreenManager screenManager)
		{
			// Priorities are offset in place with +=, so this must run only once per instance; the
			// constructor is its only caller.
			mainAuthParam.priority += basePriority;
			for (int i = 0; i < partsAuthParams.Length; i++)
			{
				partsAuthParams[i].priority += basePriority;
			}
			authController.setAuthParams(fileSet, mainAuthParam, partsAuthParams, basePriority, screenManager);
		}

		/// <summary>
		/// boderの値を現在のスコアの0～1の範囲に変換
		/// </summary>
		/// <param name="bunpuData"></param>
		/// <param name="eventBorders"></param>
		private void setBorderArea(MJM.Event.EventScoreDistribution bunpuData, MJM.Event.EventBorder[] eventBorders)
		{
			// A null border array leaves the bars, the markers and the layout switch untouched.
			if (eventBorders == null)
			{
				return;
			}

			AEPlayer player = authController.authPlayer;

			// Exactly one of the NEW_SET and OLD_SET groups is left visible, matching the layout
			// chosen in the constructor.
			if (isNewEventMode)
			{
				//● 旧・新形式フラグの設定
				//  ・isDispBorderScore が null でないかどうか（新形式フラグ）
				//  ・新形式フラグが１つ立っていれば、　新形式に対応したメニューレイアウト
				//  ・新形式フラグが０であれば、　　　　旧形式に対応したメニューレイアウト
				// 新形式の場合、旧形式のコンポジションを非表示にする
				AEFunctions.SetVisibleLayerSwitch(player.composition, "NEW_SET", true);
				AEFunctions.SetVisibleLayerSwitch(player.composition, "OLD_SET", false);
			}
			else
			{
				// 旧形式の場合、新形式のコンポジションを非表示にする
				AEFunctions.SetVisibleLayerSwitch(player.composition, "NEW_SET", false);
				AEFunctions.SetVisibleLayerSwitch(player.composition, "OLD_SET", true);
			}

			// The counter tracks markers that were actually shown, not border indices, so skipped
			// borders do not break the up/down alternation.
			int markerCount = 0; //2個目以降は上下に向きなおす
			var borderDispConfig = GetBorderDispConfig();
			// Exactly six borders are read, so eventBorders must hold at least six entries; the
			// config array is indexed in step with it.
			for (int i = 0; i < 6; i++)
			{
				var c = borderDispConfig[i];

				float borderRatio = getScorePosRaito(eventBorders[i].borderScore, bunpuData);
				// A ratio of exactly 0 (a score at or below the first distribution boundary) or of
				// -1 (no usable distribution) draws no bar. The marker step further down does not
				// check the ratio at all.
				if (borderRatio > 0)
				{
					//ボーダー区切り線表示
					//同じ色は出さない
					if (i == 0 || c.borderColor != borderDispConfig[i - 1].borderColor)
					{
						// The colour is compared with the previous config entry, not with the
						// previous bar that was drawn, so in both configs index 1 repeats purple
						// and never draws its own bar. The bar is seeked to the border's ratio and
						// then snapped onto the graph layer.
						AEPlayer borderArea = authController.requestAuthParts(c.compName, string.Empty);
						if (borderArea != null)
						{
							borderArea.Seek(borderRatio * bunpuBelfSec);
						}
						authController.snapToAELayer(borderArea, "GRAPH/GRAPH__POS");
					}
				}

				// 新しい形式か、旧形式でボーダーマーカーを表示する設定になっているか
				if (eventBorders[i].isDispBorderScore != null)
				{
					//新しい形式
					if (eventBorders[i].isDispBorderScore != true)
					{
						//表示しない
						continue;
					}
				}
				else
				{
					//旧形式
					if (c.isDispOnOldEvent == false)
					{
						//表示しない
						continue;
					}
				}

				//ボーダーマーカー表示
				if (setBorderMarker((BorderName)i, eventBorders[i], borderRatio, markerCount))
				{
					//上下逆転しなくてはならないかもしれないので数える
					markerCount++;
				}
			}
		}

		/// <summary>
		/// ボーダーマーカーを表示する
		/// </summary>
		/// <param name="borderName"></param>
		/// <param name="border"></param>
		/// <param name="borderRatio"></param>
		/// <returns></returns>
		private bool setBorderMarker(BorderName borderName, MJM.Event.EventBorder border, float borderRatio, int markerCount)
		{
			string compName = string.Empty;
			// Even counts give an up arrow and odd counts a down arrow: the first, third and fifth
			// markers shown point up, and the second and fourth point down.
			if (markerCount % 2 == 0)
			{
				compName = DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_UP;
			}
			else
			{
				compName = DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_DOWN;
			}

			AEPlayer borderMarker = authController.requestAuthParts(compName, borderName.ToString());
			if (borderMarker != null)
			{
				borderMarker.Seek(borderRatio * bunpuBelfSec);
			}
			else
			{
				// A failed request returns false, so the caller does not count this marker and the
				// next shown marker keeps the same arrow direction.
				return false;
			}
			// borderMarker is only dereferenced once the request has returned a part.
			var bunpuFont = borderMarker.FindTextLayer("BUNPU__TEXT");
			if (bunpuFont != null)
			{
				// Scores are shown in tenths with one decimal place: a borderScore of 125 becomes
				// 12.5 and -30 becomes -3.0.
				string text = string.Format("{0:F1}", border.borderScore / 10.0f);
				// Zero and positive values get an explicit plus sign, so 125 is shown as +12.5 and
				// 0 as +0.0; negative values already carry their minus sign from the format.
				if (border.borderScore >= 0)
				{
					text = "+" + text; //+ 負数はつかないようだから自分でつける
				}
				bunpuFont.Text = text;
				bunpuFont.Layer.videoActive = true;
			}

			return true;
		}

		/// <summary>
		/// ボーダー名のテキストレイヤーにボーダー名を設定する.
		/// </summary>
		/// <param name="eventBorders"></param>
		private void setBorderName(MJM.Event.EventBorder[] eventBorders)
		{
			// Counts the labels written so far and selects the next free text layer, so labels are
			// packed into the layers in order rather than tied to the border index.
			int borderTextLayersCount = 0; // 表示するボーダー名の数

			// In old mode borderDispConfig[i] is read, and that array has six entries, so old mode
			// expects at most six borders.
			for (int i = 0; i < eventBorders.Length; i++)
			{

				// In new mode every border has a non-null flag, so only the borders flagged false
				// are skipped.
				if (isNewEventMode)
				{
					//● 旧・新形式フラグの設定
					//  ・isDispBorderScore が null でないかどうか（新形式フラグ）
					//  ・新形式フラグが１つ立っていれば、　新形式に対応したメニューレイアウト
					//  ・新形式フラグが０であれば、　　　　旧形式に対応したメニューレイアウト
					if (eventBorders[i].isDispBorderScore == false)
					{
						// 新形式 でしかもこのボーダーは無効である
						continue;
					}
				}
				else
				{
					// Old mode uses the per-index config: indices 0, 1 and 5 are skipped, which
					// leaves at most three borders for the three old label layers.
					var borderDispConfig = GetBorderDispConfig();
					if (borderDispConfig[i].isDispOnOldEvent == false)
					{
						// 旧形式 でしかもこのボーダーは表示しない設定になっている
						continue;
					}
				}

				//非表示レイヤーを死角にして表示されたポジションから飛んでくるのをなくす
				var borderTextLayers = GetBorderTextLayers();
				//最大表示数　これ以上はない
				if (borderTextLayersCount >= borderTextLayers.Length)
				{
					break;
				}
				//テキストが決まらぬものは表示しない
				if (string.IsNullOrEmpty(borderTextLayers[borderTextLayersCount]))
				{
					// The loop stops at the first empty path, so at most four labels are written
					// in new mode and three in old mode; any later borders are ignored.
					break;
				}

				//作成済みならば取得される
				AEWidget.Footage.FontFootage borderText = authController.authPlayer.FindTextLayerByPathByLayerNullCheck(borderTextLayers[borderTextLayersCount]);
				if (borderText == null)
				{
					// A missing text layer ends the loop instead of skipping that border, so no
					// later label is written either.
					break;
				}
				// The label wraps the border's own name in a fixed template.
				borderText.Text = string.Format("暫定{0}圏", eventBorders[i].name);

				//表示数をカウントアップ
				borderTextLayersCount++;
			}
		}

		/// <summary>
		/// 集計日時を設定する.
		/// </summary>
		/// <param name="sumDate"></param>
		private void setBunpuDate(DateTime sumDate)
		{
			// The date layer is cleared here; the formatted date string is returned to callers by
			// GetBunpuDateDispStr instead.
			AEWidget.Footage.FontFootage dateText = authController.authPlayer.FindTextLayer("DATE__TEXT");
			dateText.Text = string.Empty;
		}
		public string GetBunpuDateDispStr(DateTime sumDate)
		{
			// The date is written as year/month/day after a fixed prefix.
			return "データ集計日:" + sumDate.ToString("yyyy/MM/dd");
		}

		/// <summary>
		/// GraphFootageを取得する.
		/// </summary>
		private void getGraphFootage()
		{
			// The layer at GRAPH/GRAPH__POS is overridden with a drawable footage. The same path
			// is the snap target for bars, markers and the player position.
			ILayer graph = AEFunctions.FindLayerByPath(authController.authPlayer.composition, "GRAPH/GRAPH__POS");
			if (graph == null)
			{
				// If the layer is missing, graphFootage stays null and drawGraph draws nothing.
				return;
			}
			graphFootage = AEWidget.Footage.GraphFootage.Override(graph);
		}

		/// <summary>
		/// グラフを表示する.
		/// </summary>
		/// <param name="bunpuData"></param>
		private void drawGraph(MJM.Event.EventScoreDistribution bunpuData)
		{
			if (graphFootage == null)
			{
				return;
			}

			// userCount must have at least one element; its minimum and maximum set the vertical
			// scale.
			int max = bunpuData.userCount[0];
			int min = bunpuData.userCount[0];
			foreach (int num in bunpuData.userCount)
			{
				if (num > max)
				{
					max = num;
				}
				if (num < min)
				{
					min = num;
				}
			}
			int diff = max - min;
			// When all counts are equal, diff stays 0 and every point below is placed at height 0
			// rather than dividing by zero.
			if (diff <= 0)
			{
				diff = 0;
			}
			// After a leading origin point, the points are spaced evenly up to x=1. For counts [2,
			// 6, 4], min is 2 and diff is 4, so the points are (0,0), (0.33,0), (0.67,1) and
			// (1,0.5).
			float barScale = 1.0f / bunpuData.userCount.Length;
			float width = 0.0f;
			List<Vector2> graphPos = new List<Vector2>();
			graphPos.Add(new Vector2(0, 0));
			foreach (int num in bunpuData.userCount)
			{
				width += barScale;
				float height = 0.0f;
				if (diff > 0)
				{
					height = (float)(num - min) / (float)diff;
				}
				graphPos.Add(new Vector2(width, height));
			}

			// The previous line is cleared before the new one is added, so a redraw replaces the
			// old line instead of stacking on it.
			graphFootage.Clear();
			// graphPos always holds at least the origin, so this branch always runs.
			if (graphPos.Count != 0)
			{
				// The line is one unit wide, yellow, and drawn at the Line priority offset by
				// basePriority.
				graphFootage.AddLine(1.0f, Color.yellow, basePriority + (int)Priority.Line, graphPos.ToArray()); //2D
			}
		}

		/// <summary>
		/// あなたの位置を示すスタイルを変更する.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="bestScore"></param>
		private void setYouType(YouType type, int bestScore, MJM.Event.EventScoreDistribution bunpuData)
		{
			string youCompName = DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_YOU;
			string youPosComov = DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_YOU_POS;
			// A ratio below zero means the distribution cannot be used; together with
			// YouType.None, it removes both player parts instead of positioning them.
			float bunpuRatio = this.getScorePosRaito(bestScore, bunpuData);
			if (bunpuRatio < 0.0f || type == YouType.None)
			{
				//非表示にする
				authController.destroyAuthParts(youCompName, string.Empty);
				authController.destroyAuthParts(youPosComov, string.Empty);
				return;
			}

			// Existing parts are reused, so repeated SetYouPos calls move the marker instead of
			// creating a duplicate.
			AEPlayer youPlayer = authController.getAuthPartsPlayer(youCompName);
			if (youPlayer == null)
			{
				youPlayer = authController.requestAuthParts(youCompName, string.Empty);
			}
			// The YOU and ZANTEI layers are alternatives: You shows the first, Expect shows the
			// second, and any other non-None type leaves their visibility as it was.
			ILayer you = AEFunctions.FindLayerByPath(youPlayer.composition, "YOU");
			ILayer zantei = AEFunctions.FindLayerByPath(youPlayer.composition, "ZANTEI");
			if (type == YouType.You)
			{
				authController.setVisibleLayer(you, true);
				authController.setVisibleLayer(zantei, false);
			}
			else if (type == YouType.Expect)
			{
				authController.setVisibleLayer(you, false);
				authController.setVisibleLayer(zantei, true);
			}

			AEPlayer youPos = authController.getAuthPartsPlayer(youPosComov);
			if (youPos == null)
			{
				youPos = authController.requestAuthParts(youPosComov, string.Empty);
			}
			// The position part is seeked along its timeline by the ratio; for example, 0.625
			// seeks to about 2.083.
			youPos.Seek(bunpuRatio * bunpuBelfSec);
			// The position part is snapped to the graph first, and the style part is then attached
			// to its BUNPU_YOU__POS layer, so the label follows the seeked position.
			authController.snapToAELayer(youPos, "GRAPH/GRAPH__POS");
			authController.snapToAELayer(youPlayer, youPos, "BUNPU_YOU__POS");
		}

		/// <summary>
		/// 現在のスコアから分布に置けるバーのポジションを算出する.
		/// </summary>
		/// <param name="score"></param>
		/// <param name="bunpuData"></param>
		/// <returns></returns>
		private float getScorePosRaito(int score, MJM.Event.EventScoreDistribution bunpuData)
		{
			// Returns -1 when there are no distribution boundaries or when maxScore does not
			// exceed minScore; maxScore and minScore are used only for this check.
			if (bunpuData.border.Length == 0)
			{
				//分布が作られていない
				return -1;
			}
			float division = bunpuData.maxScore - bunpuData.minScore;
			if (division <= 0)
			{
				//正しくない
				return -1;
			}
			int temp = 0;
			// Finds the first boundary that is at or above the score.
			for (temp = 0; temp < bunpuData.border.Length; temp++)
			{
				if (score <= bunpuData.border[temp])
				{
					break;
				}
			}
			// A score at or below border[0] maps to 0, and a score above every boundary maps to 1.
			if (temp <= 0)//１以下
			{
				return 0.0f;
			}
			if (temp >= bunpuData.border.Length)//最後まで行っても実装されていない時
			{
				return 1.0f;
			}
			//current：区切った出口の距離
			float current = (float)temp / (float)bunpuData.border.Length;
			//さっきの記録とどれだけ離れているか（近似値）
			int next = bunpuData.border[temp] - bunpuData.border[temp - 1];
			//現在のスコアとbordarのスコアの近似値の差
			int last = score - bunpuData.border[temp - 1];
			// Equal neighbouring boundaries would divide by zero, so the start of the segment is
			// returned as it is.
			if (next <= 0)
			{
				return current;
			}
			// Linear interpolation inside the segment: with boundaries [100, 200, 300, 400] and a
			// score of 250, temp is 2, current is 0.5, next is 100 and last is 50, giving 0.5 +
			// 50/100/4 = 0.625.
			current += (float)last / (float)next / (float)bunpuData.border.Length;
			return current;
		}
	}
}
