/*
 * Loads a named AE file set and tracks whether it is loading or loaded. Each source is a chain of
 * Task steps: fetch bytes, parse them as a tar, then turn its .bytes and .png entries into an
 * AEAuthFileSet. A chain runs as a coroutine through CoroutineBeh, or the caller pumps it to the
 * end with an empty MoveNext loop. On failure, createTask's chains hand over to the next source.
 * If the last source fails, the static error properties are set when isErrorOnFailed is true.
 * Every change to IsLoaded or IsLoading makes FileSetInfo rebuild its lists and total size.
 */
using Prj.Coroutine;
using Prj.Tar;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using AE;
using MJM;
using MJM.Delivery;

namespace DraveBex.FileManage
{
    /// <summary>
    /// Pairs a composition name with the manager that holds it. The implicit string conversion
    /// yields Name.
    /// </summary>
    struct CompData
    {
        public readonly string Name;
        public readonly AEFileSetManager FileMan;
        public readonly bool HasText;

        /// <summary>
        /// Reads through the manager, so it throws the same assertion while that set is not loaded.
        /// </summary>
        public AEAuthFileSet FileSet { get { return FileMan.FileSet; } }
        public static implicit operator string(CompData data) { return data.ToString(); }

        public CompData(AEFileSetManager fileMan, string name, bool canDuplicate = true)
        {
            FileMan = fileMan; Name = name; HasText = canDuplicate;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    class AEFileSetManager : IAEFileInfo
    {
        /// <summary>
        /// Thrown by the delivery and StreamingAssets steps when a source gives nothing usable.
        /// </summary>
        private class TaskFailedException : Exception
        {
            public TaskFailedException(string message) : base(message) { }
            public TaskFailedException(string message, Exception innerException) : base(message, innerException) { }
        }

        const string aeResourcesPath = "AE";


        /// <summary>
        /// Shared by all managers. Code in this class only ever sets IsLoadError to true.
        /// </summary>
        static public bool IsLoadError { get; set; }
        static public string LastLoadErrorSetName { get; set; }
        static public string LastLoadError { get; set; }

        /// <summary>
        /// When no path is given, true makes createTask return the Resources task.
        /// </summary>
        bool isSync = false;
        bool isErrorOnFailed;

        /// <summary>
        /// Read buffer and accumulator used while reading an external file. ms is disposed once its
        /// buffer has been passed on.
        /// </summary>
        byte[] readBytes = new byte[4096];
        MemoryStream ms = new MemoryStream();
        const string aeStreamingAssetsSuffix = ".ae";
        const string aeStreamingAssetsPath = "!/assets/Builtin/AE";
        const string aeAddonStreamingAssetsPath = "!/assets/Addon/AE";
        const string aeStreamingAssetsPrefix = "jar:file://";

        readonly string _name;
        bool _isLoaded;
        bool _isLoading;
        StorageType _storageType;
        int _resourceSize;
        AEAuthFileSet _aeFileSet = null;

        public string Name { get { return _name; } }
        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
            // Also runs FileSetInfo.UpdateInfo, so the registry lists stay current.
            private set
            {
                _isLoaded = value;
                FileSetInfo.UpdateInfo();
            }
        }
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            private set
            {
                _isLoading = value;
                FileSetInfo.UpdateInfo();
            }
        }
        public StorageType Storage
        {
            get
            {
                return _storageType;
            }
            private set
            {
                _storageType = value;
            }
        }
        public int ResourceSize
        {
            get
            {
                return _resourceSize;
            }
            private set
            {
                _resourceSize = value;
            }
        }
        public string LoadPath { get; private set; }
        public AEAuthFileSet FileSet
        {
            get
            {
                if (IsLoaded)
                {
                    return _aeFileSet;
                }
                throw new AEDebug.AEAssertException(Name + " : is not ready to loaded.");
            }
        }

        /// <summary>
        /// Each instance adds itself to FileSetInfo here, so it is counted in TotalSize.
        /// </summary>
        public AEFileSetManager(string aeFileSetName)
        {
            _name = aeFileSetName;
            FileSetInfo.SetManager(this);
        }

        public bool Contain(string compName)
        {
            return FileSet.Contain(compName);
        }

        public IComposition GetComposition(string compName)
        {
            return FileSet.NewComposition(compName);
        }

        /// <summary>
        /// IsLoading is set before the chain starts because onFileSetLoaded throws away any result
        /// that arrives while IsLoading is false.
        /// </summary>
        public void Load(bool isErrorOnFailed = true)
        {
            if (IsLoaded)
            {
                return;
            }

            IsLoading = true;
            this.isErrorOnFailed = isErrorOnFailed;
            loadASync();
        }

        /// <summary>
        /// Runs the chain to completion before returning. With no path given, only the Resources
        /// task runs. Any fallback still starts as a coroutine.
        /// </summary>
        public void LoadSync(bool isErrorOnFailed = true)
        {
            if (IsLoaded)
            {
                return;
            }

            IsLoading = true;
            this.isErrorOnFailed = isErrorOnFailed;
            loadSync();
        }

        /// <summary>
        /// Pumps the parse and build steps on the caller. While AsyncTarFile is still Reading, the
        /// loop keeps spinning until the data is ready.
        /// </summary>
        public void LoadAEBytes(byte[] resourceBytes, bool isErrorOnFailed = true)
        {
            if (IsLoaded)
            {
                return;
            }

            IsLoading = true;
            this.isErrorOnFailed = isErrorOnFailed;
            isSync = true;

            var loader = Task<TarFile>.Create<byte[]>(readTarEntryTask, new Argument(resourceBytes))
                .ContinueWith<AEAuthFileSet>(createAEAuthFileSetTask)
                .OnComplete(t =>
                {
                    if(t.Error != null)
                    {
                        IsLoading = false;
                        if (isErrorOnFailed)
                        {
                            IsLoadError = true;
                            LastLoadErrorSetName = Name;
                            LastLoadError = t.Error.ToString();
                        }
                    }
                    else
                    {
                        Storage = StorageType.External;
                        onFileSetLoaded(t.Result);
                    }
                });

            while(loader.MoveNext())
            {
            }
        }

        /// <summary>
        /// Tries {path}/{Name}.ae, then the builtin StreamingAssets file, then Resources.
        /// </summary>
        public void LoadFrom(string path, bool isErrorOnFailed = true)
        {
            if (IsLoaded)
            {
                return;
            }

            IsLoading = true;
            this.isErrorOnFailed = isErrorOnFailed;
            loadASync(path);
        }

        /// <summary>
        /// Has no fallback: on failure, only IsLoading is cleared and the error is recorded.
        /// </summary>
        public void LoadDeliveryFile(string deliveryFileName, bool isErrorOnFailed)
        {
            if (IsLoaded)
            {
                return;
            }

            IsLoading = true;
            this.isErrorOnFailed = isErrorOnFailed;
            isSync = false;

            var loader = Task<TarFile>.Create<string>(loadFromDLResourcesTaskWithDeliveryFileName, new Argument(deliveryFileName))
                .ContinueWith<AEAuthFileSet>(createAEAuthFileSetTask)
                .OnComplete((t) =>
                {
                    if(t.Error != null)
                    {
                        IsLoading = false;
                        if (isErrorOnFailed)
                        {
                            IsLoadError        = true;
                            LastLoadErrorSetName = Name;
                            LastLoadError        = t.Error.ToString();
                        }
                    }
                    else
                    {
                        Storage = StorageType.External;
                        onFileSetLoaded(t.Result);
                    }
                });

            CoroutineBeh.StartCoroutine(loader);
        }

        /// <summary>
        /// Does not check IsLoaded and does not set IsLoading. Called on its own, any result it
        /// loads is disposed by onFileSetLoaded.
        /// </summary>
        public void loadASync(string path = null)
        {
            isSync = false;
            CoroutineBeh.StartCoroutine(createTask(path));
        }

        public void loadSync(string path = null)
        {
            isSync = true;
            var loader = createTask(path);
            while (loader.MoveNext())
            {
            }
        }

        /// <summary>
        /// Clears IsLoading, so a load still running will have its result disposed when it arrives.
        /// Returns true only when a loaded set was disposed.
        /// </summary>
        public bool Unload()
        {
            ResourceSize = 0;
            Storage = StorageType.Unknown;

            if (IsLoading)
            {
                IsLoading = false;
            }

            if (IsLoaded)
            {
                _aeFileSet.Dispose();
                _aeFileSet = null;
                IsLoaded = false;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Three orders are possible. With a path, it runs external, then builtin StreamingAssets,
        /// then Resources. In sync mode, it runs Resources only. Otherwise it runs delivery
        /// resources, then builtin StreamingAssets, then Resources. A failed step starts the next
        /// one with StartCoroutine. When Resources fails, the chain ends and the error is recorded.
        /// </summary>
        IEnumerator createTask(string path)
        {

            IEnumerator loadResourcesTask = Task<AEAuthFileSet>.Create(loadFromResourcesTask).OnComplete(t =>
            {
                if (t.Error != null)
                {
                    IsLoading = false;
                    if (isErrorOnFailed)
                    {
                        IsLoadError        = true;
                        LastLoadErrorSetName = Name;
                        LastLoadError        = t.Error.ToString();
                    }
                }
                else
                {
                    Storage = StorageType.Resources;
                    onFileSetLoaded(t.Result);
                }
            });

            var builtinStreamingAssetDirPath = Application.dataPath;
            var filePath = string.Format("{0}{1}{2}/{3}{4}", aeStreamingAssetsPrefix, builtinStreamingAssetDirPath, aeStreamingAssetsPath, Name, aeStreamingAssetsSuffix);
            IEnumerator loadBuiltinStreamingAssetTask = Task<byte[]>.Create<string>(loadFromStreamingAssetsTask, new Argument(filePath))
                .ContinueWith<TarFile>(readTarEntryTask)
                .ContinueWith<AEAuthFileSet>(createAEAuthFileSetTask)
                .OnComplete(t =>
                {
                    if (t.Error != null)
                    {
                        CoroutineBeh.StartCoroutine(loadResourcesTask);
                    }
                    else
                    {
                        Storage = StorageType.StreamingAssets;
                        onFileSetLoaded(t.Result);
                    }
                });

            IEnumerator loadDLStreamingAssetTask = Task<TarFile>.Create(loadFromDLResourcesTask)
                .ContinueWith<AEAuthFileSet>(createAEAuthFileSetTask)
                .OnComplete(t =>
                {
                    if (t.Error != null)
                    {
                        CoroutineBeh.StartCoroutine(loadBuiltinStreamingAssetTask);
                    }
                    else
                    {
                        Storage = StorageType.External;
                        onFileSetLoaded(t.Result);
                    }
                });

            if (!string.IsNullOrEmpty(path))
            {
                // For example, path "/data" with Name "title" gives "/data/title.ae".
                var externalPath        = string.Format("{0}/{1}{2}", path, Name, aeStreamingAssetsSuffix);
                IEnumerator loadTask = Task<byte[]>.Create<string>(loadFromExternalPathTask, new Argument(externalPath))
                    .ContinueWith<TarFile>(readTarEntryTask)
                    .ContinueWith<AEAuthFileSet>(createAEAuthFileSetTask)
                    .OnComplete(t =>
                    {
                        if (t.Error != null)
                        {
                            CoroutineBeh.StartCoroutine(loadBuiltinStreamingAssetTask);
                        }
                        else
                        {
                            Storage = StorageType.External;
                            onFileSetLoaded(t.Result);
                        }
                    });

                return loadTask;
            }
            else if (isSync)
            {
                return loadResourcesTask;
            }
            else
            {
                return loadDLStreamingAssetTask;
            }
        }

        /// <summary>
        /// A set is accepted only while IsLoading is true. It is then named after this manager and
        /// marked loaded. Otherwise, for example after Unload, it is disposed.
        /// </summary>
        void onFileSetLoaded(AEAuthFileSet fileSet)
        {
            if(IsLoading)
            {
                fileSet.name = Name;
                _aeFileSet = fileSet;
                IsLoaded = true;
                IsLoading = false;

                AddonChecker.AddPlayLogOnLoadEnd(fileSet);
            }
            else
            {
                fileSet.Dispose();
            }
        }

        /// <summary>
        /// Polls each asynchronous read once per frame end. A read that returns zero bytes ends the
        /// loop. LoadPath is set only after the whole file has been read.
        /// </summary>
        IEnumerator loadFromExternalPathTask(string filePath, Action<byte[]> resultCallback)
        {
            if (string.IsNullOrEmpty(Name))
            {
                throw new AEDebug.AEAssertException(string.Format("{0}.loadFromExternalPathTask : aeFileSetName is empty.", GetType().Name));
            }

            {
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read,  FileShare.Read, 4096, true))
                {
                    // Reads 4096-byte chunks one after another until a read returns
                    // zero, appending each chunk to ms.
                    var ar = fs.BeginRead(readBytes, 0, readBytes.Length, null, fs);

                    while (true)
                    {
                        while (!ar.IsCompleted)
                        {
                            yield return new WaitForEndOfFrame();
                        }

                        var readSize = fs.EndRead(ar);
                        if (readSize <= 0)
                        {
                            break;
                        }

                        ms.Write(readBytes, 0, readSize);
                        ar = fs.BeginRead(readBytes, 0, readBytes.Length, null, fs);
                    }

                    LoadPath = filePath;
                    resultCallback(ms.GetBuffer());
                    ms.Dispose();
                }
            }
        }

        /// <summary>
        /// A callback chain that keeps starting the next BeginRead into ms until a read returns
        /// zero bytes, then closes the stream.
        /// </summary>
        void readBytesCB(IAsyncResult ar)
        {
            FileStream fs = (FileStream)ar.AsyncState;

            var readSize = fs.EndRead(ar);
            if (0 < readSize)
            {
                ms.Write(readBytes, 0, readSize);
                fs.BeginRead(readBytes, 0, readBytes.Length, readBytesCB, fs);
            }
            else
            {
                fs.Close();
            }
        }

        IEnumerator loadFromDLResourcesTask(Action<TarFile> resultCallback)
        {
            var tar = DeliveryFileUtil.ReadAEFileFromDLResources(Name);
            if (tar == null)
            {
                // The failure makes createTask fall back to the builtin StreamingAssets file.
                throw new TaskFailedException(string.Empty);
            }

            LoadPath = tar.FileName;
            resultCallback(tar);

            yield return null;
        }

        IEnumerator loadFromDLResourcesTaskWithDeliveryFileName(string deliveryFileName, Action<TarFile> resultCallback)
        {
            var tar = DeliveryFileUtil.ReadAEFileFromDLResourcesWithDeliveryFileName(Name, deliveryFileName);
            if (tar == null)
            {
                throw new TaskFailedException("failed to ReadAEFileFromDLResources");
            }

            LoadPath = tar.FileName;
            resultCallback(tar);

            yield return null;
        }

        /// <summary>
        /// Waits until the request is done or reports an error. An error, null bytes or zero bytes
        /// each fail the step.
        /// </summary>
        IEnumerator loadFromStreamingAssetsTask(string filePath, Action<byte[]> resultCallback)
        {
            if (string.IsNullOrEmpty(Name))
            {
                throw new AEDebug.AEAssertException(string.Format("{0}.loadFromStreamingAssetTask : aeFileSetName is empty.", GetType().Name));
            }

            using (var www = new WWW(filePath))
            {
                while (!www.isDone && string.IsNullOrEmpty(www.error))
                {
                    yield return new WaitForEndOfFrame();
                }

                if (!string.IsNullOrEmpty(www.error))
                {
                    throw new TaskFailedException(string.Format("{0}.loadFromStreamingAssetTask : {1}", GetType().Name, www.error));
                }

                if (www.bytes == null)
                {
                    throw new TaskFailedException(string.Format("{0}.loadFromStreamingAssetTask : www.bytes is null.", GetType().Name));
                }

                if (www.bytes.Length == 0)
                {
                    throw new TaskFailedException(string.Format("{0}.loadFromStreamingAssetTask : www.bytes is empty.", GetType().Name));
                }

                LoadPath = filePath;
                resultCallback(www.bytes);
            }
        }

        /// <summary>
        /// Any status other than Ready after parsing fails the step, and so does a missing result.
        /// </summary>
        IEnumerator readTarEntryTask(byte[] bytes, Action<TarFile> resultCallback)
        {
            if(bytes == null || bytes.Length == 0)
            {
                throw new AEDebug.AEAssertException(string.Format("{0}.readTarEntryTask : bytes empty", GetType().Name));
            }

            {
                var asyncTar = AsyncTarFile.Read(bytes);
                while(asyncTar.CurrentStatus == AsyncTarFile.Status.Reading)
                {
                    yield return new WaitForEndOfFrame();
                }

                if(asyncTar.CurrentStatus != AsyncTarFile.Status.Ready)
                {
                    throw new AEDebug.AEAssertException(string.Format("{0}.readTarEntryTask : read tar failed", GetType().Name));
                }

                if(asyncTar.TarFileData == null)
                {
                    throw new AEDebug.AEAssertException(string.Format("{0}.readTarEntryTask : tar is null", GetType().Name));
                }

                resultCallback(asyncTar.TarFileData);
            }
        }

        /// <summary>
        /// Picks out entries by substring. If several entries contain ".bytes", the last one is
        /// used. Each PNG becomes a bilinear, clamped texture named without ".png". ResourceSize
        /// counts 4 bytes per pixel, so 512×256 adds 524288.
        /// </summary>
        IEnumerator createAEAuthFileSetTask(TarFile tar, Action<AEAuthFileSet> resultCallback)
        {
            if(tar == null || tar.Count == 0)
            {
                throw new AEDebug.AEAssertException(string.Format("{0}.createAEAuthFileSetTask : tar empty", GetType().Name));
            }

            ResourceSize = 0;
            var assets = new List<UnityEngine.Object>();
            TarEntry aeAnimationEntry = null;

            // Once more than 3 ms have passed since the last yield, the loop waits for the end of
            // the frame, so decoding spreads across frames.
            TimeSpan calcTimeLimit = new TimeSpan(0, 0, 0, 0, 3);
            var begin = DateTime.Now;

            // tar内から、使用するファイルだけ読み込む.
            foreach (TarEntry entry in tar.Entries)
            {
                if (entry.Name.Contains(".bytes"))
                {
                    aeAnimationEntry = entry;
                }
                else if (entry.Name.Contains(".png"))
                {
                    var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
                    if (tex.LoadImage(entry.Content))
                    {
                        tex.filterMode = FilterMode.Bilinear;
                        tex.wrapMode = TextureWrapMode.Clamp;

                        tex.name = entry.Name.Replace(".png", string.Empty);
                        assets.Add(tex);
                        ResourceSize += 4 * tex.width * tex.height;
                    }
                    else
                    {
                        throw new AEDebug.AEAssertException(string.Format("{0}.createAEAuthFileSetTask : failed to create texture from \"{1}\"", GetType().Name, entry.Name)); 
                    }
                }

                if(DateTime.Now - begin > calcTimeLimit)
                {
                    yield return new WaitForEndOfFrame();
                    begin = DateTime.Now;
                }
            }

            if (aeAnimationEntry == null)
            {
                throw new AEDebug.AEAssertException(string.Format("{0}.createAEAuthFileSetTask : animation data not found.", GetType().Name)); 
            }

            // Adds one empty Object as a placeholder. One texture gives two assets; no textures
            // gives one.
            if (assets.Count < 2)
            {
                assets.Add(new UnityEngine.Object());
            }

            var fileSet = AEAuthFileSet.Create();
            // The animation is named after its entry, so "title.bytes" becomes "title".
            fileSet.LoadData(aeAnimationEntry.Name.Replace(".bytes", string.Empty), aeAnimationEntry.Content, assets.ToArray());

            resultCallback(fileSet);
        }

        /// <summary>
        /// Loads "AE/{Name}" from Resources, then counts 4 bytes per pixel for each texture among
        /// the set's assets.
        /// </summary>
        IEnumerator loadFromResourcesTask(Action<AEAuthFileSet> resultCallback)
        {
            if (string.IsNullOrEmpty(Name))
            {
                throw new AEDebug.AEAssertException(string.Format("{0}.loadResourcesTask : aeFileSetName is empty.", GetType().Name));
            }

            var resourcesPath = string.Format("{0}/{1}", aeResourcesPath, Name);
            var fileSet = UnityEngine.Resources.Load(resourcesPath, typeof(AEAuthFileSet)) as AEAuthFileSet;
            if (fileSet == null)
            {
                throw new AEDebug.AEAssertException(string.Format("{0}.loadResourcesTask : Resources.Load() returns null.", GetType().Name));
            }

            LoadPath = resourcesPath;
            resultCallback(fileSet);

            ResourceSize = 0;
            foreach(var asset in fileSet.assets)
            {
                var tex = asset as Texture2D;
                if(tex != null)
                {
                    ResourceSize += 4 * tex.width * tex.height;
                }
            }

            yield break;
        }
    }
}
