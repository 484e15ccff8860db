using System.Linq;
using Xunit;

namespace Game.Tests.World
{
	// Stage selection and start (GeneralStage, StagePopup*, StageSelect*).
	public class StageTests
	{
		// A stage's start: with too few hearts its detail says so and goes no further; then the deck saved for the stage comes back
		// without the character no longer owned and packed to the left, the start request spends the stage's hearts, the run is
		// set up with that deck (saved again) and the Shooting scene follows.
		[Fact]
		public void StartingAStageTakesTheSavedDeckAndSpendsTheHearts()
		{
			Assert.True(GameWorld.LoginToMap());
			int[] _owned = PlayerData.dicCharacter.Keys.OrderBy(_s => _s).ToArray();
			SaveData.f_SetString("Stage.Deck.101001002", _owned[1] + ",999999," + _owned[3]);
			int _use = TourDB.f_GetStageDataByStageID(101001002).use_heart_count;
			PlayerData.player.heart_data.heart_count = _use - 1;
			Play.OpenStage(101001002);
			Play.Centre();
			Assert.True(GameWorld.Run(() => GeneralRoot.stage.dialogManager.dialogOk.window.isOpened));
			Assert.Equal("StageStageDetail", GeneralRoot.popup.currentPopup.popupName);

			GeneralRoot.stage.dialogManager.dialogOk.OnClickOk();
			// The battle map's detail refuses alike; its OK makes that detail usable again (not the stage detail).
			GeneralRoot.stage.popupBattleMapStageDetail.blocksRaycasts = false;
			GeneralRoot.stage.popupStageDetail.blocksRaycasts = false;
			GeneralRoot.stage.OnClick_CenterButton_BattleMapStageDetail();
			Assert.True(GameWorld.Run(() => GeneralRoot.stage.dialogManager.dialogOk.window.isOpened));
			GeneralRoot.stage.dialogManager.dialogOk.OnClickOk();
			Assert.True(GeneralRoot.stage.popupBattleMapStageDetail.blocksRaycasts);
			Assert.False(GeneralRoot.stage.popupStageDetail.blocksRaycasts);

			PlayerData.player.heart_data.heart_count = _use + 2;
			Play.Centre();
			Assert.Equal("StageSelectChara", GeneralRoot.popup.currentPopup.popupName);
			Assert.Equal(new[] { _owned[1], _owned[3], 0 }, GeneralRoot.stage.selectChara.deckCharaSerials);
			Play.Centre();
			Assert.True(GameWorld.Run(() => ShootingCtx.startShooting != null));
			Assert.Equal(2, PlayerData.player.heart);
			Assert.Equal(101001002, ShootingCtx.stageID);
			Assert.Equal(new[] { _owned[1], _owned[3] }, ShootingCtx.characterInfos.Select(_c => _c.serial));
			Assert.Equal(_owned[1] + "," + _owned[3], SaveData.f_GetString("Stage.Deck.101001002"));
			Assert.Equal(101001002, TourCtx.jumpStageID);
			Assert.True(GameWorld.Run(() => Boot.SceneStarted("Shooting")));
			Assert.Empty(GameWorld.Errors);
		}

		// A skip: the count is held between 1 and the runs the hearts pay for, the skip request spends the hearts of every run and
		// leads to the Result in its skip mode, then back to the map.
		[Fact]
		public void SkippingAStageSpendsTheHeartsOfEveryRunAndShowsTheSkipResult()
		{
			Assert.True(GameWorld.LoginToMap());
			PlayerData.player.heart_data.heart_count = 17;
			Play.OpenStage(101001002);
			GeneralRoot.stage.popupStageDetail.OnClick_SkipButton();
			StageDialogSkip _skip = GeneralRoot.stage.dialogManager.dialogSkip;
			Assert.Equal(1, _skip.skipCount);
			_skip.f_OnClick_Add(-1);
			Assert.Equal(1, _skip.skipCount);
			_skip.f_OnClick_Max();
			_skip.f_OnClick_Add(1);
			Assert.Equal(3, _skip.skipCount);
			int _exp = PlayerData.player.experience;
			_skip.OnClickYes();
			Assert.True(GameWorld.Run(() => GameWorld.Sequence.nowScene == "Result"));
			Assert.Equal(2, PlayerData.player.heart);
			Assert.Equal(_exp + 3 * TourDB.f_GetStageDataByStageID(101001002).get_user_exp, PlayerData.player.experience);
			Assert.Equal(3, TourCtx.skipShooting.skipTimes);
			Play.FinishResult();
			Assert.NotNull(TourCtx.getTreasureBox);
			Play.BackToMap();
			Assert.Empty(GameWorld.Errors);
		}
	}
}
