// The content of the items', the shops', the characters', the friends' and the gacha's scenes (see Scenes.cs).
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
		Row<GeneralItemListElementOyatsu>(_item.generalItemList.oyatsuScrollView);
		Row<GeneralItemListElementConsume>(_item.generalItemList.consumeScrollView);
		Row<GeneralOyatsuDetailTabCharaElementEco>(_item.generalOyatsuDetail.tabCharaOyatsuItemScrollView, _item.generalOyatsuDetail);
		Row<GeneralOyatsuDetailTabStageElementEco>(_item.generalOyatsuDetail.tabStageOyatsuItemScrollView, _item.generalOyatsuDetail);
		// A character's row stops its list scrolling while the item is held on it.
		Extra.UI.ItemScrollView _characters = _item.generalExpItemDetail.itemScrollView;
		Row<GeneralExpItemDetailElementEco>(_characters, _characters.layoutGroupItem.scrollRect);
	}

	static void Content(GeneralShop _shop)
	{
		_shop.generalNormalShopPopupBase = _shop.generalNormalShop;
		_shop.generalTemporaryShopPopupBase = _shop.generalTemporaryShop;
		Row<GeneralNormalShopCoinDiaElementEco>(_shop.generalNormalShop.coinDiaScrollView);
		Row<GeneralNormalShopMedalElementEco>(_shop.generalNormalShop.medalScrollView);
		Row<GeneralTemporaryShopElementEco>(_shop.generalTemporaryShop.temporaryShopScrollView);
	}

	// A frame around the page counter (its parent, which the scene hides and shows).
	static void Content(SceneGacha _gacha)
	{
		// The result's reward template carries its element (made as the scene holds it), its count in a frame that shows it.
		GachaResultElement _reward = _gacha.popupResult.widgets.GetComponent<GachaResultElement>("Prefab/Reward");
		_reward.textCount.transform.SetParent(Child(_reward, "Count").transform, false);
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
		// A draw's row: each play button plays one or the most; the confirm's Yes plays the draw.
		RefreshElementGacha _row = Row<RefreshElementGacha>(_gacha.pagingView, _gacha);
		foreach (string _button in new[] { "One/Center", "Two/Left", "Two/Right", "Ticket/Left", "Ticket/Right" })
			_row.widgets.GetComponent<UnityEngine.UI.Button>("Buttons/" + _button + "/Gacha").onClick.AddListener(_button.EndsWith("Right") ? _row.OnClick_PlayMax : _row.OnClick_PlayOne);
		_gacha.dialogConfirm.widgets.GetComponent<UnityEngine.UI.Button>("YesButton").onClick.AddListener(_gacha.OnClick_PlayConfirmYes);
		Row<RefreshElementTicket>(_gacha.popupTicket.scrollView, _gacha.popupTicket);
	}

	// The character info's name, typed out after a grade-up, hands on to the info once written.
	static void Content(GeneralChara _chara)
	{
		_chara.popupCharaInfo.widgets.GetComponent<Extra.UI.TextTypeWriter>("NameTypeWriter").onWritten.AddListener(_chara.popupCharaInfo.OnWritten);
		Row<RefreshItemChara>(_chara.popupCharaList.scrollView);
		Row<RefreshElementGrowDetailStage>(_chara.popupCharaInfo.scrollView, _chara.popupCharaInfo, _chara.popupEquipItem);
		// The equipment's stages: the rows read the equipment popup (no snack detail here).
		None(Row<GeneralOyatsuDetailTabStageElementEco>(_chara.popupEquipItem.scrollView), "oyatsuDetail").itemDetail = false;
		Row<RefreshElementGrowDetailStage>(_chara.popupEquipItem.scrollViewEvent, _chara.popupCharaInfo, _chara.popupEquipItem).equipElement = true;
	}

	// The friend menu's badge sits in its frame, which the menu hides and shows.
	static void Content(SceneFriend _friend)
	{
		_friend.uiFriendMenu.imageBadge.transform.SetParent(Child(_friend.uiFriendMenu, "Badge").transform, false);
		UIFriendList _list = _friend.uiFriendList;
		Row<RefreshElementFriend>(_list.scrollViewFriend, _friend, _list, _friend.popupMultiOperate).elementType = RefreshElementFriend.ElementType.Friend;
		Row<RefreshElementFriend>(_list.scrollViewRecvRequest, _friend, _list, _friend.popupMultiOperate).elementType = RefreshElementFriend.ElementType.RecvRequest;
		Row<RefreshElementFriend>(_list.scrollViewSendRequest, _friend, _list, _friend.popupMultiOperate).elementType = RefreshElementFriend.ElementType.SendRequest;
		Row<RefreshElementFriend>(_friend.popupMultiOperate.scrollView, _friend, _list, _friend.popupMultiOperate).elementType = RefreshElementFriend.ElementType.RecvRequestMultiOperate;
		foreach (DialogFriendProfile _dialog in new[] { _friend.dialogProfile, _friend.popupFriendSearch.dialogProfile })
			Row<RefreshElementFriendProfile>(_dialog.scrollView, _dialog);
	}

	// Its lists' rows (see Rows.cs).
	static void Content(GeneralProfile _profile)
	{
		Row<RefreshElementProfile>(_profile.popupSelect.scrollView, _profile.popupSelect);
	}

	// Its lists' rows (see Rows.cs).
	static void Content(GeneralPayment _payment)
	{
		Row<RefreshElementVip>(_payment.popupVipList.pagingView);
		Row<RefreshElementNekocan>(_payment.pupupNekocan.scrollView);
		Row<RefreshElementCoin>(_payment.popupCoin.scrollView);
	}
}
