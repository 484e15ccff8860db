/*
 * Popup listing the jewel-to-nekocan exchange products. It works like the coin list: Open adjusts
 * the HUD and shows the loading overlay, then asks GameData for the products. The callback sorts
 * and stores them and builds one scroll element each before opening the window.
 * GetNekocanProductID maps a row index to its exchange id.
 */
using System;
using UnityEngine;
using Extra.UI;
using System.Collections.Generic;

public class PopupNekocanList : PopupBase
{
	[Header("Widgets")]
	public PopupWindow					window;

	[Header("ListView")]
	public ItemScrollView				scrollView;

	private List<GameData.NekocanProduct>	listNekocan = new List<GameData.NekocanProduct>();

	/// <summary>
	/// Looks up the popup registered as "NekocanList" and reloads its products. It does nothing
	/// when no such popup is registered.
	/// </summary>
	static public void ListUpdate()
	{
		PopupNekocanList popup = (PopupNekocanList)GeneralRoot.popup.Find("NekocanList");
		if(popup != null)
		{
			popup.InitNekocanList();
		}
	}

	public override void Open()
	{
		base.Open();

		// Shows a different set of HUD point counters from the coin list.
		GeneralRoot.hud.UpsidePoints(false, false, true, true);
		GeneralRoot.hud.InteractablePoints(false, false, true, false);

		GeneralRoot.hud.UpsideButtons(false);

		InitNekocanList();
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
	
	private void CallbackNekocanList(List<GameData.NekocanProduct> _listNekocan)
	{
		// Orders by sort, then by jewel cost. Example: (sort 2, 30 jewels) comes before (sort 2,
		// 60 jewels), and both come after any sort 1 product.
		_listNekocan.Sort((GameData.NekocanProduct _n1, GameData.NekocanProduct _n2)=>{
			if(_n1.sort != _n2.sort)
			{
				return _n1.sort - _n2.sort;
			}
			else
			{
				return _n1.jewel_count - _n2.jewel_count;
			}
		});
		
		listNekocan = _listNekocan;
		
		OpenNekocanList(true);
	}
	
	/// <summary>
	/// Returns -1 when the index is past the end of the list.
	/// </summary>
	public int GetNekocanProductID(int _index)
	{
		if(_index < listNekocan.Count)
		{
			return listNekocan[_index].exchange_id;
		}
		
		return -1;
	}

	private void InitNekocanList()
	{
		GeneralRoot.hud.UpsideButtons(false);

		GeneralRoot.foreground.f_NowLoading(true, 0f, 0f);

		GameData.GetNekocanProductList(CallbackNekocanList);
	}

	/// <summary>
	/// The loading overlay and the HUD buttons are restored only here, after the list has arrived.
	/// </summary>
	private void OpenNekocanList(bool _refresh)
	{
		if(_refresh)
		{
			scrollView.CreateElements(listNekocan.Count);
		}

		window.Open();

		GeneralRoot.foreground.f_NowLoading(false, 0f, 0f);
		GeneralRoot.hud.UpsideButtons(true);
	}
}
