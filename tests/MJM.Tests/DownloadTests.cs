using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
        static readonly string addonFolder = Path.Combine(Path.GetTempPath(), "mjm-tests-addons");
        static readonly string serverUrl = StartServer();

        static string StartServer()
        {
            if (Directory.Exists(addonFolder)) Directory.Delete(addonFolder, true);
            Directory.CreateDirectory(addonFolder);
            File.Copy(Path.Combine(Application.dataPath, "..", "stubs", "GameServer", "Addons", "a.addon"), Path.Combine(addonFolder, "a.addon"));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var main = System.Reflection.Assembly.Load("GameServer").GetType("GameServer.Program")
                .GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            new System.Threading.Thread(() => main.Invoke(null, new object[] { new[] { port.ToString(), "--addons", addonFolder } })) { IsBackground = true }.Start();
            System.Threading.Thread.Sleep(300);
            return "http://127.0.0.1:" + port + "/";
        }

        public DownloadTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            new GameObject("Global").AddComponent<GlobalSceneManager>();
            if (Directory.Exists(DeliveryFileSettings.DLResourcesPath)) Directory.Delete(DeliveryFileSettings.DLResourcesPath, true);
            Manager.Reset();
        }

        // the files come over HTTP in real time, so frames are spaced as the engine's would be
        static void Wait(Func<bool> done)
        {
            for (int frame = 0; frame < 1200 && !done(); frame++) { EngineLoop.Frame(); System.Threading.Thread.Sleep(5); }
            Assert.True(done());
        }

        [Fact]
        public void TheListedAddonIsDownloadedAndChecked()
        {
            var list = new DLFileListDownloader(new List<DLFileListDownloader.ReqArgs> { new DLFileListDownloader.ReqArgs(Util.GetOnlineAddonDLFileListURL(), Util.GetOnlineAddonDLFileListFullPath()) });
            Wait(() => list.IsFinished);
            Assert.False(list.IsError);

            var resources = new DLFileListResourceDownloader(new List<DLFileListResourceDownloader.ReqArgs> { Util.CreateDLFileListResourceDownloaderReqArgs(Defines.FileListID.OnlineAddon) }, null);
            Wait(() => resources.IsFinished);
            Assert.True(resources.IsTaskEnd);
            Assert.Equal(Manager.LocalStatus.Completed, Manager.GetLocalStatus(Defines.FileListID.OnlineAddon));
            string[] kept = Directory.GetFiles(DeliveryFileSettings.Addon.BasePath, "a*.addon");
            Assert.Single(kept);
            Assert.Equal(File.ReadAllBytes(Path.Combine(addonFolder, "a.addon")), File.ReadAllBytes(kept[0]));
        }
    }
}
