/*
 * Loads master data sheets in CSV or JSON form and turns each one into a table object stored on
 * this component. In TextAsset mode, sheets are imported synchronously from assigned assets. In
 * AssetLoader mode, each sheet is requested through AssetLoader and its name stays in
 * loadingSheets until the callback runs; a coroutine polls that list and then clears isLoading.
 * Both paths end in EndLoading, which subclasses can override. Sheet names need two parts
 * separated by a space, '-', '+' or '.', from which the table key "sheet+table" is derived.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiniCSV;
using MiniJSON;

public class MasterDB : MonoBehaviour
{
    /// <summary>
    /// Set only during an AssetLoader-mode import; TextAsset mode never raises it.
    /// </summary>
    public bool isLoading
    {
        get;
        private set;
    }

    public ImportMode importMode;
    public SheetFormat sheetFormat;
    public bool importOnAwake;
    public bool importOnLogin;

    public List<TextAsset> sheets = new List<TextAsset>();

    public AssetLoader.MetaTarget metaEditorLoadTarget = AssetLoader.MetaTarget.Auto;

    public AssetLoader.MetaTarget metaPhoneLoadTarget = AssetLoader.MetaTarget.Auto;

    public string sheetFolder = "CSV/MasterDB";

    public string sheetPostfix = string.Empty;

    public List<string> sheetNames = new List<string>();

    /// <summary>
    /// Names of sheets whose load callback has not fired yet. Each callback removes its own name.
    /// </summary>
    private List<string> loadingSheets = new List<string>();

    protected virtual void Awake()
    {
        isLoading = false;

        if(importOnAwake)
        {
            Import();
        }
    }

    protected virtual void Start()
    {

    }

    public void Import()
    {
        switch(importMode)
        {
            case ImportMode.TextAsset:
                {
                    foreach(TextAsset textAsset in sheets)
                    {
                        Debug.Log(name + ".Import(" + textAsset.name + ")");
                        Import(textAsset.name, textAsset.text, sheetFormat);
                    }

                    EndLoading();
                }
                break;

            case ImportMode.AssetLoader:
                {
                    // isLoading is raised before any request starts, so it is already true when
                    // Import returns.
                    isLoading = true;

                    // Clearing forgets names from any earlier import that is still pending; a late
                    // callback's Remove then finds nothing.
                    loadingSheets.Clear();

                    foreach(string sheetName in sheetNames)
                    {
                        AssetLoadSheet(sheetName);
                    }

                    // The coroutine calls EndLoading after every requested sheet's callback has
                    // run, whether or not it delivered bytes.
                    StartCoroutine(WaitLoading());
                }
                break;
        }
    }

    public void ImportSingle(string _name)
    {
        switch(importMode)
        {
            case ImportMode.TextAsset:
                {
                    foreach(TextAsset textAsset in sheets)
                    {
                        if(textAsset.name == _name)
                        {
                            Import(textAsset.name, textAsset.text, sheetFormat);
                            break;
                        }
                    }

                    // EndLoading runs even when no asset matches _name.
                    EndLoading();
                }
                break;

            case ImportMode.AssetLoader:
                {
                    isLoading = true;

                    loadingSheets.Clear();
                    AssetLoadSheet(_name);

                    StartCoroutine(WaitLoading());
                }
                break;
        }
    }

    private IEnumerator WaitLoading()
    {
        // Polls every 0.2 seconds. A callback that never fires keeps isLoading true.
        while(loadingSheets.Any())
        {
            yield return new WaitForSeconds(0.2f);
        }

        isLoading = false;

        EndLoading();
    }

    protected virtual void EndLoading()
    {

    }

    public void Import(string _sheetName, string _sheetText, SheetFormat _sheetFormat)
    {
        string tableName = GetTableName(_sheetName);

        if(tableName == null)
        {
            Debug.LogError(name + ".Import(" + _sheetName + ") : invalid sheetName : " + _sheetName);
            return;
        }

        List<object> records = null;

        switch(_sheetFormat)
        {
            case SheetFormat.Csv:
                {
                    records = MasterUtility.CsvToTableDict(_sheetText);

                    if(records == null)
                    {
                        Debug.LogError(name + ".Import(" + _sheetName + ") : " + Csv.errorMessage);
                        return;
                    }
                }
                break;

            case SheetFormat.Json:
                {
                    records = MasterUtility.JsonToTableDict(_sheetText);

                    if(records == null)
                    {
                        Debug.LogError(name + ".Import(" + _sheetName + ") : MiniJson Error");
                        return;
                    }
                }
                break;
        }

        // Any failure above (a bad name, a parse error, or no table) logs and returns before
        // SetPrivateField, so this call leaves the component's fields untouched.
        object table = MasterUtility.CreateTable(tableName, records);

        if(table == null)
        {
            Debug.LogError(name + ".Import(" + _sheetName + ") : can't create table : " + _sheetName);
            return;
        }

        MasterUtility.SetPrivateField(this, table);
    }

    private void AssetLoadSheet(string _name)
    {
        AssetLoader.MetaTarget metaTarget = AssetLoader.MetaTarget.Auto;

        switch(Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXEditor:
                // Editor platforms use metaEditorLoadTarget and phones use metaPhoneLoadTarget;
                // any other platform keeps Auto.
                metaTarget = metaEditorLoadTarget;
                break;

            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                metaTarget = metaPhoneLoadTarget;
                break;
        }

        string sheetFolderName = sheetFolder;

        if(sheetPostfix != string.Empty)
        {
            // Example: with postfix "jp", the folder "CSV/MasterDB" and the name "Item-Weapon",
            // this gives the folder "CSV/MasterDB_jp" and the name "Item_jp-Weapon". A name with
            // fewer than two parts throws on names[1].
            sheetFolderName += "_" + sheetPostfix;

            string[] names = _name.Split(new char[]{' ', '-', '+', '.'}, StringSplitOptions.RemoveEmptyEntries);

            string sheet = names[0];
            string table = names[1];

            _name = sheet + "_" + sheetPostfix + "-" + table;
        }

        string sheetExt = string.Empty;

        switch(sheetFormat)
        {
            case SheetFormat.Csv:
                sheetExt = ".csv";
                break;

            case SheetFormat.Json:
                sheetExt = ".json";
                break;
        }

        // The tracked name is the postfixed one, and the callback captures and removes that same
        // string.
        loadingSheets.Add(_name);

        AssetLoader.f_LoadMetaData(sheetFolderName + "/" + _name + sheetExt, delegate(byte[] _byte)
        {
            if(_byte != null)
            {
                // Null bytes skip the import, but the name is still removed, so a failed load does
                // not stall WaitLoading.
                Import(_name, Encoding.UTF8.GetString(_byte), sheetFormat);
            }

            loadingSheets.Remove(_name);
        }, metaTarget);
    }

    private string GetTableName(string _sheetName)
    {
        string[] names = _sheetName.Split(new char[]{' ', '-', '+', '.'}, StringSplitOptions.RemoveEmptyEntries);

        if(names.Length != 2)
        {
            return null;
        }

        // Only the text before the first '_' of the sheet part is kept, so postfixed names share a
        // key: "Item_jp-Weapon" becomes "Item+Weapon".
        string sheetName = names[0].Split(new char[]{'_'})[0];
        string tableName = names[1];

        return sheetName + "+" + tableName;
    }

    protected static void QueryError(params object[] _args)
    {
        // Frame 1 is the caller, so the message names the method that reported the error, as in
        // "Foo.Find(3,a) : Query Error."
        System.Diagnostics.StackFrame frame = new System.Diagnostics.StackTrace(true).GetFrame(1);
        System.Reflection.MethodBase method = frame.GetMethod();

        string message = method.DeclaringType.Name + "." + method.Name + "(";

        foreach(var arg in _args)
        {
            message += arg.ToString() + ",";
        }

        // Only a trailing comma is cut; with no arguments the "(" stays.
        message = (_args.Length > 0 ? message.Remove(message.Length - 1) : message) + ") : Query Error.";

        Debug.LogWarning(message);
    }

    public enum ImportMode
    {
        TextAsset,

        AssetLoader
    }

    public enum SheetFormat
    {
        Csv,

        Json
    }

    public class Data
    {

    }

    public class DataLocalize : Data
    {
        [SerializeField]
        protected string m_japanese;

        static Dictionary<string, int> afr;

        public string GetLocalizeName()
        {
            // Both branches return m_japanese, so the result does not depend on the language.
            switch(Localize.currentLanguage)
            {
                case "Japanese":
                    return m_japanese;
                default:
                    return m_japanese;
            }
        }


    }
}
