using System;
using System.Text;

/// <summary>
/// 処理や特定のシーケンスに掛かる時間を計測するクラス
/// 使用方法：
/// (0. OnApplicationStart と OnGameStart をゲームの適切な場所で呼ぶ)
/// 1.  TimeMeasurement.Begin を処理前に呼ぶ
/// 2.  TimeMeasurement.End を処理後に呼ぶ
/// 3.  計測値の最小・最大・平均値などは GetLogString やデバッガで取得できる
/// </summary>
public class TimeMeasurement
{
	/// <summary>
	/// Null until OnApplicationStart runs; every static accessor indexes this array, so calling
	/// them earlier throws.
	/// </summary>
	private static InnerMeasure[] measure_array;

	/// <summary>
	/// 計測インデックスとコメント
	/// 計測したいイベントごとにIDを追加する
	/// </summary>
	public enum PeriodID
	{
		/// <summary>
		/// 字牌打牌でずらす時間
		/// </summary>
		JI_DAHAI_DELAY,
		/// <summary>
		/// 字牌打牌での聴牌判定
		/// </summary>
		JI_DAHAI_SHANTEN,
		/// <summary>
		/// 字牌打牌でのサーバからの返事待ち
		/// </summary>
		JI_DAHAI_WAIT_RECV,
		/// <summary>
		/// 字牌打牌でのプレイヤーのアクション待ち
		/// </summary>
		JI_DAHAI_WAIT_ACT
	};

	public TimeMeasurement()
	{
	}


	private static InnerMeasure getMeasurementSet (PeriodID id)
	{
		// The enum value is used directly as the array index, so PeriodID members must stay
		// contiguous from 0.
		return measure_array[(int)id];
	}


	/// <summary>
	/// アプリケーションの開始時呼び出し
	/// </summary>
	public static void OnApplicationStart()
	{
		// One slot per PeriodID member, so adding an enum member sizes the table automatically.
		int num_of_table = System.Enum.GetValues(typeof(PeriodID)).Length;

		measure_array = new InnerMeasure[num_of_table];

		for (int i = 0; i < num_of_table; ++i )
		{
			measure_array[i] = new InnerMeasure();
		}
	}

	/// <summary>
	/// ゲーム開始時呼び出し
	/// </summary>
	public static void OnGameStart()
	{
		// Discards samples from the previous game so statistics cover only the current one.
		foreach (PeriodID id in System.Enum.GetValues(typeof(PeriodID)))
		{
			Reset(id);
		}
	}

	/// <summary>
	/// アプリケーションレジュームまたは中断時の呼び出し(シーンLoad時も含む)
	/// </summary>
	public static void OnApplicationPaused()
	{
		foreach (PeriodID id in System.Enum.GetValues(typeof(PeriodID)))
		{
			// Stops running stopwatches without recording a sample, since a pause would otherwise
			// inflate the elapsed time.
			Quit(id);
		}
	}

	/// <summary>
	/// ゲーム終了時の呼び出し
	/// </summary>
	public static void OnGameExit()
	{
		// The collected text is built but not output or returned here.
		StringBuilder builder = new StringBuilder();

		builder.AppendLine ("-----");

		foreach (PeriodID id in System.Enum.GetValues(typeof(PeriodID)))
		{
			string tmp = GetLogString(id);

			// Periods with no samples yield an empty string and are left out of the report.
			if (string.IsNullOrEmpty (tmp))
			{
				continue;
			}

			builder.AppendLine (tmp);
		}
	} 

	/// <summary>
	/// 時間計測を初期化する
	/// </summary>
	/// <param name="id">計測ID</param>
	public static void Reset(PeriodID id)
	{
		InnerMeasure impl = getMeasurementSet(id);

		if (impl != null)
		{
			impl.Reset();
		}
	}


	/// <summary>
	/// 時間計測を開始
	/// </summary>
	/// <param name="id">計測ID</param>
	public static void Begin(PeriodID id)
	{
		InnerMeasure impl = getMeasurementSet(id);

		if (impl != null)
		{
			// During recovery mode any running measurement is cancelled instead of started, so
			// replayed steps never produce samples.
			if (BribeVex.SpAPI.IsRecoveryMode ())
			{
				impl.Quit ();
			}
			else
			{
				impl.Begin ();
			}
		}
	}

	/// <summary>
	/// 時間計測を終了
	/// </summary>
	/// <param name="id">計測ID</param>
	public static void End(PeriodID id)
	{
		InnerMeasure impl = getMeasurementSet(id);

		if (impl != null)
		{
			// Same recovery rule as Begin: the pending measurement is dropped rather than
			// recorded.
			if (BribeVex.SpAPI.IsRecoveryMode ())
			{
				impl.Quit ();
			}
			else
			{
				impl.End ();
			}
		}
	}

	/// <summary>
	/// 時間計測をキャンセル(ゲームエンドなどで用いる)
	/// </summary>
	/// <param name="id">計測ID</param>
	public static void Quit(PeriodID id)
	{
		InnerMeasure impl = getMeasurementSet(id);

		if (impl != null)
		{
			impl.Quit();
		}
	}

	/// <summary>
	/// 計測中かどうか調べる
	/// </summary>
	/// <param name="id">計測ID</param>
	/// <returns>計測中true　でなければfalse</returns>
	public static bool IsRunning(PeriodID id)
	{
		InnerMeasure impl = getMeasurementSet(id);

		if (impl != null)
		{
			return impl.IsRunning;
		}

		return false;
	}

	public static string GetLogString(PeriodID id)
	{
		InnerMeasure impl = getMeasurementSet(id);

		if (impl != null)
		{
			string log = impl.GetLogString();

			if (!string.IsNullOrEmpty(log))
			{
				return string.Format("[{0}] {1}", id.ToString (), log);
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// 計測データを外部参照するためのクラス(当面はデバッガでのみ参照)
	/// </summary>
	public class MeasureStat
	{
		public int MinTime;
		public int MaxTime;
		public int TotalTime;
		public int LastTime;
		public int TotalCount;

		public int Average
		{
			get 
			{
				// Integer division truncates, e.g. total 10 over 3 samples gives 3; zero samples
				// give 0 instead of throwing.
				return this.TotalCount == 0 ? 0 : this.TotalTime / this.TotalCount;
			}
		}

		public void Reset()
		{
			// MinTime starts at int.MaxValue so the first sample always becomes the minimum.
			this.MinTime = int.MaxValue;
			this.MaxTime = 0;
			this.TotalTime = 0;
			this.LastTime = 0;
			this.TotalCount = 0;
		}
	}

	/// <summary>
	/// 計測データの参照
	/// </summary>
	/// <param name="id">計測ID</param>
	/// <param name="out_status">計測値</param>
	/// <returns>計測値が存在すれば true</returns>
	public static bool TryGetStatus(PeriodID id, out MeasureStat out_status)
	{
		// out_status is never null; on false it is a fresh zeroed instance. On true it is the live
		// stat object, so it keeps changing with later samples.
		out_status = new MeasureStat ();

		InnerMeasure impl = getMeasurementSet(id);

		if (impl != null && impl.Status.TotalCount > 0)
		{
			out_status = impl.Status;

			return true;
		}

		return false;
	}

	/// <summary>
	/// TimeMeasurementの計測処理
	/// </summary>
	public class InnerMeasure
	{
		/// <summary>
		/// StopWatchオブジェクト
		/// </summary>
		private System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

		/// <summary>
		/// 計測データ
		/// </summary>
		private MeasureStat stat = new MeasureStat();

		/// <summary>
		/// 所要時間の上限値(この値を超えたサンプルは無視する)
		/// </summary>
		private readonly int TIME_LIMIT_MSEC = 10000;

		public InnerMeasure()
		{
		}


		/// <summary>
		/// 計測データを外部から参照できるプロパティ
		/// </summary>
		public MeasureStat Status
		{
			get { return stat; }
		}

		public string GetLogString ()
		{
			if (stat.TotalCount == 0)
			{
				return string.Empty;
			}

			// TotalCount is checked above, so this division cannot be by zero.
			return string.Format ("(msec) avr:{0} min:{1} max:{2} last:{3} (Samples:{4})", stat.TotalTime / stat.TotalCount, stat.MinTime, stat.MaxTime, stat.LastTime,stat.TotalCount);
		}

		/// <summary>
		/// ストップウォッチ停止・リセット・サンプル破棄
		/// </summary>
		public void Reset()
		{
			stopWatch.Stop();              //ストップウォッチ停止
			stopWatch.Reset();             //ストップウォッチリセット
			stat.Reset();                  //サンプル破棄
		}

		/// <summary>
		/// 計測をスタート
		/// </summary>
		/// <param name="isForceStart">既に計測中でも開始</param>
		public void Begin(bool isForceStart = false)
		{
			// A second Begin while running is ignored by default, keeping the earlier start time;
			// pass isForceStart to restart.
			if (!isForceStart && stopWatch.IsRunning)
			{
				return;
			}

			stopWatch.Reset();              //ストップウォッチリセット
			stopWatch.Start();              //ストップウォッチスタート
		}

		/// <summary>
		/// 計測を終了
		/// </summary>
		public void End()
		{
			// End without a matching Begin records nothing.
			if (!stopWatch.IsRunning)
			{
				return;
			}

			stopWatch.Stop();               //ストップウォッチストップ

			long lng_time = stopWatch.ElapsedMilliseconds;

			//異常な時間間隔を除去
			if ( lng_time > TIME_LIMIT_MSEC )
			{
				return;
			}

			int int_time = (int)lng_time;

			//時間間隔を格納
			stat.LastTime = int_time;

			//最少値を求める
			if (int_time < stat.MinTime || stat.TotalCount == 0)
			{
				stat.MinTime = int_time;
			}

			//最大値を求める
			if (int_time > stat.MaxTime)
			{
				stat.MaxTime = int_time;
			}

			//合計時間を求める
			stat.TotalTime += int_time;

			//サンプル数を格納
			stat.TotalCount++;
		}

		/// <summary>
		/// 計測を終了（強制）
		/// </summary>
		public void Quit()
		{
			stopWatch.Stop();      //ストップウォッチストップ
		}

		/// <summary>
		/// 計測が走っているかどうか
		/// </summary>
		public bool IsRunning
		{
			get
			{
				return stopWatch.IsRunning;
			}
		}
	}
}
