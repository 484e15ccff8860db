/*
 * Converts loosely typed tables (IDictionary trees whose leaves are numbers, strings, lists or
 * further tables) into typed values, arrays and records, and turns records back into such tables.
 * Readers take either one key or a key path. The path forms recurse through private _Proc methods
 * that carry a depth index, and f_CheckDeep stops the walk at a null table, an exhausted path or a
 * missing key. Misses return the caller's default or null instead of throwing, and failed casts
 * are logged. Records are mapped by reflection over public fields, switching on the field type's
 * name; the listed project record types go through two paired switches that recurse per nested
 * record. The class holds no state and every method is static.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/******************************************************************************/
// クラス：MiniAccessor
//	辞書型を扱いやすくする管理者
//	Jsonから辞書型に直接変換してもキャストエラーになってしまうため、辞書型から扱いやすい形に変換する
/******************************************************************************/
//
//							使用例
// 変数定義の例
//   IDictionary user_data = new Dictionary<string,object>();
//   user_data["karple"] = 1;
//   user_data["kame"] = new Dictionary<string,object>();
//   user_data["kame"]["name"] = "kaikai";
//
// 関数の例
//   int    karple = MiniAccessor.f_GetValue(dic, "karple", 0);	// user_data["karple"]が1のため 1 が返る
//   int    kame   = MiniAccessor.f_GetValue(dic, "kame",   0);	// user_data["kame"]がDictionaryのためキャストエラーで 0 が返る
//   int    name   = MiniAccessor.f_GetValue(dic, "name",   0);	// user_data["name"]がないため 0 が返る
//   Struct karple = MiniAccessor.f_GetClass<Struct>(dic, "karple");	// user_data["karple"]がintのため辞書に変換できず例外となる
//   Struct kame   = MiniAccessor.f_GetClass<Struct>(dic, "kame");		// user_data["kame"]がDictionaryのため Struct.name が "kaikai" の値が返る
//   Struct name   = MiniAccessor.f_GetClass<Struct>(dic, "name");	// user_data["name"]がないため null が返る
//
//
//                        階層が深い場合の例
// 変数設定の例
//   IDictionary main_dic = new Dictionary<string,object>();
//
// 関数の例
//   int sei_no_mon_giji_takenoko_ken = MiniAccessor.f_GetValue(main_dic, new string[]{"sei_no_mon","giji_takenoko_ken"})	// main_dic["sei_no_mon"]["giji_takenoko_ken"] がないため 0 が返る
/******************************************************************************/
public class MiniAccessor
{
	/// <summary>
	/// Has nothing to set up; every other member is static, so callers use the type directly.
	/// </summary>
	public MiniAccessor()
	{
	}

	/// <summary>
	/// Only the presence of the key is tested, so a key stored with a null value still counts as
	/// existing.
	/// </summary>
	public static bool f_IsExist(IDictionary _dic, string _key)
	{
		if( _dic is null )
		{
			return false;
		}
		else
		{
			return _dic.Contains(_key);
		}
	}

	/// <summary>
	/// True only when every table along the path exists and the last key is present; an empty path
	/// gives false.
	/// </summary>
	public static bool f_IsExist(IDictionary _dic, string[] _keys)
	{
		return f_IsExist_Proc(_dic, _keys);
	}

	/// <summary>
	/// A present key holding null goes on to f_DataCast: for a value type such as int,
	/// Convert.ChangeType fails, an error is logged and _default comes back; for string the result
	/// is null.
	/// </summary>
	public static T f_GetValue<T>(IDictionary _dic, string _key, T _default = default)
	{
		if( _dic is null )
		{
			return _default;
		}
		if( !f_IsExist(_dic, _key) )
		{
			return _default;
		}

		return f_DataCast<T>(_dic[_key], _default);
	}

	/// <summary>
	/// Each key selects one level, so {"a","b"} reads dic["a"]["b"]; a missing level or a non-table
	/// value on the way gives _default.
	/// </summary>
	public static T f_GetValue<T>(IDictionary _dic, string[] _keys, T _default = default)
	{
		return f_GetValue_Proc<T>(_dic, _keys, _default);
	}

	/// <summary>
	/// Null when the table or key is missing or the value is not a list; an element that cannot be
	/// cast becomes default(T) rather than being dropped, so the array keeps the list's length.
	/// </summary>
	public static T[] f_GetValueArray<T>(IDictionary _dic, string _key)
	{
		if( _dic is null )
		{
			return null;
		}
		if( !f_IsExist(_dic, _key) )
		{
			return null;
		}

		return f_DataToArray<T>(_dic[_key]);
	}

	public static T[] f_GetValueArray<T>(IDictionary _dic, string[] _keys)
	{
		return f_GetValueArray_Proc<T>(_dic, _keys);
	}

	/// <summary>
	/// A null or empty key maps the given table itself. A key whose value is not a table, such as
	/// an int, gives null through the as cast, not an exception.
	/// </summary>
	public static T f_GetClass<T>(IDictionary _dic, string _key = "") where T : class, new()
	{
		if( _dic is null )
		{
			return null;
		}
		if( string.IsNullOrEmpty(_key) )
		{
			return f_DictionaryToClass<T>(_dic);
		}
		if( !f_IsExist(_dic, _key) )
		{
			return null;
		}

		return f_DictionaryToClass<T>(_dic[_key] as IDictionary);
	}

	/// <summary>
	/// The root table cannot be mapped through this form, because an empty path fails in
	/// f_CheckDeep and gives null.
	/// </summary>
	public static T f_GetClass<T>(IDictionary _dic, string[] _keys) where T : class, new()
	{
		return f_GetClass_Proc<T>(_dic, _keys);
	}

	/// <summary>
	/// Elements that are not tables become null entries in the returned array.
	/// </summary>
	public static T[] f_GetClassArray<T>(IDictionary _dic, string _key) where T : class, new()
	{
		if( _dic is null )
		{
			return null;
		}
		if( !f_IsExist(_dic, _key) )
		{
			return null;
		}

		return f_DataToClassArray<T>(_dic[_key]);
	}

	public static T[] f_GetClassArray<T>(IDictionary _dic, string[] _keys) where T : class, new()
	{
		return f_GetClassArray_Proc<T>(_dic, _keys);
	}

	/// <summary>
	/// Overwrites any existing value and stores it exactly as given, with no widening of numbers.
	/// </summary>
	public static void f_SetValue<T>(IDictionary _dic, string _key, T _val)
	{
		if( _dic is null )
		{
			_dic = new Dictionary<string, object>();
		}

		_dic[_key] = _val;
	}

	/// <summary>
	/// Missing intermediate tables are created along the path; f_SetValue_Proc shows when a write
	/// is dropped.
	/// </summary>
	public static void f_SetValue<T>(IDictionary _dic, string[] _keys, T _val)
	{
		if( _dic is null )
		{
			_dic = new Dictionary<string, object>();
		}

		f_SetValue_Proc<T>(_dic, _keys, _val);
	}

	public static void f_SetClass<T>(IDictionary _dic, string _key, T _class)
	{
		if( string.IsNullOrEmpty(_key) )
		{
			// With no key the class's fields become the whole table, as f_GetClass reads it.
			IDictionary _dicClass = f_ClassToDictionary<T>(_class);
			// Clearing first means keys that the record does not write, including null nested
			// records, do not survive, so the table matches the record.
			_dic.Clear();
			foreach( DictionaryEntry _entry in _dicClass )
			{
				_dic[_entry.Key] = _entry.Value;
			}
		}
		else
		{
			// The record becomes a nested table under the key, the shape f_GetClass reads back
			// with the same key.
			f_SetValue(_dic, _key, f_ClassToDictionary<T>(_class));
		}
	}

	public static void f_SetClass<T>(IDictionary _dic, string[] _keys, T _class)
	{
		f_SetValue(_dic, _keys, f_ClassToDictionary<T>(_class));
	}

	/// <summary>
	/// Stores a List of tables, one per element; f_GetClassArray can read it back because a List is
	/// an IList.
	/// </summary>
	public static void f_SetClassArray<T>(IDictionary _dic, string _key, T[] _classes)
	{
		f_SetValue(_dic, _key, f_ClassArrayToData<T>(_classes));
	}

	public static void f_SetClassArray<T>(IDictionary _dic, string[] _keys, T[] _classes)
	{
		f_SetValue(_dic, _keys, f_ClassArrayToData<T>(_classes));
	}

	public static T f_DataCast<T>(object _obj, T _default = default)
	{
		if (typeof(T) == typeof(object))
		{
			// typeがobjectなら型が変わらないので例外が発生するのでここで判別する
			return (T)_obj;
		}
		try
		{
			// Parsers often give Int64 or Double. Read as int, a long 5 gives 5, a double 2.5
			// gives 2 because Convert rounds halves to even, and a long 3000000000 overflows, is
			// logged and gives _default.
			return (T)Convert.ChangeType(_obj, typeof(T));
		}
		catch
		{
			Debug.LogError($"f_DataCast Error obj[{_obj}] type[{typeof(T)}]");
			return _default;
		}
	}

	/// <summary>
	/// Accepts any IList, such as a List&lt;object&gt; or an array; anything else, including null,
	/// gives null.
	/// </summary>
	public static T[] f_DataToArray<T>(object _obj)
	{
		IList _list_base = _obj as IList;
		if( _list_base is null )
		{
			return null;
		}
		List<T> _list = new List<T>();
		for (int i=0; i < _list_base.Count; i++)
		{
			_list.Add( f_DataCast<T>(_list_base[i]) );
		}
		return _list.ToArray();
	}

	/// <summary>
	/// Casts each element from S to T and returns a List&lt;T&gt; as object, the shape
	/// f_DataToArray reads. Example: a float[] {1.5f} with T = double gives a List&lt;double&gt;
	/// holding 1.5.
	/// </summary>
	public static object f_ArrayToData<T,S>(S[] _datas)
	{
		List<T> _list = new List<T>();
		for (int i=0; i < _datas.Length; i++)
		{
			_list.Add( f_DataCast<T>(_datas[i]) );
		}
		return _list;
	}

	public static T f_DictionaryToClass<T>(IDictionary _dic)
	{
		// T needs a public parameterless constructor. Only public fields are mapped; properties
		// are ignored. A null table, such as a null record in a reply, gives no record.
		if( _dic is null )
		{
			return default;
		}
		// Fields with no matching key keep whatever the constructor or an initializer gave them;
		// keys in the table that match no field are ignored.
		T _class = (T)Activator.CreateInstance(typeof(T));
		foreach (var field in typeof(T).GetFields())
		{
			if( !_dic.Contains(field.Name) )
			{
				Debug.Log($"not exist key[{field.Name}]");
				continue;
			}
			object _val = _dic[field.Name];

			// Matches on the type's full name, so UInt64, Byte, Decimal and enum fields are not
			// listed here and reach the default branch.
			switch( field.FieldType.ToString() )
				{
					// A Double 2.5 into an Int32 field becomes 2 and 3.5 becomes 4, since Convert
					// rounds halves to even; a value outside the field's range throws
					// OverflowException out of this method, as nothing here catches it.
					case "System.Int16":
					case "System.Int32":
					case "System.Int64":
					case "System.UInt16":
					case "System.UInt32":
					case "System.Single":
					case "System.Double":
						// JSON null becomes zero for numeric fields, converted to the field's type.
						field.SetValue(_class, Convert.ChangeType(_val ?? 0, field.FieldType));
						break;
					// Numbers convert as nonzero meaning true; a string must parse as a Boolean
					// word such as true or False.
					case "System.Boolean":
						field.SetValue(_class, _val == null ? false : Convert.ChangeType(_val, field.FieldType));
						break;
					// A number becomes its text in the current culture, and null stays null
					// because ChangeType returns null for a reference type.
					case "System.String":
						field.SetValue(_class, Convert.ChangeType(_val, field.FieldType));
						break;
					// Array fields go through f_DataToArray, so a value that is not a list sets
					// the field to null and elements that fail to cast become zero, false or null.
					case "System.Int16[]":
						field.SetValue(_class, f_DataToArray<Int16>(_val));
						break;
					case "System.Int32[]":
						field.SetValue(_class, f_DataToArray<Int32>(_val));
						break;
					case "System.Int64[]":
						field.SetValue(_class, f_DataToArray<Int64>(_val));
						break;
					case "System.UInt16[]":
						field.SetValue(_class, f_DataToArray<UInt16>(_val));
						break;
					case "System.UInt32[]":
						field.SetValue(_class, f_DataToArray<UInt32>(_val));
						break;
					case "System.Single[]":
						field.SetValue(_class, f_DataToArray<Single>(_val));
						break;
					case "System.Double[]":
						field.SetValue(_class, f_DataToArray<Double>(_val));
						break;
					case "System.String[]":
						field.SetValue(_class, f_DataToArray<String>(_val));
						break;
					case "System.Boolean[]":
						field.SetValue(_class, f_DataToArray<bool>(_val));
						break;
					default:
						// Project record types are resolved in f_SetFieldValue_BradelinClass. A
						// type not listed there is logged and the field keeps its initial value.
						if( !f_SetFieldValue_BradelinClass(_dic, field, _class) )
						{
							Debug.LogWarning($"not found field[{field.Name}] type[{field.FieldType}]");
							continue;
						}
						break;
				}

		}
		return _class;
	}

	/// <summary>
	/// One record per list element; an element that is not a table becomes a null entry, keeping
	/// positions aligned with the list.
	/// </summary>
	public static T[] f_DataToClassArray<T>(object _obj)
	{
		IList _list_base = _obj as IList;
		if( _list_base is null )
		{
			return null;
		}
		List<T> _list = new List<T>();
		for (int i=0; i < _list_base.Count; i++)
		{
			_list.Add( f_DictionaryToClass<T>(_list_base[i] as IDictionary) );
		}
		return _list.ToArray();
	}

	public static IDictionary f_ClassToDictionary<T>(T _class)
	{
		// GetFields with no flags returns public fields, static ones included, and their values
		// are written too.
		var _fields = typeof(T).GetFields();
		Dictionary<string, object> _dic = new Dictionary<string, object>();
		foreach (var field in _fields)
		{
			switch( field.FieldType.ToString() )
				{
					// Integer fields are widened to Int64 and floating ones to Double, so readers
					// convert from those two types. Example: a Single 0.1f is stored as the Double
					// 0.100000001490116.
					case "System.Int16":
					case "System.Int32":
					case "System.Int64":
					case "System.UInt16":
					case "System.UInt32":
						_dic[field.Name] = Convert.ChangeType(field.GetValue(_class), typeof(Int64));
						break;
					case "System.Single":
					case "System.Double":
						_dic[field.Name] = Convert.ChangeType(field.GetValue(_class), typeof(Double));
						break;
					case "System.Boolean":
						_dic[field.Name] = Convert.ChangeType(field.GetValue(_class), typeof(Boolean));
						break;
					// Strings and primitive arrays are stored as the field's own reference, so
					// changing that array later also changes what the table holds.
					case "System.String":
						_dic[field.Name] = field.GetValue(_class);
						break;
					case "System.Int16[]":
					case "System.Int32[]":
					case "System.Int64[]":
					case "System.UInt16[]":
					case "System.UInt32[]":
					case "System.Single[]":
					case "System.Double[]":
					case "System.String[]":
					case "System.Boolean[]":
						_dic[field.Name] = field.GetValue(_class);
						break;
					default:
						// Types not listed in f_GetFieldValue_BradelinClass are left out of the
						// table without any log, unlike the read side.
						f_GetFieldValue_BradelinClass(_class, field, _dic);
						break;
				}

		}
		return _dic;
	}

	/// <summary>
	/// Returns a List of tables, while nested record arrays written by f_GetFieldValueClassArray
	/// are IDictionary arrays; the read side accepts both because each is an IList.
	/// </summary>
	public static object f_ClassArrayToData<T>(T[] _classes)
	{
		List<IDictionary> _list = new List<IDictionary>();
		for (int i=0; i < _classes.Length; i++)
		{
			_list.Add( f_ClassToDictionary<T>(_classes[i]) );
		}
		return _list;
	}

	/// <summary>
	/// Each call handles _keys[_deep]. A value that is not a table turns into null through the as
	/// cast, and the next f_CheckDeep ends the walk with false.
	/// </summary>
	private static bool f_IsExist_Proc(IDictionary _dic, string[] _keys, int _deep = 0)
	{
		if( !f_CheckDeep(_dic, _keys, _deep) )
		{
			return false;
		}

		string _key = _keys[_deep];
		object _val = _dic[_key];
		if( (_keys.Length) == (_deep + 1) )
		{
			return f_IsExist(_dic, _key);
		}
		else
		{
			return f_IsExist_Proc(_val as IDictionary, _keys, _deep + 1);
		}
	}

	/// <summary>
	/// Example: keys {"sei_no_mon","giji_takenoko_ken"} on {sei_no_mon: {giji_takenoko_ken: 3}}.
	/// Depth 0 finds the inner table and recurses, and depth 1 is the last key, so 3 is cast. If
	/// sei_no_mon held 7 instead, the as cast gives null and _default comes back.
	/// </summary>
	private static T f_GetValue_Proc<T>(IDictionary _dic, string[] _keys, T _default = default, int _deep = 0)
	{
		if( !f_CheckDeep(_dic, _keys, _deep) )
		{
			return _default;
		}

		string _key = _keys[_deep];
		object _val = _dic[_key];
		if( (_keys.Length) == (_deep + 1) )
		{
			return f_DataCast<T>(_val, _default);
		}
		else
		{
			return f_GetValue_Proc<T>(_val as IDictionary, _keys, _default, _deep + 1);
		}
	}

	/// <summary>
	/// Same walk as f_GetValue_Proc; at the last key the value goes to f_DataToArray, so a non-list
	/// leaf gives null.
	/// </summary>
	private static T[] f_GetValueArray_Proc<T>(IDictionary _dic, string[] _keys, int _deep = 0)
	{
		if( !f_CheckDeep(_dic, _keys, _deep) )
		{
			return null;
		}

		string _key = _keys[_deep];
		object _val = _dic[_key];
		if( (_keys.Length) == (_deep + 1) )
		{
			return f_DataToArray<T>(_val);
		}
		else
		{
			return f_GetValueArray_Proc<T>(_val as IDictionary, _keys, _deep + 1);
		}
	}

	/// <summary>
	/// Same walk; at the last key a value that is not a table gives null through the as cast.
	/// </summary>
	private static T f_GetClass_Proc<T>(IDictionary _dic, string[] _keys, int _deep = 0) where T : class, new()
	{
		if( !f_CheckDeep(_dic, _keys, _deep) )
		{
			return null;
		}

		string _key = _keys[_deep];
		object _val = _dic[_key];
		if( (_keys.Length) == (_deep + 1) )
		{
			return f_DictionaryToClass<T>(_val as IDictionary);
		}
		else
		{
			return f_GetClass_Proc<T>(_val as IDictionary, _keys, _deep + 1);
		}
	}

	/// <summary>
	/// Same walk; at the last key the list goes to f_DataToClassArray.
	/// </summary>
	private static T[] f_GetClassArray_Proc<T>(IDictionary _dic, string[] _keys, int _deep = 0) where T : class, new()
	{
		if( !f_CheckDeep(_dic, _keys, _deep) )
		{
			return null;
		}

		string _key = _keys[_deep];
		object _val = _dic[_key];
		if( (_keys.Length) == (_deep + 1) )
		{
			return f_DataToClassArray<T>(_val);
		}
		else
		{
			return f_GetClassArray_Proc<T>(_val as IDictionary, _keys, _deep + 1);
		}
	}

	/// <summary>
	/// Unlike the readers, this creates missing levels, so the path is built as it is walked; an
	/// empty path writes nothing.
	/// </summary>
	private static void f_SetValue_Proc<T>(IDictionary _dic ,string[] _keys, T _val, int _deep = 0)
	{
		if( _dic == null )
		{
			return;
		}
		if( (_keys.Length) <= _deep )
		{
			return;
		}

		string _key = _keys[_deep];
		if( (_keys.Length) == (_deep + 1) )
		{
			_dic[_key] = _val;
		}
		else
		{
			IDictionary _val_dic = null;
			if( _dic.Contains(_key) )
			{
				// An existing value that is not a Dictionary<string, object>, such as an int or a
				// Hashtable, becomes null here. The next call then returns, nothing is written,
				// and the old value stays in place.
				_val_dic = _dic[_key] as Dictionary<string, object>;
			}
			else
			{
				_val_dic = new Dictionary<string, object>();
				_dic[_key] = _val_dic;
			}
			f_SetValue_Proc<T>(_val_dic, _keys, _val, _deep + 1);
		}
	}

	/// <summary>
	/// Shared guard of the path walkers: go on only if there is a table, an unread key remains and
	/// that key is present.
	/// </summary>
	private static bool f_CheckDeep(IDictionary _dic ,string[] _keys, int _deep)
	{
		if( _dic == null )
		{
			return false;
		}
		if( (_keys.Length) <= _deep )
		{
			return false;
		}

		return _dic.Contains(_keys[_deep]);
	}


	private static void f_SetFieldValueClass<T,S>(IDictionary _dic ,System.Reflection.FieldInfo _field, T _class)
	{
		// The caller has already found the key. A nested value that is not a table gives a null
		// field, because ChangeType returns null for a null value and a class type; a matching
		// record comes through unchanged.
		_field.SetValue(_class, Convert.ChangeType(f_DictionaryToClass<S>(_dic[_field.Name] as IDictionary), _field.FieldType));
	}
	private static void f_SetFieldValueClassArray<T,S>(IDictionary _dic ,System.Reflection.FieldInfo _field, T _class)
	{
		var _field_class_list = new List<S>();
		var _field_class_list_base = _dic[_field.Name] as IList;
		// A null list leaves the field null, as f_DataToArray does for a list of values.
		if (_field_class_list_base == null)
		{
			_field.SetValue(_class, null);
			return;
		}
		for (int i = 0; i < _field_class_list_base.Count; i++)
		{
			// Elements that are not tables become null entries, so the array keeps the list's
			// length.
			_field_class_list.Add(f_DictionaryToClass<S>(_field_class_list_base[i] as IDictionary));
		}
		_field.SetValue(_class, Convert.ChangeType(_field_class_list.ToArray(), _field.FieldType));
	}
	private static void f_GetFieldValueClass<T,S>(T _class, System.Reflection.FieldInfo _field, IDictionary _dic)
	{
		var _field_class = (S)_field.GetValue(_class);
		// A null record writes no key, as a null record array does.
		if (_field_class == null)
		{
			return;
		}
		_dic[_field.Name] = f_ClassToDictionary<S>(_field_class);
	}
	private static void f_GetFieldValueClassArray<T,S>(T _class, System.Reflection.FieldInfo _field, IDictionary _dic)
	{
		var _field_class_list_base = _field.GetValue(_class) as S[];
		// A null array writes no key, so reading the table back leaves the field null.
		if (_field_class_list_base == null)
		{
			return;
		}
		var _dic_list = new List<IDictionary>();
		foreach (var _field_class in _field_class_list_base)
		{
			_dic_list.Add(f_ClassToDictionary<S>(_field_class));
		}
		// Stores an IDictionary array, which f_SetFieldValueClassArray reads back as an IList.
		_dic[_field.Name] = _dic_list.ToArray();
	}


	/// <summary>
	/// Case names must match Type.ToString of the field type exactly. A new record type needs an
	/// entry here and in f_GetFieldValue_BradelinClass, or it will be read but not written, or the
	/// reverse. Returns false only when the type is not listed.
	/// </summary>
	private static bool f_SetFieldValue_BradelinClass<T>(IDictionary _dic ,System.Reflection.FieldInfo _field, T _class)
	{
		switch( _field.FieldType.ToString() )
			{
				// Nested types print as Outer+Inner in Type.ToString, and array types add []. Each
				// listed record goes back through f_DictionaryToClass, so its own fields follow
				// the same rules and may nest further.
				case "PlayerData+PlayerBaseData":
					f_SetFieldValueClass<T, PlayerData.PlayerBaseData>(_dic, _field, _class);
					return true;
				case "PlayerData+PlayerUserExpData":
					f_SetFieldValueClass<T, PlayerData.PlayerUserExpData>(_dic, _field, _class);
					return true;
				case "PlayerData+PlayerHeartData":
					f_SetFieldValueClass<T, PlayerData.PlayerHeartData>(_dic, _field, _class);
					return true;
				case "PlayerData+PlayerJewelData":
					f_SetFieldValueClass<T, PlayerData.PlayerJewelData>(_dic, _field, _class);
					return true;
				case "PlayerData+PlayerCoinData":
					f_SetFieldValueClass<T, PlayerData.PlayerCoinData>(_dic, _field, _class);
					return true;
				case "PlayerData+PlayerMedalData":
					f_SetFieldValueClass<T, PlayerData.PlayerMedalData>(_dic, _field, _class);
					return true;
				case "PlayerData+PlayerVipData":
					f_SetFieldValueClass<T, PlayerData.PlayerVipData>(_dic, _field, _class);
					return true;
				case "PlayerData+RankingCharacterInfo[]":
					f_SetFieldValueClassArray<T, PlayerData.RankingCharacterInfo>(_dic, _field, _class);
					return true;
				case "PlayerData+FriendAchievementUserInfo":
					f_SetFieldValueClass<T, PlayerData.FriendAchievementUserInfo>(_dic, _field, _class);
					return true;
				case "PlayerData+SetOyatsu[]":
					f_SetFieldValueClassArray<T, PlayerData.SetOyatsu>(_dic, _field, _class);
					return true;
				case "PlayerData+LoginBonusReward[]":
					f_SetFieldValueClassArray<T, PlayerData.LoginBonusReward>(_dic, _field, _class);
					return true;

				case "GameData+NormalShopOrderData[]":
					f_SetFieldValueClassArray<T, GameData.NormalShopOrderData>(_dic, _field, _class);
					return true;
				case "GameData+TemporaryShopOrderData[]":
					f_SetFieldValueClassArray<T, GameData.TemporaryShopOrderData>(_dic, _field, _class);
					return true;
				case "GameData+GrowEventChara[]":
					f_SetFieldValueClassArray<T, GameData.GrowEventChara>(_dic, _field, _class);
					return true;
				case "GameData+BingoEventSheet[]":
					f_SetFieldValueClassArray<T, GameData.BingoEventSheet>(_dic, _field, _class);
					return true;
				case "ProtocolBattle+RoomUserData":
					f_SetFieldValueClass<T, ProtocolBattle.RoomUserData>(_dic, _field, _class);
					return true;
				case "ProtocolBattle+RoomUserData[]":
					f_SetFieldValueClassArray<T, ProtocolBattle.RoomUserData>(_dic, _field, _class);
					return true;
				case "ProtocolBattle+StageLayout[]":
					f_SetFieldValueClassArray<T, ProtocolBattle.StageLayout>(_dic, _field, _class);
					return true;
				case "ProtocolBattle+BattleUserData[]":
					f_SetFieldValueClassArray<T, ProtocolBattle.BattleUserData>(_dic, _field, _class);
					return true;
				// False makes f_DictionaryToClass log a warning and leave the field as
				// constructed.
				default:
					return false;
			}
	}

	
	/// <summary>
	/// This mirrors f_SetFieldValue_BradelinClass. Keep the two case lists identical.
	/// </summary>
	private static void f_GetFieldValue_BradelinClass<T>(T _class, System.Reflection.FieldInfo _field, IDictionary _dic)
	{
		// Each listed record is written through f_ClassToDictionary, so nested records are widened
		// and flattened by the same rules as the outer one.
		switch( _field.FieldType.ToString() )
			{
				case "PlayerData+PlayerBaseData":
					f_GetFieldValueClass<T, PlayerData.PlayerBaseData>(_class, _field, _dic);
					break;
				case "PlayerData+PlayerUserExpData":
					f_GetFieldValueClass<T, PlayerData.PlayerUserExpData>(_class, _field, _dic);
					break;
				case "PlayerData+PlayerHeartData":
					f_GetFieldValueClass<T, PlayerData.PlayerHeartData>(_class, _field, _dic);
					break;
				case "PlayerData+PlayerJewelData":
					f_GetFieldValueClass<T, PlayerData.PlayerJewelData>(_class, _field, _dic);
					break;
				case "PlayerData+PlayerCoinData":
					f_GetFieldValueClass<T, PlayerData.PlayerCoinData>(_class, _field, _dic);
					break;
				case "PlayerData+PlayerMedalData":
					f_GetFieldValueClass<T, PlayerData.PlayerMedalData>(_class, _field, _dic);
					break;
				case "PlayerData+PlayerVipData":
					f_GetFieldValueClass<T, PlayerData.PlayerVipData>(_class, _field, _dic);
					break;
				case "PlayerData+RankingCharacterInfo[]":
					f_GetFieldValueClassArray<T, PlayerData.RankingCharacterInfo>(_class, _field, _dic);
					break;
				case "PlayerData+FriendAchievementUserInfo":
					f_GetFieldValueClass<T, PlayerData.FriendAchievementUserInfo>(_class, _field, _dic);
					break;
				case "PlayerData+SetOyatsu[]":
					f_GetFieldValueClassArray<T, PlayerData.SetOyatsu>(_class, _field, _dic);
					break;
				case "PlayerData+LoginBonusReward[]":
					f_GetFieldValueClassArray<T, PlayerData.LoginBonusReward>(_class, _field, _dic);
					break;

				case "GameData+NormalShopOrderData[]":
					f_GetFieldValueClassArray<T, GameData.NormalShopOrderData>(_class, _field, _dic);
					break;
				case "GameData+TemporaryShopOrderData[]":
					f_GetFieldValueClassArray<T, GameData.TemporaryShopOrderData>(_class, _field, _dic);
					break;
				case "GameData+GrowEventChara[]":
					f_GetFieldValueClassArray<T, GameData.GrowEventChara>(_class, _field, _dic);
					break;
				case "GameData+BingoEventSheet[]":
					f_GetFieldValueClassArray<T, GameData.BingoEventSheet>(_class, _field, _dic);
					break;
				case "ProtocolBattle+RoomUserData":
					f_GetFieldValueClass<T, ProtocolBattle.RoomUserData>(_class, _field, _dic);
					break;
				case "ProtocolBattle+RoomUserData[]":
					f_GetFieldValueClassArray<T, ProtocolBattle.RoomUserData>(_class, _field, _dic);
					break;
				case "ProtocolBattle+StageLayout[]":
					f_GetFieldValueClassArray<T, ProtocolBattle.StageLayout>(_class, _field, _dic);
					break;
				case "ProtocolBattle+BattleUserData[]":
					f_GetFieldValueClassArray<T, ProtocolBattle.BattleUserData>(_class, _field, _dic);
					break;
			}
	}
	
}
