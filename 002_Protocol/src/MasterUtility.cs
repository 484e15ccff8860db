/*
 * Turns master data from CSV or JSON text into typed lists of row objects, and turns such lists
 * back into dictionaries, all through reflection. CsvToTableDict or JsonToTableDict produce a list
 * of string-keyed row dictionaries. CreateTable then looks up the row class by name in
 * Assembly-CSharp, builds a matching List<T>, and fills it row by row through CreateData.
 * CreateData maps each private instance field to the key equal to the field name minus its first
 * two characters. Dictionarize applies the same key rule in reverse. Most failures are logged with
 * Debug.LogError and return null instead of throwing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;

using MiniJSON;
using MiniCSV;

public static class MasterUtility
{
/// <summary>
/// CSVをデータ辞書リストに変換
/// </summary>
/// <param name="_text">CSVテキスト</param>
/// <returns>データ辞書リスト</returns>
    public static List<object> CsvToTableDict(string _text)
    {
        return Csv.Deserialize(_text);
    }

/// <summary>
/// JSONをデータ辞書リストに変換
/// </summary>
/// <param name="_jsonText">JSONテキスト</param>
/// <returns>データ辞書リスト</returns>
    public static List<object> JsonToTableDict(string _jsonText)
    {
        // The `as` cast yields null when the JSON root is not an array, for example a single
        // object at top level.
        return Json.Deserialize(_jsonText) as List<object>;
    }
    
/// <summary>
/// クラスインスタンスを作る
/// </summary>
/// <param name="_className">クラス名</param>
/// <returns>クラスインスタンス</returns>
    public static object CreateClass(string _className)
    {
        // The name is resolved only inside Assembly-CSharp, so it must be the namespace-qualified
        // name of a type there. Activator then needs a parameterless constructor.
        var _type = Type.GetType(_className + ",Assembly-CSharp");
        if (_type == null)
        {
            Debug.LogError("MasterUtility.CreateClass(" + _className + ") : not found.");
            return null;
        }
        
        var _obj = Activator.CreateInstance(_type);
        return _obj;
    }
    
/// <summary>
/// プライベートフィールドの任意の変数に値を設定する
/// </summary>
/// <param name="_classObj">クラスインスタンス</param>
/// <param name="_fieldObj">フィールド変数</param>
    public static bool SetPrivateField(object _classObj, object _fieldObj)
    {
        // The instance's own type name is resolved again in Assembly-CSharp, so the class must
        // come from that assembly.
        var _type = Type.GetType(_classObj.GetType() + ",Assembly-CSharp");
        var _fieldInfo = _type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
        foreach(var _info in _fieldInfo)
        {
            // Matching is by exact runtime type: the first private field of that type receives the
            // value, and a field typed as a base class never matches. False means no field
            // matched.
            if (_info.FieldType == _fieldObj.GetType())
            {
                _info.SetValue(_classObj, _fieldObj);
                return true;
            }
        }
        return false;
    }

/// <summary>
/// テーブルを作る
/// </summary>
/// <param name="_dataClassName">データクラス名</param>
/// <param name="_dict">データ辞書リスト</param>
/// <returns>テーブルオブジェクト</returns>
    public static object CreateTable(string _dataClassName, List<object> _dict)
    {
        var _dataType = Type.GetType(_dataClassName + ",Assembly-CSharp");
        if (_dataType == null)
        {
            Debug.LogError("MasterUtility.CreateTable(" + _dataClassName + ") : class not found.");
            return null;
        }
        // The element type is only known at run time, so List<T> is built with MakeGenericType and
        // filled by invoking Add through reflection.
        var _tableType = typeof(List<>).MakeGenericType(_dataType);
        var _tableObj = Activator.CreateInstance(_tableType);
        
        // One bad row discards the whole table and returns null. An empty row list yields an empty
        // table.
        for (int _i = 0; _i < _dict.Count; _i++)
        {
            var _dataObj = CreateData(_dataType, _dict[_i]);
            if (_dataObj == null)
            {
                Debug.LogError("MasterUtility.CreateTable(" + _dataType + ") : can't create data : elelment[" + _i + "]");
                return null;
            }
            _tableType.GetMethod("Add").Invoke(_tableObj, new object[]{_dataObj});
        }
        return _tableObj;
    }
    
/// <summary>
/// データを作る
/// </summary>
/// <param name="_dataType">データ型</param>
/// <param name="_dict">データ辞書リスト</param>
/// <returns>データオブジェクト</returns>
    public static object CreateData(Type _dataType, object _dict)
    {
        var _dataObj = Activator.CreateInstance(_dataType);
        // Only private instance fields are filled. For example, field "m_id" reads key "id". Every
        // such field needs its key, and extra keys in the row are ignored.
        var _fieldInfo = _dataType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
        for (int _j = 0; _j < _fieldInfo.Length; _j++)
        {
            if (!((Dictionary<string,object>)_dict).ContainsKey(_fieldInfo[_j].Name.Substring(2)))
            {
                Debug.LogError("MasterUtility.CreateData(" + _dataType.Name + ") : not contains key : " + _fieldInfo[_j].Name.Substring(2));
                return null;
            }
            var _dataValue = ((Dictionary<string,object>)_dict)[_fieldInfo[_j].Name.Substring(2)];
            // A case that succeeds uses continue to go on to the next field. A case that ends in
            // break falls through to the shared conversion error below the switch.
            switch (Type.GetTypeCode(_fieldInfo[_j].FieldType))
            {
                case TypeCode.String:
                    _fieldInfo[_j].SetValue(_dataObj, Convert.ToString(_dataValue));
                    continue;
                case TypeCode.Boolean:
                    try
                    {
                        _fieldInfo[_j].SetValue(_dataObj, Convert.ToBoolean(_dataValue));
                    }
                    catch
                    {
                        // An empty cell becomes false instead of an error. Other text that cannot
                        // be converted breaks out to the error log.
                        if (_dataValue.ToString() == string.Empty)
                        {
                            _fieldInfo[_j].SetValue(_dataObj, false);
                            continue;
                        }
                        break;
                    }
                    continue;
                // From text "12" this gives 12, while "1.5" throws and fails the row. A JSON
                // number 1.5 arrives as a double and is rounded to even, giving 2.
                case TypeCode.Int32:
                    try
                    {
                        _fieldInfo[_j].SetValue(_dataObj, Convert.ToInt32(_dataValue));
                    }
                    catch
                    {
                        // An empty cell becomes 0, as in the boolean case.
                        if (_dataValue.ToString() == string.Empty)
                        {
                            _fieldInfo[_j].SetValue(_dataObj, 0);
                            continue;
                        }
                        break;
                    }
                    continue;
                case TypeCode.Int64:
                    try
                    {
                        _fieldInfo[_j].SetValue(_dataObj, Convert.ToInt64(_dataValue));
                    }
                    catch
                    {
                        if (_dataValue.ToString() == string.Empty)
                        {
                            _fieldInfo[_j].SetValue(_dataObj, 0L);
                            continue;
                        }
                        break;
                    }
                    continue;
                case TypeCode.Single:
                    try
                    {
                        // Parses text and also takes a number already typed by the JSON reader.
                        // The invariant culture keeps "1.5" parsing the same on machines whose
                        // locale uses a comma.
                        _fieldInfo[_j].SetValue(_dataObj, Convert.ToSingle(_dataValue, CultureInfo.InvariantCulture));
                    }
                    catch
                    {
                        // An empty cell becomes 0.0f. Other unparsable text breaks out to the
                        // error log.
                        if (_dataValue.ToString() == string.Empty)
                        {
                            _fieldInfo[_j].SetValue(_dataObj, 0.0f);
                            continue;
                        }
                        break;
                    }
                    continue;
                case TypeCode.Double:
                    try
                    {
                        // Same as the float case, with the invariant culture.
                        _fieldInfo[_j].SetValue(_dataObj, Convert.ToDouble(_dataValue, CultureInfo.InvariantCulture));
                    }
                    catch
                    {
                        if (_dataValue.ToString() == string.Empty)
                        {
                            _fieldInfo[_j].SetValue(_dataObj, 0.0);
                            continue;
                        }
                        break;
                    }
                    continue;
                // Any other field type, such as an array or a class, fails the whole row.
                default:
                    Debug.LogError("MasterUtility.CreateData(" + _dataType.Name + ") : " + _fieldInfo[_j].Name + " {" + _fieldInfo[_j].FieldType + "} : not support type.");
                    return null;
            }
            // This is reached only through a break from a failed conversion. The value is logged
            // both as itself and through its character array.
            Debug.LogError("MasterUtility.CreateData(" + _dataType.Name + ") : " + _fieldInfo[_j].Name + " {" + _fieldInfo[_j].FieldType + "} : can't convert : " + _dataValue + "/" + _dataValue.ToString().ToCharArray());
            return null;
        }
        return _dataObj;
    }
    
/// <summary>
/// 辞書化する
/// </summary>
/// <param name="_tableObj">テーブルオブジェクト</param>
/// <returns>データ辞書リスト</returns>
    public static List<object> Dictionarize(object _tableObj)
    {
        var _list = new List<object>();
        var _tableType = _tableObj.GetType();
        // Count and the "Item" indexer are read through reflection, so a List<T> built by
        // CreateTable works here without knowing T.
        int _tableCount = (int)_tableType.GetProperty("Count").GetValue(_tableObj, null);
        for (int _i = 0; _i < _tableCount; _i++)
        {
            var _dataObj = _tableType.GetProperty("Item").GetValue(_tableObj, new object[]{_i});
            var _dict = new Dictionary<string, object>();
            var _fields = _dataObj.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
            for (int _j = 0; _j < _fields.Length; _j++)
            {
                // This uses the same two-character prefix rule as CreateData, so the keys
                // round-trip. Values keep their field types instead of being turned back into
                // text.
                _dict.Add(_fields[_j].Name.Substring(2), _fields[_j].GetValue(_dataObj));
            }
            _list.Add(_dict);
        }
        return _list;
    }
}
