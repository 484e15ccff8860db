/*
 * Popup listing the characters in the player's library, sortable by five keys, with the chosen key
 * kept in save data between opens. OpenProfileList flags the list for rebuild and pushes the
 * popup. Open restores the saved key, and InitInfo rebuilds, sorts and creates the scroll elements
 * only when flagged. Scroll elements read their character through GetCharacterID, so element
 * positions follow the sorted order. OnClick_Sort cycles the key, re-sorts in place and refreshes
 * the existing elements, and Close writes the key back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Extra.UI;

/// <summary>
/// おともリストを表示するポップアップ.
/// </summary>
public class PopupProfileSelectList : PopupBase
{
	/// <summary>
	/// ならびかえの種類.
	/// </summary>
	public enum Sort
	{
		ID,
		Newness,
		Grade,
		Element,
		BattleType,

		/// <summary>
		/// Max is the number of sort kinds and the wrap point for OnClick_Sort; it is not a sort
		/// itself.
		/// </summary>
		Max,
	}

	/// <summary>
	/// Copy of the fields the sorts compare, taken from the library entry and the character table
	/// when the list is built.
	/// </summary>
	private class SortProfile
	{
		public int character_id;
		public long first_get_time;
		public int grade;
		public int element;
		public int battle_type;
	}

	/// <summary>
	/// Save data key under which the sort kind is stored as an int between opens.
	/// </summary>
	private const string KeyProfileListSort = "Key_GeneralProfile_ListSort";

	[Header("Widgets")]
	public PopupWindow window;

	public WidgetAccessor widgets;

	[Header("ListView")]
	public ItemScrollView scrollView;

	// リストの更新の有無.
	private bool refreshList = false;

	// タマネコリスト.
	private List<SortProfile> listTamaneko = new List<SortProfile>();

	// ならびかえ.
	private Sort sort;
	
	/// <summary>
	/// The index is a position in the current sorted list.
	/// </summary>
	public int GetCharacterID(int _index)
	{
		return listTamaneko[_index].character_id;
	}

	////////////////////////////////////////////////
	// テキストローカライズ用.

	private string TextCountFormat  				{ get { return LocalizeDB.f_GetLocalize("profile", "Select_CountFormat"); } }

	////////////////////////////////////////////////
	// GeneralPopup.

	/// <summary>
	/// ポップアップを開く.
	/// </summary>
	public static void OpenProfileList()
	{
		PopupProfileSelectList popup = (PopupProfileSelectList)GeneralRoot.popup.Find("ProfileSelectList");
		if(popup != null)
		{
			// リスト表示フラグを更新.
			popup.refreshList = true;

			GeneralRoot.popup.PushOpen("ProfileSelectList");
		}
	}

	public void OnSelectCharacter(int _characterID)
	{
		// Passes the IDs in the current sort order together with the selected one.
		var list = listTamaneko.Select(_p => _p.character_id).ToList();
		PopupCharaInfo.OpenProfileInfo(list, _characterID);
	}

	public override void Open()
	{
		base.Open();

		GeneralRoot.hud.UpsidePoints(true, false, false, false);
		GeneralRoot.hud.UpsideButtons(true);

		// 前回保存した値で初期化.
		sort = (Sort)SaveData.f_GetInt(KeyProfileListSort, 0);

		// リスト構築.
		InitInfo();

		// ウインドウを開く.
		window.Open();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);

		GeneralRoot.hud.UpsidePointsDefault();
		
		// ウインドウを閉じる.
		window.Close(_quick);

		// ポップアップを閉じるときに保存する.
		SaveData.f_SetInt(KeyProfileListSort, (int)sort);
	}

	////////////////////////////////////////////////
	// クリックイベント.

	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}
	public void OnClick_Sort()
	{
		// 順番を切り替す.
		sort = (Sort)((int)sort + 1);
		// Wraps from the last kind back to ID: BattleType + 1 equals Max, which becomes ID.
		if((int)sort >= (int)Sort.Max) sort = Sort.ID;

		SortList();

		SetSortButtonText();

		// Refreshes the existing elements only; the element count stays the same because sorting
		// neither adds nor removes entries.
		scrollView.layoutGroupItem.RefreshElements(false);
	}

	/// <summary>
	/// ポップアップの初期情報を取得.
	/// </summary>
	private void InitInfo()
	{
		// リスト更新処理.
		if(refreshList)
		{
			// リストを初期化.
			listTamaneko.Clear();

			// 辞書からリスト構築.
			foreach(var _tamaneko in PlayerData.dicLibraryCharacter.Keys)
			{
				// Each library entry becomes one row, and the character table supplies its grade,
				// element and battle type.
				var libChara = PlayerData.dicLibraryCharacter[_tamaneko];
				var chara = CharacterDB.f_GetCharacterById(libChara.character_id);
				listTamaneko.Add(new SortProfile()
				{
					character_id = libChara.character_id,
					first_get_time = libChara.first_get_time,
					grade = chara.grade,
					element = chara.element,
					battle_type = chara.battle_type
				});
			}

			// 順番を初期化.
			SortList();

			// ソートボタン.
			SetSortButtonText();

			// リスト表示.
			scrollView.CreateElements(listTamaneko.Count);
		}

		// リスト表示を切り替える.
		refreshList = false;

		// タマネコの保有数表示.
		widgets.SetText("Summary", string.Format(TextCountFormat, listTamaneko.Count));
	}

	/// <summary>
	/// リストの順番を入れ替える.
	/// </summary>
	private void SortList()
	{
		switch(sort)
		{
		// IDごとに整列.
		case Sort.ID:
			// Ascending character ID.
			listTamaneko.Sort((_c1, _c2) =>
			{ 
				return _c1.character_id - _c2.character_id; 
			});
			break;

		// 入手日時ごとに整列してキャラクターIDで整列.
		case Sort.Newness:
			listTamaneko.Sort((_c1, _c2) => 
			{
				// Newest first by first_get_time; equal times fall back to ascending ID.
				if(_c1.first_get_time != _c2.first_get_time) return (int)(_c2.first_get_time - _c1.first_get_time);
				return _c1.character_id - _c2.character_id; 
			});
			break;

		// レアリティごとに整列してキャラクターIDで整列.
		case Sort.Grade:
			listTamaneko.Sort((_c1, _c2) => 
			{
				// Highest grade first, with ties broken by ascending ID.
				if(_c1.grade != _c2.grade) return _c2.grade - _c1.grade;
				return _c1.character_id - _c2.character_id; 
			});
			break;
			
		// 属性ごとに整列してキャラクターIDで整列.
		case Sort.Element:
			listTamaneko.Sort((_c1, _c2) => 
			{
				// Element and battle type both sort ascending, with ties broken by ID.
				if(_c1.element != _c2.element) return _c1.element - _c2.element;
				return _c1.character_id - _c2.character_id; 
			});
			break;
			
		// タイプごとに整列してキャラクターIDで整列.
		case Sort.BattleType:
			listTamaneko.Sort((_c1, _c2) => 
			{
				if(_c1.battle_type != _c2.battle_type) return _c1.battle_type - _c2.battle_type;
				return _c1.character_id - _c2.character_id; 
			});
			break;
		}
	}

	/// <summary>
	/// リスト切り替えボタンの文字を変更.
	/// </summary>
	private void SetSortButtonText()
	{
		// Any sort value outside the five listed leaves the button text empty.
		string text = string.Empty;
		switch(sort)
		{
		case Sort.ID: 			text = LocalizeDB.f_GetLocalize("general", "tamaneko-sort-id"); break;
		case Sort.Newness: 		text = LocalizeDB.f_GetLocalize("general", "tamaneko-sort-newness"); break;
		case Sort.Grade: 		text = LocalizeDB.f_GetLocalize("general", "tamaneko-sort-grade"); break;
		case Sort.Element: 		text = LocalizeDB.f_GetLocalize("general", "tamaneko-sort-element"); break;
		case Sort.BattleType: 	text = LocalizeDB.f_GetLocalize("general", "tamaneko-sort-type"); break;
		}
		widgets.SetText("SortButton/Image/Text", text);
	}
}
