// The content of the ranking's, the events' and the library's scenes (see Scenes.cs).

public static partial class Scenes
{
	// The daily reward dialog's three item slots.
	static void Content(SceneRanking _ranking)
	{
		_ranking.viewDaily.dialogReward.itemThumbs = Slots(_ranking.viewDaily.dialogReward.itemThumbs, 3);
		// Each ranked player's row shows the player's three characters; the weekly rows read their view's ranking (no popup).
		RankingElementDaily _dailyRow = Row<RankingElementDaily>(_ranking.viewDaily.scrollView, _ranking.viewDaily);
		_dailyRow.charaThumbs = Slots(_dailyRow.charaThumbs, 3);
		RankingElementWeekly _weeklyRow = None(Row<RankingElementWeekly>(_ranking.viewWeekly.scrollView, _ranking.viewWeekly), "popup");
		_weeklyRow.charaThumbs = Slots(_weeklyRow.charaThumbs, 3);
		// The daily list shows three rows, the weekly four; each view scrolls its list's content to the player's row.
		View(_ranking.viewDaily.scrollView, 3, 170f);
		View(_ranking.viewWeekly.scrollView, 4, 175f);
		_ranking.viewDaily.contentTransform = (UnityEngine.RectTransform)_ranking.viewDaily.scrollView.layoutGroupItem.transform;
		_ranking.viewWeekly.contentTransform = (UnityEngine.RectTransform)_ranking.viewWeekly.scrollView.layoutGroupItem.transform;
		Row<RankingDialogElementDaily>(_ranking.viewDaily.dialogReward.scrollView, _ranking.viewDaily.dialogReward);
		Row<RankingDialogElementWeekly>(_ranking.viewWeekly.dialogReward.scrollView, _ranking.viewWeekly.dialogReward);
	}

	static void Content(GeneralEvents _events)
	{
		// The bingo card's 9 cards with their lights; its 8 lines with their rewards, footprints, arrows and lights.
		PopupEventBingo _bingo = _events.popupEventBingo;
		_bingo.cards = Slots(_bingo.cards, 9);
		_bingo.effectCards = Slots(_bingo.effectCards, 9);
		_bingo.rewards = Slots(_bingo.rewards, 8);
		_bingo.footPrints = Slots(_bingo.footPrints, 8);
		_bingo.effectArrows = Slots(_bingo.effectArrows, 8);
		_bingo.effectRewards = Slots(_bingo.effectRewards, 8);
		// The card detail's mini card.
		_events.dialogEventCardDetail.cards = Slots(_events.dialogEventCardDetail.cards, 9);
		Row<ElementEventList>(_events.popupEventList.scrollView, _events.popupEventList);
		// Each reward's row shows the bingo card's 9 cards.
		ElementEventGetBingoReward _line = Row<ElementEventGetBingoReward>(_events.dialogEventGetBingoReward.scrollView);
		_line.cards = Slots(_line.cards, 9);
		ElementEventGetCardReward _cell = Row<ElementEventGetCardReward>(_events.dialogEventGetCardReward.scrollView);
		_cell.cards = Slots(_cell.cards, 9);
	}

	// The maruneko page pages through the maruneko catalogue.
	static void Content(SceneLibrary _library)
	{
		_library.popupMaruneko.view = _library.viewMaruneko;
		Row<LibraryElementActor>(_library.viewActor.scrollView, _library.viewActor, _library.popupActor);
		Row<LibraryElementMaruneko>(_library.viewMaruneko.scrollView, _library.viewMaruneko, _library.popupMaruneko);
		Row<LibraryElementMatoneko>(_library.viewMatoneko.scrollView, _library.viewMatoneko, _library.popupMatoneko);
		Row<LibraryElementTamaneko>(_library.viewTamaneko.scrollView, _library.viewTamaneko, _library.popupTamaneko);
	}

	// Its lists' rows (see Rows.cs).
	static void Content(ScenePresent _present)
	{
		Row<PresentElementPresent>(_present.viewPresent.scrollView, _present.viewPresent);
		Row<PresentElementHistory>(_present.viewHistory.scrollView, _present.viewHistory);
	}

	// Its lists' rows (see Rows.cs).
	static void Content(SceneAchieve _achieve)
	{
		Row<RefreshElementAchieve>(_achieve.scrollViewDaily, _achieve).daily = true;
		Row<RefreshElementAchieve>(_achieve.scrollViewAchieve, _achieve);
		// The friend missions' confirmation, one in the scene.
		Row<RefreshElementFriendAchieve>(_achieve.scrollViewFriend, _achieve, Child(_achieve, "DialogConfirm", typeof(DialogConfirm)).GetComponent<DialogConfirm>());
		Row<RefreshElementAchieveReward>(_achieve.dialogReward.scrollViewReward, _achieve.dialogReward);
	}
}
