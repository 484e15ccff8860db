// The content of the title's, the login's, the options', the web view's, the battle lobby's and the battle map's scenes (see Scenes.cs).

public static partial class Scenes
{
	// The transfer dialog's Yes hands its own widgets (the code typed) to the confirm.
	static void Content(SceneTitle _title)
	{
		WidgetAccessor _widgets = _title.dialogAccountTransfer.GetComponent<WidgetAccessor>();
		_title.dialogAccountTransfer.onClickYes.AddListener(() => _title.f_OnClick_AccountTransferConfirm(_widgets));
	}

	static void Content(GeneralLogin _login)
	{
		// The login carrier's opened event hands on to the login chain.
		_login.popupEmpty.onOpend.AddListener(_login.OnOpenPopupEmpty);
		// The calendar's rewards, four to a line, two lines in view (as its code counts them).
		Row<RefreshElementLoginBonus>(_login.popupLoginBonus.scrollView, _login.popupLoginBonus);
		_login.popupLoginBonus.scrollView.layoutGroupItem.constraintCount = 4;
		View(_login.popupLoginBonus.scrollView, 2, 100f);
		// The popup's rows read the popup's ranking: they have no view and no challenge. Its list shows four rows; the popup scrolls
		// its content to the player's.
		RankingElementWeekly _popupRow = None(Row<RankingElementWeekly>(_login.popupWeeklyRanking.scrollView, _login.popupWeeklyRanking), "view", "challengeButton");
		View(_login.popupWeeklyRanking.scrollView, 4, 175f);
		_login.popupWeeklyRanking.contentTransform = (UnityEngine.RectTransform)_login.popupWeeklyRanking.scrollView.layoutGroupItem.transform;
		_popupRow.charaThumbs = Slots(_popupRow.charaThumbs, 3);
		RefreshElementRankingRewardDaily _dailyReward = Row<RefreshElementRankingRewardDaily>(_login.popupRankingReward.dailyScrollView, _login.popupRankingReward);
		_dailyReward.charaThumbs = Slots(_dailyReward.charaThumbs, 3);
		RefreshElementRankingRewardWeekly _weeklyReward = Row<RefreshElementRankingRewardWeekly>(_login.popupRankingReward.weeklyScrollView, _login.popupRankingReward);
		_weeklyReward.charaThumbs = Slots(_weeklyReward.charaThumbs, 3);
	}

	static void Content(SceneBattleRoom _lobby)
	{
		_lobby.gameObject.AddComponent<BattleRoomData>();
		// The lobby's root answers the HUD's buttons: back to the map, the menu (its centre only gives up the input).
		_lobby.popupRoot = Root<UIBattleRoomPopupRoot>(_lobby, "Root", GeneralHudLeftButton.Label.ToMap, 0, GeneralHudRightButton.Label.Menu);
		// The result board's root: back to the map, the result checked (the lobby anew), the menu.
		_lobby.popupResultRoot = Root<UIBattleRoomPopupResultRoot>(_lobby, "ResultRoot", GeneralHudLeftButton.Label.ToMap, GeneralHudCenterButton.Label.Check,
			GeneralHudRightButton.Label.Menu);
		// The popups the room view opens are the ones the scene registers.
		_lobby.popupRoom = _lobby.room.popupBattleRoom;
		_lobby.popupSearch = _lobby.room.popupBattleSearch;
		Row<UIBattleRoomElementArea>(_lobby.room.areaScrollView, _lobby.room);
		Row<UIBattleRoomElementSearchRoom>(_lobby.room.popupBattleSearch.roomScrollView, _lobby.room);
	}

	static void Content(SceneBattleMap _map)
	{
		_map.gameObject.AddComponent<BattleMapData>();
		// The map's root answers the HUD's menu button (its left, the chat, and its centre only give up the input).
		_map.popupRoot = Root<UIBattleMapPopupRoot>(_map, "Root", 0, 0, GeneralHudRightButton.Label.Menu);
	}
}
