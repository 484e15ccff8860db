/*
 * Describes one patch file entry and converts it to and from a comma-separated text line. A line
 * holds level, platform number, name, size, hash, a "1"/"0" compress flag, base hash and, in cache
 * lines only, a state number. The string constructor parses such a line, while f_GetPatchLine and
 * f_GetCacheLine write one back with a trailing comma. key gives the name with its platform folder
 * segment removed, so entries for different platforms map to one local path.
 */
using System;
using System.Collections.Generic;

public class PatchFileInfo
{
    /// <summary>
    /// The numeric values of these enums are written with (int) casts and read back by the f_Parse
    /// methods, so their order must match those switch tables.
    /// </summary>
    public enum PatchProc { None = 0, Insert, Update, Delete }
    /// <summary>
    /// New and Update mark a file that still has to be downloaded, and Exist marks one already
    /// saved locally.
    /// </summary>
    public enum PatchState { Exist, New, Update, Delete }
    public enum PlatformType { Common, Android, iOS, Mac, Windows }

    private static Dictionary<string, int> dicProcRule = new Dictionary<string, int>();
    private static Dictionary<string, int> dicStateRule = new Dictionary<string, int>();

    public PatchFileInfo ()
    {
        f_Initialize();
    }

    /// <summary>
    /// errorAnalysis stays true for an empty line or one with fewer than seven fields, and is
    /// cleared only after every field has been read.
    /// </summary>
    public PatchFileInfo (string _line)
    {
        errorAnalysis = true;
        if (string.IsNullOrEmpty(_line))
        {
            return;
        }
        string[] _split = _line.Split(',');

        if (_split.Length >= 7)
        {
            // Non-numeric level or size text becomes -1 through f_ParseInt rather than throwing.
            lv = f_ParseInt(_split[0]);
            platform = f_ParsePlatform(_split[1]);
            name = _split[2];
            size = f_ParseInt(_split[3]);
            hash = _split[4];
            compress = _split[5] == "1";
            baseHash = _split[6];
            // A patch-list line written by f_GetPatchLine ends with a comma, so it splits into
            // eight fields with an empty last one, and the state then parses as Exist.
            if (_split.Length >= 8)
            {
                state = f_ParseState(_split[7]);
            }
            errorAnalysis = false;
        }
    }

    public PatchProc proc { get; set; }
    public PlatformType platform { get; set; }

    public int lv { get; set; }
    public string name { get; set; }
    public int size { get; set; }
    public string hash { get; set; }
    public bool compress { get; set; }
    public string baseHash { get; set; }
    public PatchState state { get; set; }

    /// <summary>
    /// Removes every occurrence of the platform folder segment, e.g. "AssetBundles/Android/ui" with
    /// platform Android gives "AssetBundles/ui"; a Common entry keeps its name unchanged.
    /// </summary>
    public string key
    {
        get
        {
            switch (platform)
            {
                case PlatformType.Android:
                    return name.Replace("AssetBundles/Android", "AssetBundles");
                case PlatformType.iOS:
                    return name.Replace("AssetBundles/iOS", "AssetBundles");
                case PlatformType.Mac:
                    return name.Replace("AssetBundles/Mac", "AssetBundles");
                case PlatformType.Windows:
                    return name.Replace("AssetBundles/Windows", "AssetBundles");
                case PlatformType.Common:
                default:
                    return name;
            }
        }
    }

    /// <summary>
    /// Level 0 matches PatchManager.PatchLevel.Dynamic.
    /// </summary>
    public bool isDynamic { get { return lv == 0; } }

    /// <summary>
    /// Marks a cached entry for removal unless the network list confirms it unchanged.
    /// </summary>
    public bool checkDelete { get; set; }
    public bool errorAnalysis { get; set; }

    public string f_GetPatchLine()
    {
        // Seven fields plus a trailing comma, with no state field.
        return string.Format("{0},{1},{2},{3},{4},{5},{6},", lv, (int)platform, name, size, hash, compress ? "1" : "0", baseHash);
    }

    public string f_GetCacheLine()
    {
        // Same as the patch line with the state number added as an eighth field.
        return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},", lv, (int)platform, name, size, hash, compress ? "1" : "0", baseHash, (int)state);
    }


    private void f_Initialize()
    {
        proc = PatchProc.None;
        lv = 0;
        platform = PlatformType.Common;
        name = string.Empty;
        size = 0;
        hash = string.Empty;
        compress = false;
        baseHash = string.Empty;
        // A default-constructed entry starts as New, i.e. still to be downloaded.
        state = PatchState.New;
    }

    private PlatformType f_ParsePlatform(string _text)
    {
        switch (_text)
        {
            case "0":
                return PlatformType.Common;
            case "1":
                return PlatformType.Android;
            case "2":
                return PlatformType.iOS;
            case "3":
                return PlatformType.Mac;
            case "4":
                return PlatformType.Windows;
            default:
                // Unknown numbers fall back to Common, so key then returns the name unchanged.
                return PlatformType.Common;
        }
    }

    private PatchState f_ParseState(string _text)
    {
        switch (_text)
        {
            case "0":
                return PatchState.Exist;
            case "1":
                return PatchState.New;
            case "2":
                return PatchState.Update;
            case "3":
                return PatchState.Delete;
            default:
                // Unknown or empty text is treated as already present.
                return PatchState.Exist;
        }
    }

    private int f_ParseInt(string _text)
    {
        int _result;
        if (int.TryParse(_text, out _result))
        {
            return _result;
        }
        // -1 marks a value that failed to parse.
        return -1;
    }
}
