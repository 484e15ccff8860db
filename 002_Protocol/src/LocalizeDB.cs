/*
 * Holds localized text tables as serialized lists, one list per sheet, and looks up a display
 * string by sheet name, word key and language name. The lookup goes through reflection: it picks
 * the private list field whose name equals the sheet, scans its rows for a matching word, then
 * reads the property named after the language. Every result passes through f_RichText, which turns
 * simple markup into Unity rich text. GetSheetList and GetWordList use the same field scan to list
 * the sheet names and their word keys, each list starting with a "-" entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

/// <summary>
/// ローカライズDB
/// </summary>
public class LocalizeDB : MasterDB {
	// 静的インスタンス
	static LocalizeDB instance;
	/// <summary>
	/// Finds the scene's LocalizeDB on first access and caches it, so a LocalizeDB component must
	/// exist in a loaded scene before any static member here is used; otherwise this returns null
	/// and the table properties and f_GetLocalize throw.
	/// </summary>
	public static LocalizeDB Instance {
		get {
			if( instance == null ) instance = GameObject.FindObjectOfType(typeof(LocalizeDB)) as LocalizeDB;
			return instance;
		}
	}
	
	// シリアライズフィールド
	[SerializeField] private List<General>		general;
	/// <summary>
	/// Each table property returns a read-only wrapper over the serialized list, not a copy, so
	/// callers cannot add rows but do see whatever the list holds.
	/// </summary>
	public static ReadOnlyCollection<General> generalTable {
		get {
			return Instance.general.AsReadOnly();
		}
	}
	[SerializeField] private List<World>		world;
	public static ReadOnlyCollection<World> worldTable {
		get {
			return Instance.world.AsReadOnly();
		}
	}
	[SerializeField] private List<Result>		result;
	public static ReadOnlyCollection<Result> resultTable {
		get {
			return Instance.result.AsReadOnly();
		}
	}
	[SerializeField] private List<Achievement>		achievement;
	public static ReadOnlyCollection<Achievement> achievementTable {
		get {
			return Instance.achievement.AsReadOnly();
		}
	}
	[SerializeField] private List<Item>		item;
	public static ReadOnlyCollection<Item> itemTable {
		get {
			return Instance.item.AsReadOnly();
		}
	}
	[SerializeField] private List<Shop>		shop;
	public static ReadOnlyCollection<Shop> shopTable {
		get {
			return Instance.shop.AsReadOnly();
		}
	}
	[SerializeField] private List<Chara>		chara;
	public static ReadOnlyCollection<Chara> charaTable {
		get {
			return Instance.chara.AsReadOnly();
		}
	}
	[SerializeField] private List<Ranking>		ranking;
	public static ReadOnlyCollection<Ranking> rankingTable {
		get {
			return Instance.ranking.AsReadOnly();
		}
	}
	[SerializeField] private List<Friend>		friend;
	public static ReadOnlyCollection<Friend> friendTable {
		get {
			return Instance.friend.AsReadOnly();
		}
	}
	[SerializeField] private List<Gacha>		gacha;
	public static ReadOnlyCollection<Gacha> gachaTable {
		get {
			return Instance.gacha.AsReadOnly();
		}
	}
	[SerializeField] private List<Title>		title;
	public static ReadOnlyCollection<Title> titleTable {
		get {
			return Instance.title.AsReadOnly();
		}
	}
	/// <summary>
	/// The profile sheet has no table property, but GetLocalize, GetSheetList and GetWordList still
	/// reach it by its field name "profile".
	/// </summary>
	[SerializeField] private List<Profile>		profile;
	[SerializeField] private List<Payment>		payment;
	public static ReadOnlyCollection<Payment> paymentTable {
		get {
			return Instance.payment.AsReadOnly();
		}
	}
	[SerializeField] private List<Present>		present;
	public static ReadOnlyCollection<Present> presentTable {
		get {
			return Instance.present.AsReadOnly();
		}
	}
	[SerializeField] private List<Library>		library;
	public static ReadOnlyCollection<Library> libraryTable {
		get {
			return Instance.library.AsReadOnly();
		}
	}
	[SerializeField] private List<Login>		login;
	public static ReadOnlyCollection<Login> loginTable {
		get {
			return Instance.login.AsReadOnly();
		}
	}
	[SerializeField] private List<Option>		option;
	public static ReadOnlyCollection<Option> optionTable {
		get {
			return Instance.option.AsReadOnly();
		}
	}
	[SerializeField] private List<Tutorial>		tutorial;
	public static ReadOnlyCollection<Tutorial> tutorialTable {
		get {
			return Instance.tutorial.AsReadOnly();
		}
	}
	[SerializeField] private List<Events>		events;
	public static ReadOnlyCollection<Events> eventsTable {
		get {
			return Instance.events.AsReadOnly();
		}
	}

	// データクラス
	[System.Serializable]
	public class General : Data
	{
		/// <summary>
		/// Every sheet row class in this file has the same three members; GetLocalize finds them by
		/// reflection through the property names word and Japanese, so those names must not change.
		/// </summary>
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		/// <summary>
		/// The property name itself is the language key: GetLocalize calls GetProperty with its
		/// language argument, so only the exact string "Japanese" finds a value, and a new language
		/// needs a property named the same way in every row class.
		/// </summary>
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class World : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Result : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Achievement : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Item : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Shop : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Chara : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Ranking : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Friend : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Gacha : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Title : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Profile : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Payment : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Present : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Library : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Login : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Option : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Tutorial : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Events : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private string m_word;
		public string word { get { return m_word; } }
		[SerializeField] private string m_Japanese;
		public string Japanese { get { return m_Japanese; } }
	}

	// 静的関数（Instanceを省略したもの）
	public static string f_GetLocalize ( string _sheet, string _word, string _language ) { return Instance.GetLocalize(_sheet, _word, _language); }
	/// <summary>
	/// Both static forms forward to the shared instance, and this overload uses
	/// Localize.currentLanguage as it stands at the time of the call.
	/// </summary>
	public static string f_GetLocalize ( string _sheet, string _word ) { return Instance.GetLocalize(_sheet, _word, Localize.currentLanguage); }

	// シートとワードからローカライズ文字列を取得
	public string GetLocalize ( string _sheet, string _word, string _language ) {
		// Returned unchanged when nothing matches, so a missing entry shows up as its own key, for
		// example sheet "shop" and word "buy" give "(shop.buy)".
		string _text = "(" + _sheet + "." + _word + ")";
		
		// Scans the private instance fields for one whose name equals the sheet string exactly and
		// case-sensitively, so the field name such as "general" works but "generalTable" or
		// "General" does not.
		foreach( var _field in GetType ().GetFields ( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ) ){
			if( _field.Name == _sheet ){
				object _value = _field.GetValue(this);
				Type _type = _value.GetType ();
				// The rows are read through the list's Count and indexer properties ("Item" is the
				// indexer's name), which lets one loop serve every row type.
				int _count = (int)_type.GetProperty ("Count").GetValue (_value, null);
				for( int i = 0; i < _count; i++ ){
					object _item = _type.GetProperty ("Item").GetValue (_value, new object [] { i });
					Type _item_type = _item.GetType ();
					// Only the first row whose word matches is used; later rows with the same word
					// are never reached because of the break below.
					if( (string)_item_type.GetProperty ("word").GetValue (_item, null) == _word ){
						// If no property has the language's name, a warning is logged and the
						// placeholder text stays.
						if( _item_type.GetProperty (_language) != null )	_text = (string)_item_type.GetProperty (_language).GetValue (_item, null);
						else	Debug.LogWarning ("not found language[" + _language + "]");
						break;
					}
					continue;
				}
				// Field names are unique, so the search stops at the first sheet that matches,
				// whether or not a word was found in it.
				break;
			}
			continue;
		}
		
		return f_RichText(_text);
	}
	public string GetLocalize ( string _sheet, string _word ) { return GetLocalize( _sheet, _word, Localize.currentLanguage ); }
	
	// リッチテキスト対応
	public string f_RichText( string _text ){
		// Example: "A<br><red>B</red>" becomes "A", a newline, then B wrapped in a Unity color
		// tag.
		_text = _text.Replace("<br>", "\n");
		_text = _text.Replace("<red>", "<color=#da0f00ff>");
		_text = _text.Replace("</red>", "</color>");
		return _text;
	}
	
	// シート名の一覧を取得します
	public string[] GetSheetList ( ) {
		// "-" sits at index 0, so the real sheet names start at index 1.
		List<string> _list = new List<string> ( ) { "-" };
		
		foreach( var _field in GetType ().GetFields ( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ) ){
			// Only fields typed as a generic List of a Data subclass count as sheets, and the
			// names are listed in the order reflection returns them.
			if( _field.FieldType.GetGenericTypeDefinition () == typeof ( List<> ) && _field.FieldType.GetGenericArguments ()[ 0 ].IsSubclassOf ( typeof( Data ) ) ){
				_list.Add ( _field.Name );
			}
		}
		
		return _list.ToArray ();
	}

	// ワードの一覧を取得します
	public string[] GetWordList ( string _sheet ) {
		List<string> _list = new List<string> ( ) { "-" };
		
		// Uses the same exact-name field search as GetLocalize; an unknown sheet name leaves the
		// result as just {"-"}.
		foreach( var _field in GetType ().GetFields ( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ) ){
			if( _field.Name == _sheet ){
				object _value = _field.GetValue(this);
				Type _type = _value.GetType ();
				int _count = (int)_type.GetProperty ("Count").GetValue (_value, null);
				for( int i = 0; i < _count; i++ ){
					object _item = _type.GetProperty ("Item").GetValue (_value, new object [] { i });
					Type _item_type = _item.GetType ();
					// Words are added in row order with duplicates kept, so the list can hold a
					// word that GetLocalize only ever resolves to its first row.
					_list.Add ( (string)_item_type.GetProperty ("word").GetValue (_item, null) );
				}
				break;
			}
			continue;
		}
		
		return _list.ToArray ();
	}
}
