/*
 * Draws a score distribution chart through an AuthController: a yellow line of user counts,
 * coloured bars at the event borders, arrow markers with signed scores for some borders, border
 * name labels, and a marker for the player's score. The constructor stores the data and registers
 * the parts with priorities offset by the base priority. Start builds every element once, and
 * SetYouPos later moves only the player marker. Horizontal positions come from getScorePosRaito as
 * a 0..1 ratio, which is multiplied by bunpuBelfSec to give a seek time. Which borders get bars,
 * markers and labels is fixed by index through the borderColors and borderTextLayers tables and a
 * switch on BorderName.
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
	public class BunpuGraph : IDisposable
	{
		/// <summary>
		/// Scale from a ratio to a seek time: a ratio of 1.0 seeks to about 3.333 and 0.25 to about
		/// 0.833.
		/// </summary>
		const float bunpuBelfSec = 10.0f / 3.0f;

		/// <summary>
		/// 全体分布　プライオリティ
		/// </summary>
		private enum Priority
		{
			/// <summary>
			/// Offsets that are added to basePriority when parts are registered and when the line
			/// is drawn; the bars sit below Line, and the arrows and the player marker sit above
			/// it.
			/// </summary>
			Base = 0,
			AreaPurple,
			AreaRed,
			AreaGreen,
			AreaBlue,
			Line,
			Waku,
			Graph,
			Arrow,
			You,
		}

		/// <summary>
		/// 分布データ.
		/// </summary>
		MJM.Event.EventScoreDistribution bunpuData;

		/// <summary>
		/// ボーダーデータ.
		/// </summary>
		MJM.Event.EventBorder[] eventBroders;

		/// <summary>
		/// あなたの情報.
		int youScore;
		/// <summary>
		/// あなたのスタイル.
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
		/// シーケンス制御.
		/// </summary>
		AuthController authController = new AuthController();
		/// <summary>
		/// メインシーケンス.
		/// </summary>
		AuthParam mainAuthParam = new AuthParam(DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_GRAPH, (uint)Priority.Graph);
		/// 部品のシーケンス.
		AuthParam[] partsAuthParams = new AuthParam[] {
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_YOU, (uint)Priority.You, AEU.WrapMode.Once, false, false),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_YOU_POS, (uint)Priority.You),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_UP, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_UP, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_UP, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_DOWN, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_DOWN, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_DOWN, (uint)Priority.Arrow),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_BLUE, (uint)Priority.AreaBlue, AEU.WrapMode.ClampForever, true, true),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_GREEN, (uint)Priority.AreaGreen, AEU.WrapMode.ClampForever, true, true),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_RED, (uint)Priority.AreaRed, AEU.WrapMode.ClampForever, true, true),
			new AuthParam (DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_PURPLE, (uint)Priority.AreaPurple, AEU.WrapMode.ClampForever, true, true)
		};

		/// <summary>
		/// ボーダーの色.
		/// </summary>
		private readonly string[] borderColors = new string[] {
			DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_PURPLE,
			string.Empty,
			DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_RED,
			DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_GREEN,
			DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_BAR_BLUE,
			string.Empty,
		};

		/// <summary>
		/// ボーダー名のテキストレイヤー.
		/// </summary>
		private readonly string[] borderTextLayers = new string[] {
			string.Empty,
			string.Empty,
			"PURPLE__TEXT",
			"RED__TEXT",
			"GREEN__TEXT",
			string.Empty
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
		public BunpuGraph(MJM.Event.EventScoreDistribution bunpuData, MJM.Event.EventBorder[] eventBroders, int yousScore, YouType youType, int priority, AEAuthFileSet fileSet, AEAuthScreenManager screenManager = null)
		{
			// Nothing is drawn here; initAuthParam only registers the parts for Start to use.
			this.bunpuData = bunpuData;
			this.eventBroders = eventBroders;
			this.youScore = yousScore;
			this.youType = youType;
			this.basePriority = priority;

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
			// The controller is started first so that the later steps have a player to search and
			// parts to request; getGraphFootage must run before drawGraph or no line is drawn.
			authController.Start();
			this.setBorderArea(bunpuData, eventBroders);
			this.setBorderName(eventBroders);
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
			// Updates the stored values and rebuilds only the player marker, reusing the parts
			// that already exist.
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
			// Priorities are offset in place with +=, so this runs once per instance, from the
			// constructor.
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
		/// <param name="eventBroders"></param>
		private void setBorderArea(MJM.Event.EventScoreDistribution bunpuData, MJM.Event.EventBorder[] eventBroders)
		{
			// A null array skips the bars and markers; setBorderName checks for null separately.
			if (eventBroders == null)
			{
				return;
			}

			// Six ratios are always computed, so eventBroders needs at least six entries.
			float[] borderRatio = new float[6];
			for (int i = 0; i < borderRatio.Length; i++)
			{
				borderRatio[i] = this.getScorePosRaito(eventBroders[i].borderScore, bunpuData);
			}

			for (int i = 0; i < borderRatio.Length; i++)
			{
				// A ratio of -1 means the distribution cannot be used; a ratio of 0 still draws at
				// the left edge.
				if (borderRatio[i] < 0)
				{
					continue;
				}
				// Indices 1 and 5 have no bar composition, so they get neither a bar nor a marker.
				if (borderColors[i] == string.Empty)
				{
					continue;
				}

				AEPlayer borderArea = authController.requestAuthParts(borderColors[i], string.Empty);
				if (borderArea != null)
				{
					borderArea.Seek(borderRatio[i] * bunpuBelfSec);
				}
				// The bar is snapped onto the graph layer after seeking, so it lands at the
				// border's position.
				authController.snapToAELayer(borderArea, "GRAPH/GRAPH__POS");

				// A marker is only attempted for a border whose bar was requested; setBorderMarker
				// then filters by BorderName.
				this.setBorderMarker((BorderName)i, eventBroders[i], borderRatio[i]);
			}
		}

		/// <summary>
		/// ボーダーマーカーを表示する
		/// </summary>
		/// <param name="borderName"></param>
		/// <param name="border"></param>
		/// <param name="borderRatio"></param>
		private void setBorderMarker(BorderName borderName, MJM.Event.EventBorder border, float borderRatio)
		{
			string compName = string.Empty;
			// Only King and Dog get an up arrow and only Man gets a down arrow; every other value,
			// including unlisted ones through default, returns without a marker.
			switch (borderName)
			{
				case BorderName.God:
				case BorderName.RankIn:
				case BorderName.Entry:
				default:
					//表示しないボーダー
					return;
				case BorderName.King:
				case BorderName.Dog:
					compName = DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_UP;
					break;
				case BorderName.Man:
					compName = DraveBex.FileSets.EVENT.EVENT_SEISEKI.CompList.BUNPU_ARROW_DOWN;
					break;
			}

			AEPlayer borderMarker = authController.requestAuthParts(compName, borderName.ToString());
			if (borderMarker != null)
			{
				borderMarker.Seek(borderRatio * bunpuBelfSec);
			}
			else
			{
				// If no part is returned, neither a marker nor its text is shown.
				return;
			}
			// borderMarker is only dereferenced once the request has returned a part.
			var bunpuFont = borderMarker.FindTextLayer("BUNPU__TEXT");
			if (bunpuFont != null)
			{
				// Scores are shown in tenths: 125 becomes +12.5 and -30 becomes -3.0, and the plus
				// sign is added for zero and positive values.
				string text = string.Format("{0:F1}", border.borderScore / 10.0f);
				if (border.borderScore >= 0)
				{
					text = "+" + text; //+ 負数はつかないようだから自分でつける
				}
				bunpuFont.Text = text;
				bunpuFont.Layer.videoActive = true;
			}
		}

		/// <summary>
		/// ボーダー名のテキストレイヤーにボーダー名を設定する.
		/// </summary>
		/// <param name="eventBorders"></param>
		private void setBorderName(MJM.Event.EventBorder[] eventBorders)
		{
			// Labels are index-aligned: border i writes to borderTextLayers[i], so only indices 2,
			// 3 and 4 get a label, and at most six borders are expected.
			if (eventBorders == null)
			{
				return;
			}

			for (int i = 0; i < eventBorders.Length; i++)
			{
				//非表示レイヤーを死角にして表示されたポジションから飛んでくるのをなくす
				string layerPath = borderTextLayers[i];
				if (layerPath == string.Empty)
				{
					//テキストが決まらぬものは表示しない
					continue;
				}
				// The result is written without a null check, so each named text layer is expected
				// to exist in the composition.
				AEWidget.Footage.FontFootage borderText = authController.authPlayer.FindTextLayer(layerPath);
				borderText.Text = string.Format("暫定{0}圏", eventBorders[i].name);
			}
		}

		/// <summary>
		/// 集計日時を設定する.
		/// </summary>
		/// <param name="sumDate"></param>
		private void setBunpuDate(DateTime sumDate)
		{
			AEWidget.Footage.FontFootage dateText = authController.authPlayer.FindTextLayer("DATE__TEXT");
			// The date is written as year/month/day after a fixed prefix.
			dateText.Text = "データ集計日:" + sumDate.ToString("yyyy/MM/dd");
		}

		/// <summary>
		/// GraphFootageを取得する.
		/// </summary>
		private void getGraphFootage()
		{
			// GRAPH/GRAPH__POS is also the snap target for the bars and the player position; if
			// the layer is missing, graphFootage stays null and no line is drawn.
			ILayer graph = AEFunctions.FindLayerByPath(authController.authPlayer.composition, "GRAPH/GRAPH__POS");
			if (graph == null)
			{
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

			// At least one count is required; the minimum and maximum set the vertical scale.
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
			// Equal counts give a diff of 0, and every point is then placed at height 0 instead of
			// dividing by zero.
			if (diff <= 0)
			{
				diff = 0;
			}
			// x advances by 1/n from an origin point: three counts give x = 0, 0.33, 0.67 and 1,
			// and counts [2, 6, 4] give heights 0, 0, 1 and 0.5.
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

			// The old line is cleared first, so a redraw replaces it.
			graphFootage.Clear();
			if (graphPos.Count != 0)
			{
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
			float bunpuRatio = this.getScorePosRaito(bestScore, bunpuData);
			// A negative ratio or YouType.None removes both player parts.
			if (bunpuRatio < 0.0f || type == YouType.None)
			{
				//非表示にする
				authController.destroyAuthParts(youCompName, string.Empty);
				authController.destroyAuthParts(youPosComov, string.Empty);
				return;
			}

			// Existing parts are reused, so SetYouPos moves the marker instead of adding another
			// one.
			AEPlayer youPlayer = authController.getAuthPartsPlayer(youCompName);
			if (youPlayer == null)
			{
				youPlayer = authController.requestAuthParts(youCompName, string.Empty);
			}
			ILayer you = AEFunctions.FindLayerByPath(youPlayer.composition, "YOU");
			ILayer zantei = AEFunctions.FindLayerByPath(youPlayer.composition, "ZANTEI");
			// You shows the YOU layer and Expect shows the ZANTEI layer; any other type keeps the
			// current visibility.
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
			youPos.Seek(bunpuRatio * bunpuBelfSec);
			// The position part is snapped to the graph, and the style part is then attached to
			// its BUNPU_YOU__POS layer so it follows the seek.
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
			// Returns -1 when no boundaries exist or when maxScore does not exceed minScore.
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
			// Stops at the first boundary that is not below the score; for example, boundaries
			// [10, 20, 40] and a score of 30 stop at index 2.
			for (temp = 0; temp < bunpuData.border.Length; temp++)
			{
				if (score <= bunpuData.border[temp])
				{
					break;
				}
			}
			// Scores at or below border[0] map to 0, and scores above all boundaries map to 1.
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
			// Equal neighbouring boundaries return the start of the segment, which avoids dividing
			// by zero.
			if (next <= 0)
			{
				return current;
			}
			// Continuing the example: current is 2/3, next is 20 and last is 10, so the result is
			// 0.667 + 10/20/3 = 0.833.
			current += (float)last / (float)next / (float)bunpuData.border.Length;
			return current;
		}
	}
}
