// The scrolling lists' rows (see Scenes.cs): a list makes its rows as clones of its template, so the template holds the row's
// component, the row's refresh on the template's onRefresh and the row's references to its scene's objects, as a scene file holds
// them. A list whose code fills its rows another way (the payment list makes its own) keeps that way.
using System;
using System.Linq;
using System.Reflection;
using Extra.UI;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
	// The rows of the lists of the scene under the root, set with its content (Apply).
	static void Rows(GameObject _root)
	{
		foreach (MonoBehaviour _main in _root.GetComponents<MonoBehaviour>())
			switch (_main)
			{
			case GeneralLogin _login:
				Row<RefreshElementLoginBonus>(_login.popupLoginBonus.scrollView, _login.popupLoginBonus);
				// The popup's rows read the popup's ranking: they have no view and no challenge.
				RankingElementWeekly _popupRow = None(Row<RankingElementWeekly>(_login.popupWeeklyRanking.scrollView, _login.popupWeeklyRanking), "view", "challengeButton");
				_popupRow.charaThumbs = Slots(_popupRow.charaThumbs, 3);
				RefreshElementRankingRewardDaily _dailyReward = Row<RefreshElementRankingRewardDaily>(_login.popupRankingReward.dailyScrollView, _login.popupRankingReward);
				_dailyReward.charaThumbs = Slots(_dailyReward.charaThumbs, 3);
				RefreshElementRankingRewardWeekly _weeklyReward = Row<RefreshElementRankingRewardWeekly>(_login.popupRankingReward.weeklyScrollView, _login.popupRankingReward);
				_weeklyReward.charaThumbs = Slots(_weeklyReward.charaThumbs, 3);
				break;
			case SceneRanking _ranking:
				// Each ranked player's row shows the player's three characters; the weekly rows read their view's ranking (no popup).
				RankingElementDaily _dailyRow = Row<RankingElementDaily>(_ranking.viewDaily.scrollView, _ranking.viewDaily);
				_dailyRow.charaThumbs = Slots(_dailyRow.charaThumbs, 3);
				RankingElementWeekly _weeklyRow = None(Row<RankingElementWeekly>(_ranking.viewWeekly.scrollView, _ranking.viewWeekly), "popup");
				_weeklyRow.charaThumbs = Slots(_weeklyRow.charaThumbs, 3);
				Row<RankingDialogElementDaily>(_ranking.viewDaily.dialogReward.scrollView, _ranking.viewDaily.dialogReward);
				Row<RankingDialogElementWeekly>(_ranking.viewWeekly.dialogReward.scrollView, _ranking.viewWeekly.dialogReward);
				break;
			case ScenePresent _present:
				Row<PresentElementPresent>(_present.viewPresent.scrollView, _present.viewPresent);
				Row<PresentElementHistory>(_present.viewHistory.scrollView, _present.viewHistory);
				break;
			case SceneLibrary _library:
				Row<LibraryElementActor>(_library.viewActor.scrollView, _library.viewActor, _library.popupActor);
				Row<LibraryElementMaruneko>(_library.viewMaruneko.scrollView, _library.viewMaruneko, _library.popupMaruneko);
				Row<LibraryElementMatoneko>(_library.viewMatoneko.scrollView, _library.viewMatoneko, _library.popupMatoneko);
				Row<LibraryElementTamaneko>(_library.viewTamaneko.scrollView, _library.viewTamaneko, _library.popupTamaneko);
				break;
			case SceneAchieve _achieve:
				Row<RefreshElementAchieve>(_achieve.scrollViewDaily, _achieve).daily = true;
				Row<RefreshElementAchieve>(_achieve.scrollViewAchieve, _achieve);
				// The friend missions' confirmation, one in the scene.
				Row<RefreshElementFriendAchieve>(_achieve.scrollViewFriend, _achieve, Child(_achieve, "DialogConfirm", typeof(DialogConfirm)).GetComponent<DialogConfirm>());
				Row<RefreshElementAchieveReward>(_achieve.dialogReward.scrollViewReward, _achieve.dialogReward);
				break;
			case GeneralEvents _events:
				Row<ElementEventList>(_events.popupEventList.scrollView, _events.popupEventList);
				// Each reward's row shows the bingo card's 9 cards.
				ElementEventGetBingoReward _line = Row<ElementEventGetBingoReward>(_events.dialogEventGetBingoReward.scrollView);
				_line.cards = Slots(_line.cards, 9);
				ElementEventGetCardReward _cell = Row<ElementEventGetCardReward>(_events.dialogEventGetCardReward.scrollView);
				_cell.cards = Slots(_cell.cards, 9);
				break;
			case GeneralStage _stage:
				Row<StageElementDropIcon>(_stage.popupStageDetail.itemScrollView, _stage.popupStageDetail);
				Row<StageElementCharaIcon>(_stage.selectChara.scrollViewCharacter, _stage.selectChara, _stage);
				// The banneko popup lists and picks the stage's banneko, one selection in the scene (as the deck's).
				_stage.popupSelectBanneko.selectBanneko = _stage.selectBanneko;
				Row<StageElementBannekoIcon>(_stage.selectBanneko.scrollViewBanneko, _stage.selectBanneko, _stage);
				break;
			case SceneResult _result:
				Row<ResultElementDropItemIcon>(_result.resultNormal.dropScrollView, _result.resultNormal);
				Row<ResultElementDropItemIcon>(_result.resultSkip.skipDropScrollView, _result.resultSkip);
				break;
			case SceneWorld _world:
				// The map's dialogs' boss list.
				Row<UIWorldDialogStageBossElement>(_world.GetComponentInChildren<UIWorld>(true).UIDialogManager.stageBossScrollView);
				break;
			case SceneBattleRoom _lobby:
				Row<UIBattleRoomElementArea>(_lobby.room.areaScrollView, _lobby.room);
				Row<UIBattleRoomElementSearchRoom>(_lobby.room.popupBattleSearch.roomScrollView, _lobby.room);
				break;
			case SceneGacha _gacha:
				Row<RefreshElementGacha>(_gacha.pagingView, _gacha);
				Row<RefreshElementTicket>(_gacha.popupTicket.scrollView, _gacha.popupTicket);
				break;
			case SceneFriend _friend:
				UIFriendList _list = _friend.uiFriendList;
				Row<RefreshElementFriend>(_list.scrollViewFriend, _friend, _list, _friend.popupMultiOperate).elementType = RefreshElementFriend.ElementType.Friend;
				Row<RefreshElementFriend>(_list.scrollViewRecvRequest, _friend, _list, _friend.popupMultiOperate).elementType = RefreshElementFriend.ElementType.RecvRequest;
				Row<RefreshElementFriend>(_list.scrollViewSendRequest, _friend, _list, _friend.popupMultiOperate).elementType = RefreshElementFriend.ElementType.SendRequest;
				Row<RefreshElementFriend>(_friend.popupMultiOperate.scrollView, _friend, _list, _friend.popupMultiOperate).elementType = RefreshElementFriend.ElementType.RecvRequestMultiOperate;
				foreach (DialogFriendProfile _dialog in new[] { _friend.dialogProfile, _friend.popupFriendSearch.dialogProfile })
					Row<RefreshElementFriendProfile>(_dialog.scrollView, _dialog);
				break;
			case GeneralProfile _profile:
				Row<RefreshElementProfile>(_profile.popupSelect.scrollView, _profile.popupSelect);
				break;
			case GeneralChara _chara:
				Row<RefreshItemChara>(_chara.popupCharaList.scrollView);
				Row<RefreshElementGrowDetailStage>(_chara.popupCharaInfo.scrollView, _chara.popupCharaInfo, _chara.popupEquipItem);
				// The equipment's stages: the rows read the equipment popup (no snack detail here).
				None(Row<GeneralOyatsuDetailTabStageElementEco>(_chara.popupEquipItem.scrollView), "oyatsuDetail").itemDetail = false;
				Row<RefreshElementGrowDetailStage>(_chara.popupEquipItem.scrollViewEvent, _chara.popupCharaInfo, _chara.popupEquipItem).equipElement = true;
				break;
			case GeneralItem _item:
				Row<GeneralItemListElementOyatsu>(_item.generalItemList.oyatsuScrollView);
				Row<GeneralItemListElementConsume>(_item.generalItemList.consumeScrollView);
				Row<GeneralOyatsuDetailTabCharaElementEco>(_item.generalOyatsuDetail.tabCharaOyatsuItemScrollView, _item.generalOyatsuDetail);
				Row<GeneralOyatsuDetailTabStageElementEco>(_item.generalOyatsuDetail.tabStageOyatsuItemScrollView, _item.generalOyatsuDetail);
				// A character's row stops its list scrolling while the item is held on it.
				ItemScrollView _characters = _item.generalExpItemDetail.itemScrollView;
				Row<GeneralExpItemDetailElementEco>(_characters, _characters.layoutGroupItem.scrollRect);
				break;
			case GeneralShop _shop:
				Row<GeneralNormalShopCoinDiaElementEco>(_shop.generalNormalShop.coinDiaScrollView);
				Row<GeneralNormalShopMedalElementEco>(_shop.generalNormalShop.medalScrollView);
				Row<GeneralTemporaryShopElementEco>(_shop.generalTemporaryShop.temporaryShopScrollView);
				break;
			case GeneralPayment _payment:
				Row<RefreshElementVip>(_payment.popupVipList.pagingView);
				Row<RefreshElementNekocan>(_payment.pupupNekocan.scrollView);
				Row<RefreshElementCoin>(_payment.popupCoin.scrollView);
				break;
			}
	}

	static T Row<T>(ItemScrollView _list, params Component[] _scene) where T : MonoBehaviour { return Row<T>(_list.layoutGroupItem, _scene); }
	static T Row<T>(PagingView _pages, params Component[] _scene) where T : MonoBehaviour { return Row<T>(_pages.layoutGroupPage, _scene); }

	// The template (hidden: the rows are its clones) holds the row: its component, added blank and filled as the stand-in fills what a
	// scene lacks; its one OnRefresh... method on the template's onRefresh; each of the scene's objects given in the row's fields of
	// that object's type, in place of the blank made for it.
	static T Row<T>(GridLayoutGroupEco _grid, params Component[] _scene) where T : MonoBehaviour
	{
		LayoutElementEco _template = _grid.elementContainer;
		_template.gameObject.SetActive(false);
		T _row = _template.GetComponent<T>();
		foreach (FieldInfo _field in typeof(T).GetFields())
			foreach (Component _object in _scene.Where(_field.FieldType.IsInstanceOfType))
			{
				if (_field.GetValue(_row) is Component _blank && _blank.transform.parent == _template.transform)
					UnityEngine.Object.DestroyImmediate(_blank.gameObject);
				_field.SetValue(_row, _object);
			}
		MethodInfo _refresh = typeof(T).GetMethods().Single(_m => _m.Name.StartsWith("OnRefresh") && _m.GetParameters().Select(_p => _p.ParameterType).SequenceEqual(new[] { typeof(LayoutElementEco) }));
		_template.onRefresh.AddListener((UnityAction<LayoutElementEco>)Delegate.CreateDelegate(typeof(UnityAction<LayoutElementEco>), _row, _refresh));
		return _row;
	}

	// The row's parts that its prefab lacks: empty, without the blanks made for them.
	static T None<T>(T _row, params string[] _fields) where T : Component
	{
		foreach (FieldInfo _field in _fields.Select(typeof(T).GetField))
		{
			UnityEngine.Object.DestroyImmediate(((Component)_field.GetValue(_row)).gameObject);
			_field.SetValue(_row, null);
		}
		return _row;
	}
}
