// The content of the items', the shops' and the gacha's scenes (see Scenes.cs).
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
	}
}
