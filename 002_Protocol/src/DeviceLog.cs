/*
 * Sends log lines to the Unity console, to an appended file and to on-screen text, each gated by
 * an inspector flag. It also offers reflection and path helpers that build log strings. The static
 * methods reach the component through mine, which Start sets to the instance whose Start ran last.
 * Until then, f_Log and the file, UI and note writers return without output. f_UILog keeps a
 * rolling window of the latest lines in listText.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Security.Cryptography;

public class DeviceLog : MonoBehaviour
{
    public bool nsLog;
    public bool fileLog;
    public bool uiLog;
    public Text uiTextLog;
    public bool uiNote;
    public Text uiTextNote;

    public string fileName = "DeviceLog.txt";
    /// <summary>
    /// Maximum number of lines shown on screen; the oldest lines are dropped first.
    /// </summary>
    const int UIMaxLine = 10;

    private List<string> listText = new List<string>();

    /// <summary>
    /// The instance the static methods write through. It stays null until Start runs.
    /// </summary>
    static private DeviceLog mine = null;

    // --------------------------------------------------------------
    // インターフェース

    static public void f_Log(string _log)
    {
        // Without an instance, nothing is logged, not even to the console.
        if(mine == null)
        {
            return;
        }
            
        Debug.Log(_log);
        DeviceLog.f_FileLog(_log);
        DeviceLog.f_UILog(_log);
    }
    static public void f_NSLog(string _log)
    {
    }

    static public void f_FileLog(string _log)
    {
        if(mine == null || !mine.fileLog)
        {
            return;
        }

        // ファイル保存に対応していないプラットフォーム用の対策
        if(Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        
        // Appends to the log file under SaveData's cachePath. The second argument, true, appends
        // instead of overwriting.
        using(StreamWriter file = new StreamWriter(string.Format("{0}/{1}", Singleton<SaveData>.Instance.cachePath, mine.fileName), true))
        {
            DateTime date = DateTime.Now;
            // Each record holds the date, the time to milliseconds and the message, separated by
            // commas.
            file.Write("{0},{1},\n", date.ToString("yyyy/MM/dd,hh:mm:ss.fff"), _log);
        }
    }

    static public void f_UILog(string _log)
    {
        if(mine == null || !mine.uiLog || mine.uiTextLog == null)
        {
            return;
        }

        mine.listText.Add(_log);

        // Example: adding an 11th line removes the oldest one, so 10 remain.
        while(mine.listText.Count > UIMaxLine)
        {
            mine.listText.RemoveAt(0);
        }

        mine.uiTextLog.text = string.Join("\n", mine.listText.ToArray());
    }

    static public void f_UINote(string _note)
    {
        if(mine == null || !mine.uiNote || mine.uiTextNote == null)
        {
            return;
        }

        mine.uiTextNote.text = _note;
    }

    /// <summary>
    /// Builds "name[value]" pairs for each public field of T, joined by spaces. Array fields list
    /// their elements separated by commas. Properties appear by name with empty brackets, and their
    /// values are not read. The fields come from typeof(T), not from the runtime type of _class.
    /// </summary>
    static public string f_ClassLog<T>(T _class)
    {
        FieldInfo[] fields = typeof(T).GetFields();
        PropertyInfo[] props = typeof(T).GetProperties();
        
        List<string> buf = new List<string>();
        
        // フィールド
        for(int i = 0; i < fields.Length; ++i)
        {
            FieldInfo info = fields[i];
            if (!info.FieldType.IsArray)
            {
                buf.Add(string.Format("{0}[{1}]", info.Name, info.GetValue(_class)));
            }
            else
            {
                List<string> p_buf = new List<string>();
                
                // A null array becomes an empty one, which gives "name[]".
                foreach (var ja in (Array)info.GetValue(_class) ?? new object[0])
                {
                    p_buf.Add(ja.ToString());
                }
                
                buf.Add(string.Format("{0}[{1}]", info.Name, string.Join(",", p_buf.ToArray())));
            }
        }
        
        // プロパティ
        for(int i = 0; i < props.Length; ++i)
        {
            var info = props[i];
            buf.Add(string.Format("{0}[{1}]", info.Name, string.Empty));
        }
        
        return string.Join(" ", buf.ToArray());
    }

    //--------------------------------------------------------  
    /// <summary>  
    /// 指定したフォルダ内のファイル名をログに投げる
    /// _pathにはディレクトリまでのフルパス  
    /// _loopには子ディレクトリまで取りに行くか
    /// </summary>  
    //--------------------------------------------------------  
    static public void f_LogFileNames(string _path, bool _loop)
    {
        // Walks depth-first: it logs a directory's files, then descends into each subdirectory
        // when _loop is true. Output goes through f_Log, so nothing appears before Start.
        DirectoryInfo info = new DirectoryInfo(_path);
        
        DeviceLog.f_Log("Dir[" + info.Name + "]");
        
        var files = info.GetFiles();
        foreach(var item in files)
        {
            DeviceLog.f_Log("  File[" + item.Name + "](" + item.Length + ")");
        }
        
        if(_loop)
        {
            var dirs = info.GetDirectories();
            foreach(var item in dirs)
            {
                f_LogFileNames(item.FullName, _loop);
            }
        }
    }

    static public string f_GameObjectPath(GameObject _obj)
    {
        string parent = string.Empty;

        if(_obj.transform.parent != null)
        {
            // The method recurses up to the root. The root has an empty parent string, so the
            // result reads "/Root/Child".
            parent = f_GameObjectPath(_obj.transform.parent.gameObject);
        }

        return string.Format("{0}/{1}", parent, _obj.name);
    }

    void Start()
    {
        mine = this;
        // Clears the note text at startup.
        f_UINote(string.Empty);
    }
}
