/*
 * Holds localized strings as sheets, one per page, each with a word list, a language list and a
 * text table indexed by word and language. Refer finds the page, then the word, then the language.
 * It returns the text, or the word in parentheses when any step fails. The Index and Contains
 * helpers search the same arrays, and GetSheet and IndexOfPage fall back to entry 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Extra.UI
{
	public class LocalizeDict : MonoBehaviour
	{
		/// <summary>
		/// data[j].text[k] is the text of words[j] in languages[k], so data must line up with words
		/// and each text array with languages.
		/// </summary>
		[System.Serializable]
		public class Sheet
		{
			[System.Serializable]
			public class Data
			{
				public string[] text;

				public Data( string[] _text )
				{
					text = _text;
				}
			}

			public string name;
			public string[] words;
			public string[] languages;
			public Data[] data;

			[HideInInspector]
			public string guid;

			/// <summary>
			/// The search starts at 1 and returns 0 when not found, so entry 0 acts as the fallback
			/// word.
			/// </summary>
			public int IndexOfWord( string _word )
			{
				for ( int i = 1; i < words.Length; ++i )
				{
					if ( words[i] == _word )
					{
						return i;
					}
				}
				return 0;
			}
			public bool ContainsWord( string _word )
			{
				for ( int i = 1; i < words.Length; ++i )
				{
					if ( words[i] == _word )
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Unlike the word search this checks index 0 too, so 0 means either the first language
			/// or not found.
			/// </summary>
			public int IndexOfLanguage( string _lang )
			{
				for ( int i = 0; i < languages.Length; ++i )
				{
					if ( languages[i] == _lang )
					{
						return i;
					}
				}
				return 0;
			}
			public bool ContainsLanguage( string _lang )
			{
				for ( int i = 0; i < languages.Length; ++i )
				{
					if ( languages[i] == _lang )
					{
						return true;
					}
				}
				return false;
			}
			/// <summary>
			/// Returns the global default from Localize when this sheet lacks the language; that
			/// default is not itself checked against this sheet.
			/// </summary>
			public string ValidLanguage( string _lang )
			{
				for ( int i = 0; i < languages.Length; ++i )
				{
					if ( languages[i] == _lang )
					{
						return _lang;
					}
				}
				return Localize.defaultLanguage;
			}
		}

		public Sheet[] sheets;
		public string[] pages;

		/// <summary>
		/// pages[i] names sheets[i], so the two arrays must line up. A page of "-" returns "-" with
		/// no lookup. These searches start at index 0 and use no fallback entry; for example, a
		/// missing language yields "(word)".
		/// </summary>
		public string Refer( string _page, string _word, string _lang )
		{
			if ( _page == "-" )
			{
				return "-";
			}

			for ( int i = 0; i < pages.Length; ++i )
			{
				if ( pages[i] == _page )
				{
					Sheet sheet = sheets[i];
					for ( int j = 0; j < sheet.words.Length; ++j )
					{
						if ( sheet.words[j] == _word )
						{
							for ( int k = 0; k < sheet.languages.Length; ++k )
							{
								if ( sheet.languages[k] == _lang )
								{
									return sheet.data[j].text[k];
								}
							}
							return "(" + _word + ")";
						}
					}
					return "(" + _word + ")";
				}
			}

			return "(" + _word + ")";
		}

		/// <summary>
		/// Index 0 is skipped in the search and returned when no page matches.
		/// </summary>
		public Sheet GetSheet( string _page )
		{
			for ( int i = 1; i < pages.Length; ++i )
			{
				if ( pages[i] == _page )
				{
					return sheets[i];

				}
			}
			return sheets[0];
		}

		public int IndexOfPage( string _page )
		{
			for ( int i = 1; i < pages.Length; ++i )
			{
				if ( pages[i] == _page )
				{
					return i;
				}
			}
			return 0;
		}
		public bool ContainsPage( string _page )
		{
			for ( int i = 1; i < pages.Length; ++i )
			{
				if ( pages[i] == _page )
				{
					return true;
				}
			}
			return false;
		}
	}
}
