/*
 * Keeps program-wide language settings in static fields: a mode, a default language, a project
 * language and the list of registered languages. currentLanguage picks the system or project
 * language by mode and passes it through ValidLanguage. ValidLanguage returns a language only if
 * it is registered and otherwise returns the default. Languages are compared as SystemLanguage
 * enum names.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Localize
{
	public enum Mode
	{
		UseSystemLanguage,
		UseProjectLanguage,
	}

	static Mode s_mode = Mode.UseProjectLanguage;
	static string s_defaultLanguage = SystemLanguage.Japanese.ToString();
	static string s_projectLanguage = SystemLanguage.Japanese.ToString();
	static string[] s_registLanguages = { SystemLanguage.Japanese.ToString() };

	public static Mode mode
	{
		get { return s_mode; }
		set { s_mode = value; }
	}
	public static string currentLanguage
	{
		get
		{
			switch ( s_mode )
			{
			case Mode.UseSystemLanguage:		return ValidLanguage( systemLanguage );
			case Mode.UseProjectLanguage:		return ValidLanguage( projectLanguage );
			}
			return defaultLanguage;
		}
	}
	public static string defaultLanguage
	{
		get { return s_defaultLanguage; }
		// An unregistered value leaves the default unchanged, since ValidLanguage then returns the
		// current default; projectLanguage behaves the same way.
		set { s_defaultLanguage = ValidLanguage( value ); }
	}
	public static string projectLanguage
	{
		get { return s_projectLanguage; }
		set { s_projectLanguage = ValidLanguage( value ); }
	}
	public static string systemLanguage
	{
		// The SystemLanguage enum name, the same form as the built-in registered entries.
		get { return Application.systemLanguage.ToString(); }
	}
	public static string[] registLanguages
	{
		get { return s_registLanguages; }
		set { s_registLanguages = value; }
	}
	/// <summary>
	/// Returns the index of _lang, else the index of the default language, else 0.
	/// </summary>
	public static int IndexOfRegistLanguages( string _lang )
	{
		for ( int i = 0; i < s_registLanguages.Length; ++i )
		{
			if ( _lang == s_registLanguages[i] )
			{
				return i;
			}
		}
		for ( int i = 0; i < s_registLanguages.Length; ++i )
		{
			if ( s_defaultLanguage == s_registLanguages[i] )
			{
				return i;
			}
		}
		return 0;
	}
	public static bool ContainsRegistLanguages( string _lang )
	{
		for ( int i = 0; i < s_registLanguages.Length; ++i )
		{
			if ( _lang == s_registLanguages[i] )
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns _lang when registered, otherwise the current default.
	/// </summary>
	public static string ValidLanguage( string _lang )
	{
		if ( ContainsRegistLanguages( _lang ) )
		{
			return _lang;
		}

		return s_defaultLanguage;
	}
}
