// The content of the items', the shops', the payment's, the profile's and the gacha's scenes (see Scenes.cs).
using UnityEngine;

public static partial class Scenes
{
	// The popup each registers is the one it drives.
	static void Content(GeneralItem _item)
	{
		_item.generalItemListPopup = _item.generalItemList;
		_item.generalOyatsuDetailPopup = _item.generalOyatsuDetail;
		_item.generalExpItemDetailPopup = _item.generalExpItemDetail;
		_item.generalGachaTicketDetailDetailPopup = _item.generalGachaTicketDetailDetail;
	}

	static void Content(GeneralShop _shop)
	{
		_shop.generalNormalShopPopupBase = _shop.generalNormalShop;
		_shop.generalTemporaryShopPopupBase = _shop.generalTemporaryShop;
	}

	// A frame around the page counter (its parent, which the scene hides and shows).
	static void Content(SceneGacha _gacha)
	{
		GameObject _frame = Child(_gacha.pageNo.transform.parent, "PageNo");
		_gacha.pageNo.transform.SetParent(_frame.transform, false);
		// A player slot per draw type (normal, premium, event, VIP, ticket), each player (their prefabs under Resources are not here)
		// already in its slot, with its three hold pictures and no balls.
		string[] _types = { "NormalGacha", "PremiumGacha", "EventGacha", "VipGacha", "TicketGacha" };
		_gacha.gachaPlayer = new GachaPlayer[_types.Length];
		for (int i = 0; i < _types.Length; i++)
		{
			GachaPlayer _player = _gacha.gachaPlayer[i] = Prefab<GachaPlayer>(_gacha.playerParent.transform, _types[i]);
			_player.gachaTamas = new SpriteRenderer[0];
			_player.getHold = new[] { Child(_player, "GetHold1"), Child(_player, "GetHold2"), Child(_player, "GetHold3") };
		}
	}

	// The VIP list's pages scroll in its one page layout.
	static void Content(GeneralPayment _payment)
	{
		Extra.UI.PagingView _paging = _payment.popupVipList.pagingView;
		_paging.scrollRectPaging.layoutGroupEco = _paging.layoutGroupPage;
	}

	// The friend code's page opens once its window has opened, and lets go of its replies once closed.
	static void Content(GeneralProfile _profile)
	{
		_profile.popupNyacode.window.onOpened.AddListener(_profile.popupNyacode.Opened);
		_profile.popupNyacode.window.onClosed.AddListener(_profile.popupNyacode.Closed);
	}
}
