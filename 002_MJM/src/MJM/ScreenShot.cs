using UnityEngine;

namespace MJM
{
    /// <summary>
    /// Every method is empty: Capture and Delete do nothing, and Save and ExistCaptureFile always
    /// return true.
    /// </summary>
    public class ScreenShot
    {
		/// <summary>ファイル名</summary>
		string fileName = string.Empty;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="fileName">撮影したファイルの名前</param>
		public ScreenShot( string fileName )
        {
            this.fileName = fileName;
        }

#region MJMでのみ使うメソッドはMJM.Debugのものに統一する
        /// <summary>
		/// スクリーンを撮影する。
		/// </summary>
		public void Capture()
		{
		}

		/// <summary>
		/// ファイルを保存する。
		/// </summary>
		public bool Save()
        {
            return true;
        }

		/// <summary>
		/// ファイルが存在しているかどうかを返す
		/// </summary>
		/// <returns>ファイルが存在しているかどうか</returns>
		public bool ExistCaptureFile()
        {
            return true;
        }

		/// <summary>
		/// 撮影したファイルを削除する
		/// </summary>
		public void DeleteCaptureFile()
		{
		}
#endregion
    }
}
