// Stand-in for the Unity engine: Application (OpenURL stands for the browser: it loads the page or local file it is given) and Screen, pointing at folders under the working directory (or MJM_DATA_PATH) and at the project's Assets folder (data, streaming assets).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { Japanese = 22, English = 10, Unknown = 43 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        static string Root { get { return Environment.GetEnvironmentVariable("MJM_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "UnityData"); } }
        static string Dir(string sub) { var p = Path.Combine(Root, sub); Directory.CreateDirectory(p); return p; }
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string temporaryCachePath { get { return Dir("cache"); } }
        // The project's Assets folder (beside MJM.csproj, found from the working or the program's folder), as in the editor.
        public static string dataPath { get { return FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Dir("data"); } }
        static string FindAssets(string from)
        {
            for (var d = new DirectoryInfo(from); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "MJM.csproj")) && Directory.Exists(Path.Combine(d.FullName, "Assets"))) return Path.Combine(d.FullName, "Assets");
            return null;
        }
        // The assets shipped with the game, in Assets/StreamingAssets, as in the editor.
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>
        /// Always the Windows player here, whatever the host, unlike Unity, which reports the
        /// platform the game actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = 60;
        /// <summary>
        /// A fixed string here, where Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string productName { get { return "MJM"; } }
        public static string companyName { get { return "MJM"; } }
        public static string identifier { get { return "jp.mjm"; } }
        public static string bundleIdentifier { get { return identifier; } }
        /// <summary>
        /// Always Japanese here, while Unity reports the language of the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
        /// <summary>
        /// Always reachable by local network here, while Unity reports the device's real connection
        /// state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static bool isLoadingLevel { get { return false; } }
        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static bool quitRequested { get; private set; }
        public static event Action quitting;
        /// <summary>As the engine does: OnApplicationQuit goes to every live behaviour; a CancelQuit there keeps the application running.</summary>
        public static void Quit()
        {
            quitRequested = true;
            foreach (var go in GameObject.All.ToArray())
                foreach (var c in go.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b != null && !b.destroyed && b.awoken) b.CallMessage("OnApplicationQuit");
                }
            if (quitRequested && quitting != null) quitting();
        }
        public static void CancelQuit() { quitRequested = false; }
        // The browser's stand-in: prints the URL, and loads a web page in the background, printing what the server answered,
        // or a local file (a path or a file: URL), printing its title.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            Uri file;
            if (Uri.TryCreate(url, UriKind.Absolute, out file) && file.IsFile)
            {
                try { Debug.Log("Browser: file " + Title(File.ReadAllText(file.LocalPath)) + " (" + url + ")"); }
                catch (Exception e) { Debug.Log("Browser: " + e.Message + " (" + url + ")"); }
                return;
            }
            if (!url.StartsWith("http://") && !url.StartsWith("https://")) return;
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    using (var http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                    using (var page = await http.GetAsync(url))
                    {
                        var text = await page.Content.ReadAsStringAsync();
                        Debug.Log("Browser: " + (int)page.StatusCode + " " + page.ReasonPhrase + " " + Title(text) + " (" + url + ")");
                    }
                }
                catch (Exception e) { Debug.Log("Browser: " + e.Message + " (" + url + ")"); }
            });
        }
        static string Title(string page) { return System.Text.RegularExpressions.Regex.Match(page, "<title>(.*?)</title>").Groups[1].Value; }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static void LoadLevelAdditive(string name) { SceneManagement.SceneManager.LoadScene(name, SceneManagement.LoadSceneMode.Additive); }
        public static void LoadLevelAdditive(int index) { SceneManagement.SceneManager.LoadScene(index, SceneManagement.LoadSceneMode.Additive); }
        public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index, SceneManagement.LoadSceneMode.Additive); }
        /// <summary>
        /// Does nothing here, while a Unity web build calls the named script function on the page.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args) { }
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public struct Resolution { public int width; public int height; public int refreshRate; }

    public static class Screen
    {
        public static int width { get; private set; } = 1136;
        public static int height { get; private set; } = 640;
        public static bool fullScreen { get; set; }
        public static float dpi { get { return 96f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static int sleepTimeout { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
        /// <summary>
        /// The new size shows in width and height at once here, while Unity switches the resolution
        /// only when the current frame has finished.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
}
