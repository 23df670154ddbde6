/**
 * @file   DownloadProgressChangeEvents.cs
 * @brief  ダウンロード/読み込みの進捗イベント
 */
using UnityEngine;
using MJM.Network;

namespace MJM.AssetBundleUtil {
	/// <summary>
	/// Raised by AssetBundleDownloader with overall progress from 0 to 1 in either mode. The value
	/// stays at or below 0.999 with the addon client, or 0.95 with WWW, until a successful write
	/// reports 1.0.
	/// </summary>
	public class DownloadProgressChangeEventArgs : System.EventArgs {

		/**
		 * @brief  ダウンロード方法
		 */
		private readonly DownloadMode m_mode;

		/**
		 * @brief  ファイル名
		 */
		private readonly string m_filename;

		/**
		 * @brief  ダウンロード進捗
		 */
		private readonly float m_progress;

		public DownloadProgressChangeEventArgs(DownloadMode in_mode, string in_filename, float in_progress) {
			this.m_mode = in_mode;
			this.m_filename = in_filename;
			this.m_progress = in_progress;
		}

		/**
		 * @brief  ダウンロード方法
		 */
		public DownloadMode Mode {
			get {
				return this.m_mode;
			}
		}

		/**
		 * @brief  ファイル名
		 */
		public string Filename {
			get {
				return this.m_filename;
			}
		}

		/**
		 * @brief  ダウンロード進捗
		 */
		public float Progress {
			get {
				return this.m_progress;
			}
		}
	}

	/// <summary>
	/// Raised once just before a request begins, in both modes, carrying the mode and the full
	/// remote path, so it marks addon downloads as well.
	/// </summary>
	public class WWWDownloadStartEventArgs : System.EventArgs {

		/**
		 * @brief  ダウンロード方法
		 */
		private readonly DownloadMode m_mode;

		/**
		 * @brief  ファイル名
		 */
		private readonly string m_filename;

		public WWWDownloadStartEventArgs(DownloadMode in_mode, string in_filename) {
			this.m_mode = in_mode;
			this.m_filename = in_filename;
		}

		/**
		 * @brief  ダウンロード方法
		 */
		public DownloadMode Mode {
			get {
				return this.m_mode;
			}
		}

		/**
		 * @brief  ファイル名
		 */
		public string Filename {
			get {
				return this.m_filename;
			}
		}
	}

	/// <summary>
	/// Raised only in addon mode, next to the combined progress event, with the raw values of each
	/// System.Net progress event: its integer percentage and the bytes received.
	/// </summary>
	public class AddonDownloadProgressChangeEventArgs : System.EventArgs {

		/**
		 * @brief  ファイル名
		 */
		private readonly string m_filename;

		/**
		 * @brief  ダウンロードの進捗
		 */
		private readonly int m_received_percentage;

		/**
		 * @brief  ダウンロード済みバイト数
		 */
		private readonly long m_received_bytes;

		public AddonDownloadProgressChangeEventArgs(string in_filename, int in_percentage, long in_bytes) {
			this.m_filename = in_filename;
			this.m_received_percentage = in_percentage;
			this.m_received_bytes = in_bytes;
		}

		/**
		 * @brief  ファイル名
		 */
		public string Filename {
			get {
				return this.m_filename;
			}
		}

		/**
		 * @brief  ダウンロードの進捗
		 */
		public int ReceivedPercentage {
			get {
				return this.m_received_percentage;
			}
		}

		/**
		 * @brief  ダウンロード済みバイト数
		 */
		public long ReceivedBytes {
			get {
				return this.m_received_bytes;
			}
		}
	}
}
