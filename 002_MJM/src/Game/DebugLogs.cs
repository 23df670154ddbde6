/// <summary>デバッグコンソールへの出力（エンジンのログに書く）</summary>
public static class DebugConsole
{
	public static void Log(string message)
	{
		UnityEngine.Debug.Log(message);
	}
}

/// <summary>ログ出力</summary>
public static class LogOutput
{
	public static void LogErrorFormat(string format, params object[] args)
	{
		// The message is formatted before logging, so a placeholder with no matching argument
		// throws FormatException here and nothing is logged.
		UnityEngine.Debug.LogError(string.Format(format, args));
	}
}
