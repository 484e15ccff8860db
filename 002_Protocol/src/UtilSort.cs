/*
 * Reorders player character and oyatsu lists in place by a chosen sort type, and maps each type to
 * a localized display name. Each sort type is one List.Sort comparison, and ties fall back to ID,
 * so equal keys still come out in a fixed order. The key arrays are indexed by enum value, so
 * their order must match the enums.
 */
using UnityEngine;
using System.Collections.Generic;

public class UtilSort : MonoBehaviour
{
	public enum CharacterSortType
	{
		Newness = 0,
		Lv = 1,
		Attack = 2,
		Grade = 3,
		Favorite = 4,
		Used = 5,
		/// <summary>
		/// Max counts the real types and bounds the key lookups; it has no sort branch.
		/// </summary>
		Max = 6,
	}

	public enum OyatsuSortType
	{
		Newness = 0,
		ID = 1,
		Update = 2,
		RareUp = 3,
		RareDown = 4,
		Max = 5,
	}

	/// <summary>
	/// One key per CharacterSortType in enum order; a new type needs a key here before Max.
	/// </summary>
	static string[] characterSortLocalizeKey = new string[]
	{
		"tamaneko-sort-newness",
		"tamaneko-sort-lv",
		"tamaneko-sort-attack",
		"tamaneko-sort-grade",
		"tamaneko-sort-favorite",
		"tamaneko-sort-used",
	};

	static string[] oyatsuSortLocalizeKey = new string[]
	{
		"oyatsu-sort-newness",
		"oyatsu-sort-id",
		"oyatsu-sort-update",
		"oyatsu-sort-rareup",
		"oyatsu-sort-raredown",
	};

	/// <summary>
	/// _stageID is used only by the Attack sort, which passes it to GetTotalAttack; a type with no
	/// case, such as Max, leaves the list unchanged.
	/// </summary>
	public static void SortCharacter(List<PlayerData.CharacterInfo> _listCharacter, CharacterSortType _sortType, int _stageID = -1)
	{
		switch (_sortType)
		{
		case CharacterSortType.Newness:
			_listCharacter.Sort((_c1, _c2) =>
			{
				if (_c1.first_get_time == _c2.first_get_time)
					return _c1.character_id - _c2.character_id;
				return (int)(_c2.first_get_time - _c1.first_get_time);
			});
			break;
		case CharacterSortType.Lv:
			_listCharacter.Sort((_c1, _c2) =>
			{
				if (_c1.level == _c2.level)
					return _c1.character_id - _c2.character_id;
				// Returning c2 minus c1 puts higher first: levels 5 and 3 give 3 - 5 = -2, so
				// level 5 comes first.
				return _c2.level - _c1.level;
			});
			break;
		case CharacterSortType.Attack:
			_listCharacter.Sort((_c1, _c2) =>
			{
				if (_c1.GetTotalAttack(_stageID) == _c2.GetTotalAttack(_stageID))
					return _c1.character_id - _c2.character_id;
				// Compares instead of subtracting the attacks, returning only 1 or -1.
				return _c2.GetTotalAttack(_stageID) > _c1.GetTotalAttack(_stageID) ? 1 : -1;
			});
			break;
		case CharacterSortType.Grade:
			_listCharacter.Sort((_c1, _c2) =>
			{
				if (_c1.grade == _c2.grade)
					return _c1.character_id - _c2.character_id;
				return _c2.grade - _c1.grade;
			});
			break;
		case CharacterSortType.Favorite:
			_listCharacter.Sort((_c1, _c2) =>
			{
				if (_c1.favorite == _c2.favorite)
					return _c1.character_id - _c2.character_id;
				// Favorites go first; within each group, ascending ID breaks the tie.
				return _c1.favorite ? -1 : 1;
			});
			break;
		case CharacterSortType.Used:
			_listCharacter.Sort((_c1, _c2) =>
			{
				if (_c1.last_use_time == _c2.last_use_time)
					return _c1.character_id - _c2.character_id;
				return (int)(_c2.last_use_time - _c1.last_use_time);
			});
			break;
		}
	}

	public static string GetCharacterSortName(CharacterSortType _sortType)
	{
		string sortName = string.Empty;
		// Out-of-range values, Max included, return an empty string instead of indexing past the
		// key array.
		if (_sortType < CharacterSortType.Max)
		{
			sortName = LocalizeDB.f_GetLocalize("general", characterSortLocalizeKey[(int)_sortType]);
		}
		return sortName;
	}

	public static void SortOyatsu(List<PlayerData.OyatsuInfo> _listOyatsu, OyatsuSortType _sortType)
	{
		switch (_sortType)
		{
		case OyatsuSortType.Newness:
			_listOyatsu.Sort((_c1, _c2) =>
			{
				if (_c1.first_get_time == _c2.first_get_time)
					return _c1.oyatsu_id - _c2.oyatsu_id;
				return (int)(_c2.first_get_time - _c1.first_get_time);
			});
			break;
		case OyatsuSortType.ID:
			_listOyatsu.Sort((_c1, _c2) => _c1.oyatsu_id - _c2.oyatsu_id);
			break;
		case OyatsuSortType.Update:
			_listOyatsu.Sort((_c1, _c2) =>
			{
				if (_c1.last_update_time == _c2.last_update_time)
					return _c1.oyatsu_id - _c2.oyatsu_id;
				return (int)(_c2.last_update_time - _c1.last_update_time);
			});
			break;
		case OyatsuSortType.RareUp:
			_listOyatsu.Sort((_c1, _c2) =>
			{
				// RareUp puts higher rare first and, on ties, the higher oyatsu ID first.
				if (_c1.itemDB.rare == _c2.itemDB.rare)
					return _c2.oyatsu_id - _c1.oyatsu_id;
				return _c2.itemDB.rare - _c1.itemDB.rare;
			});
			break;
		case OyatsuSortType.RareDown:
			_listOyatsu.Sort((_c1, _c2) =>
			{
				if (_c1.itemDB.rare == _c2.itemDB.rare)
					return _c1.oyatsu_id - _c2.oyatsu_id;
				// RareDown puts lower rare first, with ties broken by ascending ID.
				return _c1.itemDB.rare - _c2.itemDB.rare;
			});
			break;
		}
	}

	public static string GetOyatsuSortName(OyatsuSortType _sortType)
	{
		string sortName = string.Empty;
		if (_sortType < OyatsuSortType.Max)
		{
			sortName = LocalizeDB.f_GetLocalize("general", oyatsuSortLocalizeKey[(int)_sortType]);
		}
		return sortName;
	}
}
