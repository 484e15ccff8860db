using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.World
{
	// The world map (SceneWorld, SpaceWorld*, UIWorld*).
	public class WorldMapTests
	{
		static int Marunekos { get { return Object.FindObjectsOfType<SpaceWorldMaruneko>().Length; } }

		// After the login the map holds the player's areas and stages (a stage with the player's info opens, the area boss stays for
		// its dialog), the library's marunekos dealt by each cleared stage's territory grade, the areas whose first stage opens
		// missions moved to status 2 by the mission direction; one tap collects every factory into the hearts and coins.
		[Fact]
		public void TheMapShowsThePlayersStagesAndCollectsEveryFactory()
		{
			Assert.True(GameWorld.LoginToMap());
			SpaceWorldWorld _world = SpaceWorld.f_GetCurrentWorld();
			Assert.Equal(101, SpaceWorld.currentWorldID);
			Assert.Equal(PlayerData.dicArea.Keys.OrderBy(_a => _a), _world.dicArea.Keys.OrderBy(_a => _a));
			var _stages = _world.dicArea.Values.SelectMany(_a => _a.dicStage.Values).ToList();
			// Normal and area boss stages (a stage boss's stage, flag 2, stands on its stage).
			Assert.Equal(PlayerData.dicArea.Keys.SelectMany(_a => TourDB.f_GetStageDataArrayAllByAreaID(_a)).Where(_s => _s.boss_stage_flg < 2).Select(_s => _s.stage_id).OrderBy(_s => _s), _stages.Select(_s => _s.stageID).OrderBy(_s => _s));
			Assert.All(_stages, _s => Assert.Equal(TourDB.f_GetStageDataByStageID(_s.stageID).boss_stage_flg == 0, _s.stageButtonEvent.interactable));
			// One maruneko per ten territory grades (rounded up) on each cleared normal stage.
			Assert.Equal(PlayerData.dicStage.Values.Where(_s => _s.stageDB.boss_stage_flg == 0).Sum(_s => (_s.territory_grade + 9) / 10), Marunekos);
			Assert.All(PlayerData.dicArea.Values, _a => Assert.Equal(2, _a.status));
			// Each model on the map (the marunekos, the bosses) is loaded from its bundle.
			Assert.True(GameWorld.Run(() => Object.FindObjectsOfType<CharacterModel>().All(_m => _m.model != null)));
			// The HUD's centre button opens the event list; its back returns to the map.
			GameWorld.Tap(GeneralRoot.hud.centerButton.button);
			Assert.Same(GeneralRoot.events.popupEventList, GeneralRoot.popup.currentPopup);
			GameWorld.Tap(GeneralRoot.hud.leftButton.button);
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup.popupName == "WorldRoot"));

			GameWorld.Later(3600);
			var _full = PlayerData.dicStageFactory.Values.Where(_f => _f.is_enable_collect).ToList();
			int _hearts = _full.Where(_f => _f.factory_type == 1).Sum(_f => _f.now_collect_count);
			int _coins = _full.Where(_f => _f.factory_type != 1).Sum(_f => _f.now_collect_count);
			int _heart = PlayerData.player.heart, _coin = PlayerData.player.free_coin;
			Assert.True(_hearts > 0 && _coins > 0);
			Play.World.f_OnClick_CollectFactory();
			Assert.True(GameWorld.Run(() => PlayerData.player.heart != _heart));
			Assert.Equal(_heart + _hearts, PlayerData.player.heart);
			Assert.Equal(_coin + _coins, PlayerData.player.free_coin);
			Assert.All(_full, _f => Assert.False(PlayerData.f_GetStageFactoryInfo(_f.stage_id).is_enable_collect));
			// The collected amounts fly to the HUD, then the summary opens; the HUD draws the coins in full.
			Assert.True(GameWorld.Run(() => UIWorld.dialogManager.dialogFactory.window.isOpened));
			Assert.Equal(PlayerData.player.coin.ToString(), GameWorld.Drawn(GeneralRoot.hud.coin.point));
			Assert.Empty(GameWorld.Errors);
		}

		// The map is rebuilt from the player's data on each visit: a normal stage without the player's info is locked; the area boss
		// without it opens its dialog instead of the stage detail; a library with no maruneko to deal (none left, none common) deals
		// none (it once looped for ever).
		[Fact]
		public void TheMapIsRebuiltFromThePlayersDataOnEachVisit()
		{
			Assert.True(GameWorld.LoginToMap());
			PlayerData.dicStage.Remove(101002003);
			PlayerData.dicStage.Remove(101001007);
			foreach (int _id in PlayerData.dicLibraryMaruneko.Keys.ToList())
				if (PlayerData.dicLibraryMaruneko[_id].marunekoDB.rare == 1)
					PlayerData.dicLibraryMaruneko.Remove(_id);
				else
					PlayerData.dicLibraryMaruneko[_id].maruneko_count = 0;
			SceneSequence.f_ChangeSceneForce("World");
			Assert.True(GameWorld.Run(() => !GameWorld.Sequence.sceneChanging && Play.State == "Play"));

			SpaceWorldWorld _world = SpaceWorld.f_GetCurrentWorld();
			Assert.False(_world.f_GetArea(101002).f_GetStage(101002003).stageButtonEvent.interactable);
			Assert.True(_world.f_GetArea(101002).f_GetStage(101002004).stageButtonEvent.interactable);
			Assert.Equal(0, Marunekos);
			Play.World.f_OnClick_Stage(101001007);
			Assert.True(GameWorld.Run(() => UIWorld.dialogManager.dialogAreaBoss.window.isOpened));
			Assert.False(GameWorld.Run(() => GeneralRoot.popup.currentPopup.popupName == "StageStageDetail", 2f));
			Assert.Empty(GameWorld.Errors);
		}

		// Back from a result whose treasure box was taken (the box made by the code's own reply, as the Result draws it), the map
		// shows its owner and the praise: the praise request and its answer, then the map waits for a tap.
		[Fact]
		public void TheTreasureBoxsOwnerIsPraisedOnTheMap()
		{
			Assert.True(GameWorld.LoginToMap());
			var _draw = new ProtocolItem.SendGetTreasureBox();
			_draw.f_DebugConnect();
			ProtocolItem.RecvGetTreasureBox _box = null;
			for (int _seed = 1; _box == null || _box.isAccept != 1 || _box.enableSendGood != 1; _seed++)
			{
				Random.InitState(_seed);
				_box = new ProtocolItem.RecvGetTreasureBox();
				_box.f_SetDebugData(_draw);
			}
			TourCtx.f_SetGetTreasureBox(_box);
			SceneSequence.f_ChangeSceneForce("World");
			Assert.True(GameWorld.Run(() => !GameWorld.Sequence.sceneChanging && Play.State == "Good"));
			Assert.True(GameWorld.Run(() => UIWorld.dialogManager.dialogTreasureInfo.window.isOpened));
			UIWorld.dialogManager.dialogTreasureInfo.OnClickYes();
			Assert.True(GameWorld.Run(() => UIWorld.dialogManager.dialogSendGood.window.isOpened || UIWorld.dialogManager.dialogSendGoodAndRequestFriend.window.isOpened));
			// Its OK, or (where the owner may be asked for friendship) its No.
			if (UIWorld.dialogManager.dialogSendGood.window.isOpened)
				UIWorld.dialogManager.dialogSendGood.OnClickOk();
			else
				UIWorld.dialogManager.dialogSendGoodAndRequestFriend.OnClickNo();
			Assert.True(GameWorld.Run(() => Play.State == "Play"));

			// Back again with the box, the praise that no server answers: the map goes on and waits for a tap again.
			TourCtx.f_SetGetTreasureBox(_box);
			SceneSequence.f_ChangeSceneForce("World");
			Assert.True(GameWorld.Run(() => !GameWorld.Sequence.sceneChanging && Play.State == "Good" && UIWorld.dialogManager.dialogTreasureInfo.window.isOpened));
			Singleton<NetworkManager>.Instance.useMockServer = false;
			NetworkManager.apiConnectURL = StartTests.DeadServer();
			UIWorld.dialogManager.dialogTreasureInfo.OnClickYes();
			Assert.True(GameWorld.Run(() => Play.State != "Good"));
			Singleton<NetworkManager>.Instance.useMockServer = true;
			Assert.True(GameWorld.Run(() => Play.State == "Play"));
			Assert.False(GeneralRoot.foreground.blocksRaycastsSub);
			Assert.Empty(GameWorld.Errors);
		}
	}
}
