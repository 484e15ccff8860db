// The content of the ranking's, the events' and the library's scenes (see Scenes.cs).

public static partial class Scenes
{
	// The daily reward dialog's three item slots.
	static void Content(SceneRanking _ranking)
	{
		_ranking.viewDaily.dialogReward.itemThumbs = Slots(_ranking.viewDaily.dialogReward.itemThumbs, 3);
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
	}

	// The maruneko page pages through the maruneko catalogue.
	static void Content(SceneLibrary _library)
	{
		_library.popupMaruneko.view = _library.viewMaruneko;
	}
}
