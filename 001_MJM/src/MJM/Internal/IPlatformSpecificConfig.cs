/*
 * Exposes read-only strings for the app title, full Japanese name, version and download URL.
 */
namespace MJM.Internal
{
	public interface IPlatformSpecificConfig
	{
		string AppTitle { get; }
		string AppNameFullJP { get; }
		string AppVersion { get; }
		string AppDownloadURL { get; }
	}
}
