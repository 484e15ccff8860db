/*
 * Holds the cat master data as serialized lists, with each data list paired to a list of localized
 * rows that share its id field. Static lookups filter a list by id with LINQ and require exactly
 * one match; on none or several they report the id through QueryError and return null. The shared
 * instance is found in the scene on first use and cached. Only the data lists have public table
 * properties; the localized lists are reached only through their by-id lookups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

/// <summary>
/// ネコDB
/// </summary>
public class NekoDB : MasterDB {
	// 静的インスタンス
	static NekoDB instance;
	public static NekoDB Instance {
		get {
			// A NekoDB component must exist in a loaded scene first; otherwise this stays null and
			// every lookup below throws.
			if( instance == null ) instance = GameObject.FindObjectOfType(typeof(NekoDB)) as NekoDB;
			return instance;
		}
	}
	
	// シリアライズフィールド
	[SerializeField] private List<Maruneko>		marunekos;
	/// <summary>
	/// Each localize_ list is matched to the list above it through the same id field, for example
	/// maruneko_id.
	/// </summary>
	[SerializeField] private List<LocalizeMaruneko>		localize_marunekos;
	[SerializeField] private List<Matoneko> matonekos;
	[SerializeField] private List<LocalizeMatoneko>	localize_matonekos;
	[SerializeField] private List<MatoBoss> matobosss;
	[SerializeField] private List<LocalizeMatoBoss>	localize_matobosss;
	[SerializeField] private List<Actor>		actors;
	[SerializeField] private List<LocalizeActor>		localize_actors;

	public static ReadOnlyCollection<Maruneko> marunekoTable {
		get { return Instance.marunekos.AsReadOnly(); }
	}
	public static ReadOnlyCollection<Matoneko> matonekoTable {
		get { return Instance.matonekos.AsReadOnly(); }
	}
	public static ReadOnlyCollection<MatoBoss> matobossTable {
		get { return Instance.matobosss.AsReadOnly(); }
	}
	public static ReadOnlyCollection<Actor> actorTable {
		get { return Instance.actors.AsReadOnly(); }
	}
	
	// 静的
	public static Maruneko f_GetMarunekoById ( int _id ) {
		// Instance.marunekos is read when the query is built, outside the try; filtering runs only
		// when Single executes, inside it.
		var query = from p in Instance.marunekos where p.maruneko_id == _id select p;
		try {
			return query.Single ();
		}
		catch {
			// The catch takes any exception, so an id with no rows and an id shared by two rows
			// both end here: id 3 appearing twice calls QueryError(3) and returns null.
			QueryError ( _id );
			return null;
		}
	}
	public static LocalizeMaruneko f_GetLocalizeMarunekoById ( int _id ) {
		var query = from p in Instance.localize_marunekos where p.maruneko_id == _id select p;
		try {
			return query.Single ();
		}
		catch {
			QueryError ( _id );
			return null;
		}
	}
	public static Matoneko f_GetMatonekoById( int _id ){
		var query = from p in Instance.matonekos where p.matoneko_id == _id select p;
		try {
			return query.Single ();
		}
		catch {
			QueryError ( _id );
			return null;
		}
	}
	public static LocalizeMatoneko f_GetLocalizeMatonekoById( int _id ){
		var query = from p in Instance.localize_matonekos where p.matoneko_id == _id select p;
		try {
			return query.Single ();
		}
		catch {
			QueryError ( _id );
			return null;
		}
	}
	public static MatoBoss f_GetMatoBossById ( int _id ) {
		var query = from p in Instance.matobosss where p.matoboss_id == _id select p;
		try {
			return query.Single ();
		}
		catch {
			QueryError ( _id );
			return null;
		}
	}
	public static LocalizeMatoBoss f_GetLocalizeMatoBossById( int _id ){
		var query = from p in Instance.localize_matobosss where p.matoboss_id == _id select p;
		try {
			return query.Single ();
		}
		catch {
			QueryError ( _id );
			return null;
		}
	}
	/// <summary>
	/// Matches on actor_id, not on the row's separate id field.
	/// </summary>
	public static Actor f_GetActorById(int _id){
		var query = from _a in Instance.actors
						where _a.actor_id == _id
						select _a;
		try {
			return query.Single();
		}
		catch {
			QueryError(_id);
			return null;
		}
	}
	public static LocalizeActor f_GetLocalizeActorById(int _id){
		var query = from _a in Instance.localize_actors
						where _a.actor_id == _id
						select _a;
		try {
			return query.Single();
		}
		catch {
			QueryError(_id);
			return null;
		}
	}

	// データクラス
	[System.Serializable]
	public class Maruneko : Data
	{
		/// <summary>
		/// maruneko_id is the key that f_GetMarunekoById and f_GetLocalizeMarunekoById both search.
		/// </summary>
		[SerializeField] private int m_maruneko_id;
		public int maruneko_id { get { return m_maruneko_id; } }
		[SerializeField] private int m_model_id;
		public int model_id { get { return m_model_id; } }
		[SerializeField] private int m_rare;
		public int rare { get { return m_rare; } }
	}
	
	// データクラス
	[System.Serializable]
	public class LocalizeMaruneko : Data
	{
		/// <summary>
		/// Holds the text for the Maruneko row with the same maruneko_id; the two rows are looked
		/// up separately with the same id.
		/// </summary>
		[SerializeField] private int m_maruneko_id;
		public int maruneko_id { get { return m_maruneko_id; } }
		[SerializeField] private string m_name;
		public string name { get { return m_name; } }
		[SerializeField] private string m_text;
		public string text { get { return m_text; } }
		[SerializeField] private string m_race;
		public string race { get { return m_race; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Matoneko : Data
	{
		[SerializeField] private int m_matoneko_id;
		public int matoneko_id { get { return m_matoneko_id; } }
		[SerializeField] private int m_detail_x;
		public int detail_x { get { return m_detail_x; } }
		[SerializeField] private int m_detail_y;
		public int detail_y { get { return m_detail_y; } }
		[SerializeField] private int m_detail_scale;
		public int detail_scale { get { return m_detail_scale; } }
		[SerializeField] private string m_anime;
		public string anime { get { return m_anime; } }
	}
	
	// データクラス
	[System.Serializable]
	public class LocalizeMatoneko : Data
	{
		[SerializeField] private int m_matoneko_id;
		public int matoneko_id { get { return m_matoneko_id; } }
		[SerializeField] private string m_name;
		public string name { get { return m_name; } }
		[SerializeField] private string m_text;
		public string text { get { return m_text; } }
	}
	
	// データクラス
	[System.Serializable]
	public class MatoBoss : Data
	{
		[SerializeField] private int m_matoboss_id;
		public int matoboss_id { get { return m_matoboss_id; } }
		[SerializeField] private int m_detail_x;
		public int detail_x { get { return m_detail_x; } }
		[SerializeField] private int m_detail_y;
		public int detail_y { get { return m_detail_y; } }
		[SerializeField] private int m_detail_scale;
		public int detail_scale { get { return m_detail_scale; } }
		[SerializeField] private string m_anime;
		public string anime { get { return m_anime; } }
	}
	
	// データクラス
	[System.Serializable]
	public class LocalizeMatoBoss : Data
	{
		[SerializeField] private int m_matoboss_id;
		public int matoboss_id { get { return m_matoboss_id; } }
		[SerializeField] private string m_name;
		public string name { get { return m_name; } }
		[SerializeField] private string m_text;
		public string text { get { return m_text; } }
	}
	
	// データクラス
	[System.Serializable]
	public class Actor : Data
	{
		/// <summary>
		/// id and actor_id are separate values, and only actor_id is used by the lookups in this
		/// class.
		/// </summary>
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private int m_actor_id;
		public int actor_id { get { return m_actor_id; } }
	}
	
	// データクラス
	[System.Serializable]
	public class LocalizeActor : Data
	{
		[SerializeField] private int m_id;
		public int id { get { return m_id; } }
		[SerializeField] private int m_actor_id;
		public int actor_id { get { return m_actor_id; } }
		[SerializeField] private string m_name;
		public string name { get { return m_name; } }
		[SerializeField] private string m_text;
		public string text { get { return m_text; } }
	}
}
