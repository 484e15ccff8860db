/*
 * Downloads and stores patch files through a queue of requests handled one at a time by Update. An
 * initialize request fetches the server version file, loads the local cache file after checking
 * its MD5, and, when versions differ or the cache is empty, compares the server patch list against
 * it to mark entries New or Update and drop missing ones. Patch and file requests then pick the
 * pending entries, download each with retries, verify its MD5, save it under the patch folder and
 * rewrite the cache file. Patch requests fail until an initialize request has succeeded.
 * dicLocalCache is cleared whenever the queue empties and reloaded from disk on demand.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using UnityEngine;

public class PatchManager : Singleton<PatchManager>
{
    /// <summary>
    /// A patch request includes entries whose level is at most this value; level 0 entries are
    /// taken only at Install or through file requests.
    /// </summary>
    public enum PatchLevel { Dynamic = 0, Login = 1, Install = 2 }

    /// <summary>
    /// Counts and byte totals refer to the current download batch only.
    /// </summary>
    public delegate void PatchProgress(int _nowFile, int _maxFile, int _nowByte, int _totalByte);

    private class Request
    {
        public bool complete;
        public bool isPatch;
        public bool suspension;
        public PatchLevel lv;
        public string[] targets;
        public Action<bool> callback;
    }

    private class PatchRequest : Request
    {
        public PatchRequest(PatchLevel _lv, Action<bool> _callback, bool _suspension = false)
        {
            isPatch = true;
            lv = _lv;
            callback = _callback;
            suspension = _suspension;
        }
    }

    private class FileRequest : Request
    {
        public FileRequest(string[] _files, Action<bool> _callback)
        {
            isPatch = true;
            lv = PatchLevel.Dynamic;
            targets = _files;
            callback = _callback;
        }
    }

    private class InitializeRequest : Request
    {
        public InitializeRequest()
        {
            isPatch = false;
        }
    }

    /// <summary>
    /// Attempts per file in f_DownloadFile before it reports null.
    /// </summary>
    private const int MaxRetry = 5;
    private const string VersionKey = "PatchVersion";
    /// <summary>
    /// SaveData key holding the MD5 of the cache file; a mismatch makes f_LoadLocalCache discard
    /// the file.
    /// </summary>
    private const string CacheHashKey = "PatchCache";

    private const string PatchDirectory = "Patch/";
    private const string LocalCacheFile = ".cache.dat";

    private Queue<Request> queueRequest = new Queue<Request>();

    /// <summary>
    /// Starts with an empty handler so invoking it is valid even after every added handler is
    /// removed.
    /// </summary>
    private event PatchProgress patchProgress = (s, t, sz, ts) => { };

    private bool patchInitialize = false;
    private string localVersion = "0";
    private string networkVersion = int.MaxValue.ToString();

    /// <summary>
    /// Both maps are keyed by PatchFileInfo.key; the dynamic map holds the same instances as the
    /// local one for level 0 entries still New or Update.
    /// </summary>
    private Dictionary<string, PatchFileInfo> dicLocalCache = new Dictionary<string, PatchFileInfo>();
    private Dictionary<string, PatchFileInfo> dicDynamicCache = new Dictionary<string, PatchFileInfo>();

    private Request nowRequest = null;

    /// <summary>
    /// Initialization is queued first because a patch request fails while patchInitialize is false;
    /// the callback is invoked only for the patch step.
    /// </summary>
    public static void f_StartLoginPatch(Action<bool> _callback)
    {
        Instance.queueRequest.Enqueue(new InitializeRequest());
        Instance.queueRequest.Enqueue(new PatchRequest(PatchLevel.Login, _callback));
    }

    public static void f_StartPatchLv(PatchLevel _lv, Action<bool> _callback)
    {
        Instance.queueRequest.Enqueue(new PatchRequest(_lv, _callback));
    }

    /// <summary>
    /// Names not pending in the dynamic map are dropped; if none remain the callback runs at once
    /// with true and nothing is queued, which is also the case before initialization has filled the
    /// map.
    /// </summary>
    public static void f_StartPatchFile(string[] _files, Action<bool> _callback)
    {
        List<string> _list = new List<string>();
        foreach (string _file in _files)
        {
            if (Instance.dicDynamicCache.ContainsKey(_file))
            {
                _list.Add(_file);
            }
        }
        if (_list.Any())
        {
            Instance.queueRequest.Enqueue(new FileRequest(_list.ToArray(), _callback));
        }
        else
        {
            _callback(true);
        }
    }

    public static bool f_ExistUpdatePatchFile(string[] _files)
    {
        foreach (string _file in _files)
        {
            if (Instance.dicDynamicCache.ContainsKey(_file))
            {
                return true;
            }
        }
        return false;
    }

    public static void f_AddEventProgress(PatchProgress _callback)
    {
        Instance.patchProgress += _callback;
    }

    public static void f_DelEventProgress(PatchProgress _callback)
    {
        Instance.patchProgress -= _callback;
    }

    /// <summary>
    /// Only the file is deleted; with no cache file the next initialize downloads the patch list
    /// again and marks every entry New.
    /// </summary>
    public static void f_PatchCacheClear()
    {
        Instance.f_DeleteCacheFile();
    }

    public static string PatchFolder { get { return SystemRoot.f_GetLocalSavePath(PatchDirectory); } }
    public static string VersionFile { get { return "version.dat"; } }
    public static string PatchListFile { get { return "patchlist.dat"; } }

    private void Awake ()
    {
        Debug.Log("Patch Dir[" + SystemRoot.f_GetLocalSavePath(PatchDirectory) + "]");
    }

    /// <summary>
    /// Starts a new coroutine only when none is active, so requests run strictly in queue order.
    /// </summary>
    void Update ()
    {
        if (nowRequest == null && queueRequest.Any())
        {
            StartCoroutine(f_StartDownload());
        }
    }

    IEnumerator f_StartDownload ()
    {
        // StartCoroutine runs this up to the first yield, so nowRequest is set before Update can
        // check it again.
        nowRequest = queueRequest.Dequeue();

        if (nowRequest is PatchRequest)
        {
            yield return StartCoroutine(f_ProcPatch(nowRequest as PatchRequest));
        }
        else if (nowRequest is FileRequest)
        {
            yield return StartCoroutine(f_ProcPatchFile(nowRequest as FileRequest));
        }
        else if (nowRequest is InitializeRequest)
        {
            yield return StartCoroutine(f_ProcInitialize(nowRequest as InitializeRequest));
        }

        nowRequest = null;

        // The next patch request reloads the cache from disk.
        if (!queueRequest.Any())
        {
            dicLocalCache.Clear();
        }
    }

    IEnumerator f_ProcPatch (PatchRequest _request)
    {
        // A failed initialize exits without setting the flag, so later patch requests report false
        // here.
        if (patchInitialize == false)
        {
            _request.callback(false);
            yield break;
        }

        if (!dicLocalCache.Any())
        {
            yield return StartCoroutine(f_LoadLocalCache());
        }

        List<PatchFileInfo> _list = new List<PatchFileInfo>();
        foreach (PatchFileInfo _info in dicLocalCache.Values)
        {
            // Example: a Login (1) request skips level 0 entries as dynamic, takes level 1 and
            // skips level 2; an Install (2) request takes levels 0, 1 and 2.
            if (_info.state != PatchFileInfo.PatchState.New && _info.state != PatchFileInfo.PatchState.Update) continue;
            if (_request.lv != PatchLevel.Install && _info.isDynamic) continue;

            if (_info.lv > (int)_request.lv) continue;

            _list.Add(_info);

            Debug.Log("Patch LV[" + _info.lv + "] State[" + _info.state + "] Name[" + _info.name + "]");
        }

        bool _result = false;
        yield return StartCoroutine(f_DownloadPatch(_list, (_r) => _result = _r));

        _request.callback(_result);
    }

    IEnumerator f_ProcPatchFile(FileRequest _request)
    {
        if (patchInitialize == false)
        {
            _request.callback(false);
            yield break;
        }

        List<PatchFileInfo> _list = new List<PatchFileInfo>();
        foreach (string _target in _request.targets)
        {
            PatchFileInfo _info = null;
            if (dicDynamicCache.TryGetValue(_target, out _info))
            {
                if (_info.state == PatchFileInfo.PatchState.New || _info.state == PatchFileInfo.PatchState.Update)
                {
                    _list.Add(_info);
                    Debug.Log("Patch LV[" + _info.lv + "] State[" + _info.state + "] Name[" + _info.name + "]");
                }
            }
        }

        // Nothing pending counts as success.
        bool _result = true;
        if (_list.Any())
        {
            if (!dicLocalCache.Any())
            {
                yield return StartCoroutine(f_LoadLocalCache());
            }
            yield return StartCoroutine(f_DownloadPatch(_list, (_r) => _result = _r));
        }

        _request.callback(_result);
    }

    IEnumerator f_ProcInitialize (InitializeRequest _request)
    {
        // Cleared first so patch requests queued behind a failing initialize report false.
        patchInitialize = false;

        localVersion = SaveData.f_GetString(VersionKey, "0");
        networkVersion = null;

        byte[] _byteVersion = null;
        yield return StartCoroutine(f_DownloadFile(VersionFile, (_bytes) => _byteVersion = _bytes));
        if (_byteVersion != null)
        {
            networkVersion = Encoding.UTF8.GetString(_byteVersion);
        }
        else
        {
            Debug.LogError("not access network version file.");
            yield break;
        }

        Debug.Log("patch version local[" + localVersion + "] network[" + networkVersion + "]");

        // Loaded every time; a missing file or hash mismatch leaves the map empty.
        yield return StartCoroutine(f_LoadLocalCache());

        // The patch list is fetched when the versions differ or no usable cache was loaded.
        if (localVersion != networkVersion || !dicLocalCache.Any())
        {
            byte[] _bytesList = null;
            yield return StartCoroutine(f_DownloadFile(PatchListFile, (_bytes) => _bytesList = _bytes));
            if (_bytesList == null)
            {
                Debug.LogError("not access network patch list.");
                yield break;
            }

            yield return StartCoroutine(f_AnalysisNetworkList(_bytesList));
        }


        dicDynamicCache = dicLocalCache.Where((_p) => _p.Value.lv == 0 && _p.Value.state != PatchFileInfo.PatchState.Exist).ToDictionary((_p) => _p.Key, (_p) => _p.Value);

        // The new version is stored only after the list has been downloaded and analysed.
        if (localVersion != networkVersion)
        {
            SaveData.f_SetString(VersionKey, networkVersion);
        }

        patchInitialize = true;
    }

    IEnumerator f_DownloadPatch (List<PatchFileInfo> _list, Action<bool> _callback)
    {
        // Totals are used only for progress reports.
        int _totalNum = 0;
        int _totalSize = 0;

        foreach (PatchFileInfo _info in _list)
        {
            _totalNum += 1;
            _totalSize += _info.size;
        }

        int _downNum = 0;
        int _downSize = 0;
        
        foreach (PatchFileInfo _info in _list)
        {
            // A key resolving outside the patch folder fails the whole batch before any download
            // of it.
            if (!f_IsInPatchFolder(_info.key))
            {
                Debug.LogWarning("download error!3");
                _callback(false);
                yield break;
            }

            byte[] _bytes = null;
            // Zero-size entries are not downloaded, since f_DownloadFile treats zero bytes as
            // failure; empty content is still checked against the hash.
            if (_info.size > 0)
            {
                yield return StartCoroutine(f_DownloadFile(_info.name, (_b) => _bytes = _b));
            }
            else
            {
                Debug.LogWarning("Empty file!");
                _bytes = Encoding.UTF8.GetBytes(string.Empty);
            }

            if (_bytes == null)
            {
                Debug.LogWarning("download error!1");
                _callback(false);
                yield break;
            }

            string _md5 = DataConverter.f_GetMD5(_bytes);
            // On a mismatch, files already saved in this batch stay on disk, but the cache file is
            // not rewritten because that happens only after the loop.
            if (_md5 != _info.hash)
            {
                Debug.LogWarning("download error!2");
                _callback(false);
                yield break;
            }

            // Saved under key (platform segment removed) although fetched by name.
            f_SaveFile(_info.key, _bytes);
            // The instance is shared with dicDynamicCache, so the state changes in both maps.
            _info.state = PatchFileInfo.PatchState.Exist;

            dicLocalCache[_info.key] = _info;
            if (_info.isDynamic)
            {
                dicDynamicCache.Remove(_info.key);
            }

            _downNum += 1;
            _downSize += _info.size;

            patchProgress(_downNum, _totalNum, _downSize, _totalSize);

            // One file per frame.
            yield return new WaitForEndOfFrame();
        }

        // The cache file is written once for the whole batch.
        if (_downNum > 0 || _downSize > 0)
        {
            Debug.Log("down num[" + _downNum + "] size[" + _downSize + "]");

            f_SaveCacheFile();
        }

        _callback(true);
    }

    IEnumerator f_DownloadFile (string _file, Action<byte[]> _callback)
    {
        // Current Time.fixedTime goes into the query so calls at different times use different
        // URLs.
        string _url = Uri.EscapeUriString(string.Format("{0}{1}?patch={2}", NetworkManager.patchConnectURL, _file, Time.fixedTime));
        int _idx = 0;
        while (_idx < MaxRetry)
        {
            WWW _download = new WWW(_url);

            while (!_download.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            bool _retry = false;
            // A transport error and an empty body are both treated as failed attempts.
            if (!string.IsNullOrEmpty(_download.error))
            {
                Debug.LogWarning("download error. Error[" + _download.error + "] URL[" + _url + "] Retry[" + _idx + "]");
                _retry = true;
            }
            else if (_download.bytes.Length == 0)
            {
                Debug.LogWarning("download error. zero byte. URL[" + _url + "] Retry[" + _idx + "]");
                _retry = true;
            }

            if (_retry)
            {
                _download.Dispose();
                _download = null;
                // Attempts 0 to 3 wait 2 seconds after failing; attempt 4 (4 % 5 == 4) waits 10
                // seconds, then the loop ends.
                if (_idx % MaxRetry == MaxRetry - 1)
                {
                    yield return new WaitForSeconds(10f);
                }
                else
                {
                    yield return new WaitForSeconds(2f);
                }
            }
            else
            {
                Debug.Log("patch download success. File[" + _file + "] Size[" + _download.bytes.Length + "]");
                _callback(_download.bytes);
                _download.Dispose();
                _download = null;
                yield break;
            }

            ++_idx;
        }
        // Callers treat null as a failed download.
        _callback(null);
    }

    IEnumerator f_LoadLocalCache ()
    {
        // A fresh map replaces the old one; dicDynamicCache keeps its own references.
        dicLocalCache = new Dictionary<string, PatchFileInfo>();

        string _path = f_GetPatchPath(LocalCacheFile);
        if (File.Exists(_path))
        {
            yield return new WaitForEndOfFrame();

            byte[] _bytes = File.ReadAllBytes(_path);
            // The stored MD5 from f_SaveCacheFile must match, otherwise the map stays empty and
            // initialize refetches the patch list.
            if (DataConverter.f_GetMD5(_bytes) != SaveData.f_GetString(CacheHashKey, string.Empty))
            {
                Debug.LogWarning("patch cache diff!");
                yield break;
            }

            string _text = Encoding.UTF8.GetString(_bytes);

            yield return new WaitForEndOfFrame();

            using (StringReader _read = new StringReader(_text))
            {
                string _line;
                while ((_line = _read.ReadLine()) != null)
                {
                    PatchFileInfo _info = new PatchFileInfo(_line);
                    // Every loaded entry starts marked; f_AnalysisNetworkList unmarks those found
                    // unchanged in the server list and removes the rest.
                    _info.checkDelete = true;
                    dicLocalCache.Add(_info.key, _info);
                }
            }
        }
    }

    IEnumerator f_AnalysisNetworkList (byte[] _bytes)
    {
        string _text = Encoding.UTF8.GetString(_bytes);

        yield return new WaitForEndOfFrame();

        bool _save = false;
        using (StringReader _read = new StringReader(_text))
        {
            string _line;
            while ((_line = _read.ReadLine()) != null)
            {
                PatchFileInfo _info = new PatchFileInfo(_line);

                // Lines with fewer than seven fields are skipped.
                if (_info.errorAnalysis) continue;

                // Platform entries survive only on matching targets: Android, iPhone, the macOS
                // editor and the Windows editor; Common entries always pass.
                if (_info.platform == PatchFileInfo.PlatformType.Android) { if (Application.platform != RuntimePlatform.Android) continue; }
                if (_info.platform == PatchFileInfo.PlatformType.iOS) { if (Application.platform != RuntimePlatform.IPhonePlayer) continue; }
                if (_info.platform == PatchFileInfo.PlatformType.Mac) { if (Application.platform != RuntimePlatform.OSXEditor) continue; }
                if (_info.platform == PatchFileInfo.PlatformType.Windows) { if (Application.platform != RuntimePlatform.WindowsEditor) continue; }

                PatchFileInfo _cache = null;
                if (dicLocalCache.TryGetValue(_info.key, out _cache))
                {
                    // A changed size, hash or level replaces the cached entry with the server one
                    // marked Update, whose checkDelete is false.
                    if (_info.size != _cache.size || _info.hash != _cache.hash || _info.lv != _cache.lv)
                    {
                        _info.state = PatchFileInfo.PatchState.Update;
                        dicLocalCache[_info.key] = _info;
                        _save = true;
                    }
                    else
                    {
                        // An unchanged entry keeps its cached state, so a file still New from an
                        // earlier session stays New.
                        dicLocalCache[_info.key].checkDelete = false;
                    }
                }
                else
                {
                    _info.state = PatchFileInfo.PatchState.New;
                    dicLocalCache[_info.key] = _info;
                    _save = true;
                }
            }
        }

        // Entries still marked were absent from the server list or filtered out for this platform.
        string[] _deleteKey = dicLocalCache.Where((_p) => _p.Value.checkDelete).Select((_p) => _p.Key).ToArray();

        foreach (string _key in _deleteKey)
        {
            dicLocalCache.Remove(_key);
            _save = true;
        }

        // Removals also trigger a save, so the cache file does not keep removed entries.
        if (_save)
        {
            f_SaveCacheFile();
        }
    }

    private string f_GetPatchPath(string _file)
    {
        return SystemRoot.f_GetLocalSavePath(PatchDirectory + _file);
    }

    private string f_GetHashPath(string _file)
    {
        return _file;
    }

    /// <summary>
    /// Resolves both paths fully, so a name like "../x" lands outside and gives false; paths that
    /// cannot be resolved also give false.
    /// </summary>
    private bool f_IsInPatchFolder(string _name)
    {
        try
        {
            // The trailing separator keeps a sibling folder such as "Patch2" from matching the
            // "Patch" prefix.
            string _base = Path.GetFullPath(PatchFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string _full = Path.GetFullPath(f_GetPatchPath(_name));
            return _full.StartsWith(_base, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void f_SaveCacheFile ()
    {
        using (StringWriter _write = new StringWriter())
        {
            // Writes one cache line per entry, including its state.
            foreach (PatchFileInfo _info in dicLocalCache.Values)
            {
                _write.WriteLine(_info.f_GetCacheLine());
            }

            byte[] _bytes = Encoding.UTF8.GetBytes(_write.ToString());
            f_SaveFile(LocalCacheFile, _bytes);
            // The MD5 of exactly the written bytes is stored so f_LoadLocalCache can verify the
            // file.
            SaveData.f_SetString(CacheHashKey, DataConverter.f_GetMD5(_bytes));
        }
    }

    private void f_SaveFile (string _name, byte[] _bytes)
    {
        // Names resolving outside the patch folder are logged and not written.
        if (!f_IsInPatchFolder(_name))
        {
            Debug.LogWarning("save error. File[" + _name + "]");
            return;
        }

        string _path = f_GetPatchPath(_name);

        // Creates any subfolders in the name before writing.
        string _dir = Path.GetDirectoryName(_path);
        if (!string.IsNullOrEmpty(_dir) && !Directory.Exists(_dir))
        {
            Directory.CreateDirectory(_dir);
        }

        File.WriteAllBytes(_path, _bytes);
    }

    private void f_DeleteCacheFile()
    {
        string _path = f_GetPatchPath(LocalCacheFile);
        if (File.Exists(_path))
        {
            File.Delete(_path);
        }
    }
}
