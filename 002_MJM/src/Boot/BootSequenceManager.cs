/*
 * Runs the app's first scene. Awake records the start time for the log writer, calls
 * HaiyamaSeed.Init and picks the server type from the saved login ID. Update skips one frame, then
 * loads the scene that exitSceneName returns and sets the static IsBoot flag. BootCheck lets code
 * in other scenes find out that this boot path never ran, and logs the call stack when it did not.
 */
using System.Text;
using System.Diagnostics;

namespace Boot
{
	public class BootSequenceManager : UnityEngine.MonoBehaviour
	{
		private const string logFileName = "BootLog_sample.log";

		/// <summary>
		/// Static, so it outlives the scene change; only Update sets it, and nothing in this class
		/// sets it back to false.
		/// </summary>
		public static bool IsBoot{ get; private set;}
		
		/// <summary>
		/// Update returns early once while this is false, so the scene load happens no earlier than
		/// the second Update.
		/// </summary>
		private bool isWaitOneFrame;


		/// <summary>
		/// The value is cast to int and used as the build index passed to LoadScene; subclasses
		/// override this to choose another scene.
		/// </summary>
		protected virtual MJM.SceneName exitSceneName()
		{
			return MJM.SceneName.Login;
		}

		public void Awake()
        {
			GlobalSceneManager.SetAwakeTime(System.DateTime.Now);
			MJM.PrjUtil.LogWriter.SetAwakeTime(GlobalSceneManager.AwakeTime);

			debugBootLog("Boot : Awake");
			setResolution();
			MJM.HaiyamaSeed.Init();


			//ブートではサーバーの設定のみ行う
			string loginID = MJM.Network.Settings.LoadLoginID();
			MJM.Network.Settings.UseServerType = MJM.Network.Settings.DecideServer(loginID, Regist.AccountData.AccountType.MJM_ID);
		}


		//Updateで遷移処理を行うなら,startの割り込みを防ぐためここに書く。
		public void Update()
		{
			if( !isWaitOneFrame )
			{
				isWaitOneFrame = true;
				return;
			}

			debugBootLog( string.Format("Boot::: ScreenSize :{0}x{1} (Fullscreen:{2})" ,UnityEngine.Screen.width , UnityEngine.Screen.height , UnityEngine.Screen.fullScreen ) );

			//ログインSceneへ
			UnityEngine.SceneManagement.SceneManager.LoadScene( (int)exitSceneName() );
			IsBoot = true;
		}

		void setResolution()
		{        
		}

		private static void debugBootLog( string message )
		{
			UnityEngine.Debug.Log( message );
		}

		/// <summary>
		/// BootとSceneと別々にLoadして起動した時、BootがLoadされていなかったことを確認してくれる。(launchパスを逃れた人)
		/// </summary>
		public static void BootCheck()
		{
			// Once boot has run this returns silently; otherwise it writes one line per stack
			// frame with method, type, file and line, where file and line are only filled when
			// debug symbols exist.
			if( IsBoot ){ return; }

			StringBuilder sb = new StringBuilder();
			sb.AppendLine( "Warning!:BootCheck is failed." );

			var trace = new StackTrace(true);// File name, Line numberを取得する。
			for( int i=0 ; i<trace.FrameCount ; ++i ){

			    var sf = trace.GetFrame(i);
			    string methodInfo = sf.GetMethod().ToString();
			    methodInfo += " " + sf.GetMethod().ReflectedType.ToString();
			    methodInfo += " " + sf.GetFileName();
			    methodInfo += " " + sf.GetFileLineNumber();

			    sb.AppendLine( methodInfo );
			}

			debugBootLog( sb.ToString() );
		}
	}
}//namespace Boot
