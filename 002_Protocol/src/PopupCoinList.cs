/*
 * Popup listing the jewel-to-coin exchange products. Opening it sets which HUD point counters
 * show, hides the HUD buttons and shows the loading overlay, then requests the product list from
 * GameData. The callback sorts the list, stores it, creates one scroll element per product, opens
 * the window, and removes the loading overlay and restores the buttons. GetCoinProductID maps a
 * row index back to its exchange id.
 */
using System;
using UnityEngine;
using Extra.UI;
using System.Collections.Generic;

public class PopupCoinList : PopupBase
{
	[Header("Widgets")]
	public PopupWindow					window;

	[Header("ListView")]
	public ItemScrollView				scrollView;

	private List<GameData.CoinProduct>	listCoin = new List<GameData.CoinProduct>();

	/// <summary>
	/// Looks up the popup registered as "CoinList" and reloads its products. It does nothing when
	/// no such popup is registered.
	/// </summary>
	static public void ListUpdate()
	{
		PopupCoinList popup = (PopupCoinList)GeneralRoot.popup.Find("CoinList");
		if(popup != null)
		{
			popup.InitCoinList();
		}
	}

	public override void Open()
	{
		base.Open();

		GeneralRoot.hud.UpsidePoints(false, true, true, false);
		GeneralRoot.hud.InteractablePoints(false, false, true, false);

		GeneralRoot.hud.UpsideButtons(false);

		InitCoinList();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);

		GeneralRoot.hud.UpsidePoints(false, false, false, false);

		window.Close(_quick);
	}

	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	public override void RightButtonListener()
	{
		GeneralRoot.popup.PushOpen("Menu");
	}
	
	private void CallbackCoinList(List<GameData.CoinProduct> _listCoin)
	{
		// Orders by sort, then by jewel cost. Example: (sort 1, 50 jewels), then (sort 1, 100
		// jewels), then (sort 2, 10 jewels).
		_listCoin.Sort((GameData.CoinProduct _c1, GameData.CoinProduct _c2)=>{
			if(_c1.sort != _c2.sort)
			{
				return _c1.sort - _c2.sort;
			}
			else
			{
				return _c1.jewel_count - _c2.jewel_count;
			}
		});
		
		listCoin = _listCoin;
		
		OpenCoinList(true);
	}
	
	/// <summary>
	/// Returns -1 when the index is past the end of the list.
	/// </summary>
	public int GetCoinProductID(int _index)
	{
		if(_index < listCoin.Count)
		{
			return listCoin[_index].exchange_id;
		}
		
		return -1;
	}

	private void InitCoinList()
	{
		GeneralRoot.hud.UpsideButtons(false);

		GeneralRoot.foreground.f_NowLoading(true, 0f, 0f);

		GameData.GetCoinProductList(CallbackCoinList);
	}

	/// <summary>
	/// With _refresh set, the scroll view recreates one element for each product in listCoin before
	/// the window opens.
	/// </summary>
	private void OpenCoinList(bool _refresh)
	{
		if(_refresh)
		{
			scrollView.CreateElements(listCoin.Count);
		}

		window.Open();

		GeneralRoot.foreground.f_NowLoading(false, 0f, 0f);
		GeneralRoot.hud.UpsideButtons(true);
	}
}
