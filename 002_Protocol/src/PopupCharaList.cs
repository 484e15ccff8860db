/*
 * Lists the player's characters in a scrolling popup and lets the player switch into a sale mode,
 * pick characters and sell them. The list is rebuilt from PlayerData.dicCharacter, sorted by a
 * sort type kept in SaveData between openings, and the scroll area is resized or tweened between a
 * list height and a sale height. Selected serials live in listSale, and the sale info panel shows
 * their summed coin and medal values. A sale is confirmed through dialogSale and sent to the
 * server; the reply rebuilds the list and, on failure, reloads character data first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Extra.UI;

public class PopupCharaList : PopupBase
{
	public enum Mode
	{
		List,
		Sale,
	}

	// ----------------------------------------------

	// Widget.
	[Header("Widgets")]
	public PopupWindow window = null;
	/// <summary>
	/// Looked up by path for text, toggles and panels such as "Title", "Counter", "Sell" and
	/// "SaleInfo".
	/// </summary>
	public WidgetAccessor widgets = null;

	// List view.
	[Header("ListView")]
	public ItemScrollView scrollView = null;
	public RectTransform scrollTransform = null;
	public SizeDeltaTween scrollSizeTween = null;

	// Dialogs.
	[Header("Dialogs")]
	public DialogCharaSale dialogSale = null;
	public DialogMessage dialogMessageOk = null;

	// ----------------------------------------------

	// Flag.
	private bool refreshList = true;
	/// <summary>
	/// True only while Open runs, so that the sale toggle being reset to off there does not reach
	/// OnClickSwitchSale.
	/// </summary>
	private bool initialize = true;
	private Mode mode = Mode.List;
	private UtilSort.CharacterSortType sortType = UtilSort.CharacterSortType.Grade;

	// List.
	private List<PlayerData.CharacterInfo> listCharacter = new List<PlayerData.CharacterInfo>();
	/// <summary>
	/// Serials of the characters picked for sale, in the order they were picked.
	/// </summary>
	private List<int> listSale = new List<int>();

	// ----------------------------------------------

	string TextListTitle { get { return LocalizeDB.f_GetLocalize("chara", "List_Title"); } }
	string TextSellTitle { get { return LocalizeDB.f_GetLocalize("chara", "List_SellTitle"); } }
	string TextSellErrorTitle { get { return LocalizeDB.f_GetLocalize("chara", "List_SellErrorTitle"); } }
	string TextSellErrorMessage { get { return LocalizeDB.f_GetLocalize("chara", "List_SellErrorMessage"); } }

	string FormatCounter { get { return LocalizeDB.f_GetLocalize("chara", "List_CounterFormat"); } }

	public bool SaleMode
	{
		get { return mode == Mode.Sale; }
	}

	public static void OpenCharaList( bool _dispose = true )
	{
		// Does nothing when no popup is registered as "CharaList".
		var p = (PopupCharaList)GeneralRoot.popup.Find( "CharaList" );
		if( p != null )
		{
			// Favorites are saved before the popup opens, and refreshList is set so that Open
			// rebuilds the scroll elements instead of reusing them.
			GeneralRoot.chara.SaveFavorite();
			p.mode = Mode.List;
			p.refreshList = true;
			if( _dispose ){ GeneralRoot.popup.PushOpenDispose( "CharaList" ); }
			else         { GeneralRoot.popup.PushOpen( "CharaList" ); }
		}
	}

	// ----------------------------------------------

	public override void Open()
	{
		initialize = true; // 初期化中

		// The sort type is loaded before SetCharaList so the first sort uses the saved order;
		// Closed writes it back.
		sortType = (UtilSort.CharacterSortType)SaveData.f_GetInt( "Chara.SortType", 0 ); // dat.
		GeneralRoot.hud.UpsideButtons( true );

		// The toggle is reset while initialize is still true, so it starts off without switching
		// modes.
		var t = widgets.GetComponent<ToggleEx>( "Sell" );
		t.isOn = false;
		mode = Mode.List;
		SetCharaList( refreshList );

		base.Open();
		window.Open();

		// callback.
		NetworkManager.f_RegisterCallback( ProtocolChara.MsgType_Sale, RecvCallback_Sale );
		initialize = false; // 初期化完了
	}

	public override void Close( bool _quick = false )
	{
		base.Close( _quick );
		window.Close( _quick );
	}

	public override void Closed()
	{
		// flag save.
		SaveData.f_SetInt( "Chara.SortType", (int)sortType );

		// callback.
		NetworkManager.f_ReleaseCallback( ProtocolChara.MsgType_Sale, RecvCallback_Sale );
	}

	public override void LeftButtonListener()
	{
		// check update favorite.
		GeneralRoot.chara.CheckUpdateFavorite( () => GeneralRoot.popup.ClosePop() );
	}

	public override void CenterButtonListener()
	{
		// blank check.
		if( mode == Mode.Sale && listSale.Any() ) 
		{
			// check update favorite.
			GeneralRoot.chara.CheckUpdateFavorite( () => dialogSale.Open( listSale.ToArray() ) );
		}
	}

	public override void RightButtonListener()
	{
		// check update favorite.
		GeneralRoot.chara.CheckUpdateFavorite( () => GeneralRoot.popup.PushOpen( "Menu" ) );
	}

	// ----------------------------------------------

	public void OnClickSort()
	{
		// Cycles through six sort types: from 5 the value becomes (5 + 1 + 6) % 6 = 0, and from 2
		// it becomes 3.
		sortType = (UtilSort.CharacterSortType)(((int)sortType + 1 + 6) % 6);
		SortList();
		SetSortButtonText();
		scrollView.layoutGroupItem.RefreshElements( false );
	}

	public void OnClickSwitchSale( bool _isOn )
	{
		// 初期化中はスルー.
		if( initialize ) { return; }

		if( _isOn )
		{
			mode = Mode.Sale;
			listSale.Clear();
			SetCharaListSale( false );
			SetSaleInfo();
		}
		else
		{
	        mode = Mode.List;
			SetCharaList( false );
		}

		SetButtons();
	}

	public void OnSelectSaleCharacter( int _serial )
	{
		// A second tap on a selected serial removes it; a new one is refused, with only a warning,
		// when the character is a favorite or has a keeper stage.
		if( listSale.Contains(_serial) )
		{
			listSale.Remove(_serial);
		}
		else
		{
			var info = PlayerData.f_GetCharacterInfo( _serial );
			if( info.favorite || info.keeper_stage_id > 0 )
			{
				Debug.LogWarning("can't sale character. favorite[" + info.favorite + "] keeper[" + info.keeper_stage_id + "]");
			}
			else
			{
				listSale.Add( _serial );
			}
		}
		SetSaleInfo();
		scrollView.layoutGroupItem.RefreshElements( false );
	}

	public void OnTweenList()
	{
		if( mode == Mode.Sale )
		{
			widgets.SetActive( "SaleInfo", true );
		}
		else
		{
		}
	}

	public void OnClickSaleYes()
	{
		dialogSale.Close();
		// Sends the whole selection in one request; the reply arrives in RecvCallback_Sale.
		NetworkManager.f_Request( new ProtocolChara.SendSale( listSale.ToArray() ) );
	}

	public void OnClickSaleNo()
	{
		dialogSale.Close();
	}

	private void RecvCallback_Sale( Protocol.NetworkRecvData _recv )
	{
		// 子ポップアップがopen時
		if( window.isClose || window.isClosed ){ return; }

		var recv = _recv as ProtocolChara.RecvSale;
		// On success the selection is cleared and the list rebuilt with _refresh true, so the
		// scroll elements are created again for the new character count.
		if( recv.apiSuccess )
		{
			listSale.Clear();
			SetCharaListSale( true );
			SetSaleInfo();

			// SE
			AudioManager.f_PlaySE( "SkillShiro", 1.0f );
		}
		else
		{
			Debug.LogWarning( "Error!!!  character sale" );
			dialogMessageOk.OpenOk( TextSellErrorTitle, TextSellErrorMessage, () => {
				// After the error dialog, character data is refreshed before the selection is
				// cleared and the sale list rebuilt.
				PlayerData.f_WarningRefreshCharacter( (bool a) => {
					listSale.Clear();
					SetCharaListSale( true );
					SetSaleInfo();
				});
			} );
		}
	}

	// ----------------------------------------------

	public int GetCharacterSerial( int _index )
	{
		if( _index < listCharacter.Count )
		{
			return listCharacter[ _index ].serial;
		}
		// Returns -1 for an index past the end of the list.
		return -1;
	}

	public List<PlayerData.CharacterInfo> GetCharacterList()
	{
		return listCharacter;
	}

	public int GetSelectSaleIndex( int _serial )
	{
		// Returns -1 when the serial is not selected, as List.IndexOf does.
		return listSale.IndexOf( _serial );
	}

	public int GetSelectSaleCount()
	{
		return listSale.Count;
	}

	// ----------------------------------------------

	private void SetCharaList( bool _refresh )
	{
		// make list.
		listCharacter = new List<PlayerData.CharacterInfo>( PlayerData.dicCharacter.Values );
		SortList();
		SetSortButtonText();

		if( scrollView.elementCount != listCharacter.Count )
		{
			 // A change in character count, such as after a sale, forces the elements to be
			 // created again even when the caller asked for a tween.
			 _refresh = true;
		}

		if( _refresh )
		{
			// create elements.
			scrollView.CreateElements( listCharacter.Count );
			scrollTransform.sizeDelta = new Vector2( 0, 815 );
		}
		else
		{
			// tween.
			scrollSizeTween.from = new Vector2( 0, 665 );
			scrollSizeTween.to = new Vector2( 0, 815 );
			scrollSizeTween.Play();
		}

		scrollView.layoutGroupItem.RefreshElements( false );

		widgets.SetText( "Title", TextListTitle );
		widgets.SetText( "Counter", string.Format(FormatCounter, listCharacter.Count) );

		widgets.SetActive( "SaleInfo", false );
		// The center (sell) button is only usable in sale mode.
		centerButton.interactable = false;

		refreshList = false;
	}

	private void SetCharaListSale( bool _refresh )
	{
		// make list.
		listCharacter = new List<PlayerData.CharacterInfo>( PlayerData.dicCharacter.Values );
		SortList();
		SetSortButtonText();

		if( scrollView.elementCount != listCharacter.Count )
		{
			 _refresh = true;
		}

		if( _refresh )
		{
	        // create elements.
			scrollView.CreateElements( listCharacter.Count );
			// Sale mode uses the smaller height of 665, reached either at once or by a tween from
			// 815.
			scrollTransform.sizeDelta = new Vector2( 0, 665 );
		}
		else
		{
			// tween.
			scrollSizeTween.from = new Vector2( 0, 815 );
			scrollSizeTween.to = new Vector2( 0, 665 );
			scrollSizeTween.Play();
		}

		scrollView.layoutGroupItem.RefreshElements( false );

		widgets.SetText( "Title", TextSellTitle );
		widgets.SetText( "Counter", string.Format(FormatCounter, listCharacter.Count) );

		centerButton.interactable = true;

		refreshList = false;
	}

	private void SetSaleInfo()
	{
		// コイン/メダル集計.
		int coin = 0;
		int medal = 0;
		// Totals the sale value of every selected character; for two picks worth 100 and 250 coin
		// the coin total is 350, shown comma-separated.
		for( int i=0; i < listSale.Count; ++i )
		{
			var info = PlayerData.f_GetCharacterInfo( listSale[i] );
			coin += info.charaDB.sale_coin;
			medal += info.charaDB.sale_medal;
		}

		widgets.SetText( "SaleInfo/Select/NowCount", listSale.Count.ToString() );
		widgets.SetText( "SaleInfo/Coin/SubHead/Text", PlayerData.f_ConvertCommaSeparate( coin ) );
		widgets.SetText( "SaleInfo/Medal/SubHead/Text", PlayerData.f_ConvertCommaSeparate( medal ) );
	}

	private void SortList()
	{
		UtilSort.SortCharacter( listCharacter, sortType, -1 );
	}

	private void SetSortButtonText()
	{
		widgets.SetText( "Sort/Image/Text", UtilSort.GetCharacterSortName( sortType ) );
	}
}
