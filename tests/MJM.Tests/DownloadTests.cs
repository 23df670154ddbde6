using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DLFileList;
using MJM.Delivery;
using MJM.Network;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The online add-on list and its file, fetched by the client's downloaders from the server stand-in's add-on folder.</summary>
    public class DownloadTests : EngineTest
    {
        /// <summary>
        /// Static initializers run in textual order, so this path is set before StartServer (called
        /// by serverUrl's initializer) reads it; declared after serverUrl it would still be null
        /// when the server starts.
        /// </summary>
        static readonly string addonFolder = Path.Combine(Path.GetTempPath(), "mjm-tests-addons");
        static readonly string serverUrl = StartServer();

        /// <summary>
        /// Deleting any folder left by an earlier run and creating it anew leaves exactly one file
        /// in it: the a.addon copied from the stubs next to the data path. The returned URL is
        /// whatever LoginTests.StartServer gives for a server started with --addons and this
        /// folder.
        /// </summary>
        static string StartServer()
        {
            if (Directory.Exists(addonFolder)) Directory.Delete(addonFolder, true);
            Directory.CreateDirectory(addonFolder);
            File.Copy(Path.Combine(Application.dataPath, "..", "stubs", "GameServer", "Addons", "a.addon"), Path.Combine(addonFolder, "a.addon"));
            return LoginTests.StartServer("--addons", addonFolder);
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so this setup runs before every test and
        /// undoes what the one before it downloaded.
        /// </summary>
        public DownloadTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            new GameObject("Global").AddComponent<GlobalSceneManager>();
            if (Directory.Exists(DeliveryFileSettings.DLResourcesPath)) Directory.Delete(DeliveryFileSettings.DLResourcesPath, true);
            Manager.Reset();
        }

        [Fact]
        public void TheListedAddonIsDownloadedAndChecked()
        {
            // The file list is fetched first, and the resource downloader below is only built
            // after this list has finished without error.
            var list = new DLFileListDownloader(new List<DLFileListDownloader.ReqArgs> { new DLFileListDownloader.ReqArgs(Util.GetOnlineAddonDLFileListURL(), Util.GetOnlineAddonDLFileListFullPath()) });
            LoginTests.Wait(() => list.IsFinished);
            Assert.False(list.IsError);

            var resources = new DLFileListResourceDownloader(new List<DLFileListResourceDownloader.ReqArgs> { Util.CreateDLFileListResourceDownloaderReqArgs(Defines.FileListID.OnlineAddon) }, null);
            LoginTests.Wait(() => resources.IsFinished);
            // The resource download must have ended its task and marked the OnlineAddon list
            // Completed. Exactly one a*.addon file must then sit in the add-on base path, byte for
            // byte equal to the file the server was given.
            Assert.True(resources.IsTaskEnd);
            Assert.Equal(Manager.LocalStatus.Completed, Manager.GetLocalStatus(Defines.FileListID.OnlineAddon));
            string[] kept = Directory.GetFiles(DeliveryFileSettings.Addon.BasePath, "a*.addon");
            Assert.Single(kept);
            Assert.Equal(File.ReadAllBytes(Path.Combine(addonFolder, "a.addon")), File.ReadAllBytes(kept[0]));
        }

        /// <summary>A list that the server doesn't send within the request's time-out is a failed download.</summary>
        [Fact]
        public void AListNotSentInTimeIsAnError()
        {
            // Port 0 lets the OS choose a free port. The listener is started but never accepts, so
            // the client can connect but never gets a response; the request can only end through
            // its one-second time-out.
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/list";
                var list = new DLFileListDownloader(new List<DLFileListDownloader.ReqArgs> { new DLFileListDownloader.ReqArgs(url, Util.GetOnlineAddonDLFileListFullPath(), false, TimeSpan.FromSeconds(1)) });
                LoginTests.Wait(() => list.IsFinished);
                // A request that finishes because of its time-out must report IsError.
                Assert.True(list.IsError);
            }
            finally { silent.Stop(); }
        }

        /// <summary>A texture whose download goes on past the first second is not ready until it ends (here a time-out, an error).</summary>
        [Fact]
        public void ATextureStillDownloadingIsNotReportedLoaded()
        {
            var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                // The texture has a two-second time-out against the silent listener. While the 150
                // frames below run it is still waiting, so IsReady must be false. Once the
                // time-out ends it, the texture is ready with InvalidImage as its error and no
                // Texture.
                var texture = new AsyncTexture.WWWTexture("http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/image.png", TimeSpan.FromSeconds(2));
                EngineLoop.Run(150);
                Assert.False(texture.IsReady);
                LoginTests.Wait(() => texture.IsReady);
                Assert.Equal(AsyncTexture.AsyncError.InvalidImage, texture.Error);
                Assert.Null(texture.Texture);
            }
            finally { silent.Stop(); }
        }

        /// <summary>
        /// A list loader disposed while its bundle still loads (its screen closed early) leaves no bundle loaded: the
        /// bundle loader that its stopped task started is found among the running routines, as the task holds it.
        /// </summary>
        [Fact]
        public void AListLoaderDisposedWhileLoadingLeavesNoBundleLoaded()
        {
            // ZipFile.Open in Create mode fails on an existing file, so a list.unity3d left by an
            // earlier run is deleted first; File.Delete does nothing if the file is missing.
            string cache = Path.Combine(Path.GetTempPath(), "mjm-tests-lists");
            Directory.CreateDirectory(cache);
            File.Delete(Path.Combine(cache, "list.unity3d"));
            // The bundle file is a zip with one entry, list.txt, whose text is "1,list".
            using (var zip = System.IO.Compression.ZipFile.Open(Path.Combine(cache, "list.unity3d"), System.IO.Compression.ZipArchiveMode.Create))
            using (var entry = new StreamWriter(zip.CreateEntry("list.txt").Open())) entry.Write("1,list");

            // The loader has started loading as soon as it is built: its task is already among the
            // running coroutines, and IsLoading is true.
            var loader = new MJM.AssetBundleUtil.AssetBundleListLoader("list.unity3d", "list", cache, TimeSpan.FromSeconds(5));
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // Reads the private static self of CoroutineBeh, then that object's private coroutines
            // list, and takes each coroutine's root. Single keeps the one root whose type is
            // declared inside AssetBundleListLoader, and throws if there is none or more than one.
            var task = ((System.Collections.IList)typeof(MonoBehaviour).GetField("coroutines", flags).GetValue(typeof(CoroutineBeh).GetField("self", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)))
                .Cast<object>().Select(c => typeof(Coroutine).GetField("root", flags).GetValue(c))
                .Single(root => root.GetType().DeclaringType == typeof(MJM.AssetBundleUtil.AssetBundleListLoader));
            // The task holds its bundle loader in its only field whose type is named
            // AssetBundleLoader. Taking a reference to it now lets the test check that loader
            // after the list loader is gone.
            object bundleLoader = task.GetType().GetFields(flags).Single(f => f.FieldType.Name == "AssetBundleLoader").GetValue(task);
            Assert.True(loader.IsLoading);

            // The loader is disposed while its bundle is still loading. After 30 more frames, the
            // bundle loader that was captured above must report no loaded asset.
            loader.Dispose();
            EngineLoop.Run(30);
            Assert.True((AssetBundle)bundleLoader.GetType().GetProperty("LoadedAsset").GetValue(bundleLoader) == null);
        }

        /// <summary>
        /// A delivery download list whose request fails (no server at the address) is asked for again, and the list of
        /// the next answer is kept.
        /// </summary>
        [Fact]
        public void AFailedDeliveryListIsAskedForAgain()
        {
            // The static manager field is emptied so that the boot below runs with no manager
            // already in place.
            typeof(GlobalSceneManager).GetField("deliveryFileManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Binding to port 0 and stopping at once yields a port that was free a moment ago and
            // now has nothing listening, so requests to it are refused.
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            int port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", "http://127.0.0.1:" + port + "/");
            Settings.ApplicationServerURL = "stand-in";
            GlobalSceneManager.BootDeliveryDownloadList();

            // Pointing the client back at the working server and asking again must end with a
            // valid delivery download list.
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            GlobalSceneManager.ReacquireDeliveryFiles();
            LoginTests.Wait(() => GlobalSceneManager.HasValidDeliveryDownloadList);
        }
    }
}
