using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Social
{
	// Presents (ScenePresent, PresentView*, PresentPopup*, PresentElementHistory).
	public class PresentTests
	{
		static string[] Stack() { return GeneralRoot.popup.popups.Select(_p => _p.popupName).ToArray(); }

		[Fact]
		public void ListReceiveOneAndAllThenHistory()
		{
			var _scene = SocialWorld.Enter<ScenePresent>("Present", _m => _m.OnClick_Present());
			Assert.NotNull(_scene);
			PresentViewPresent _box = _scene.viewPresent;
			Assert.True(GameWorld.Run(() => _box.infos.Count > 0 && GeneralRoot.popup.popupCount == 1));
			// The box, newest first (then the higher seq_num), one page of it.
			int _count = PlayerData.dicPresent.Count;
			Assert.Equal(PlayerData.dicPresent.Values.OrderByDescending(_p => _p.get_date).ThenByDescending(_p => _p.seq_num), _box.infos);
			Assert.Equal(_count.ToString(), _box.elementCount.text);
			Assert.Equal("1/1", _box.pageCount.text);
			Assert.Equal(_count, _box.scrollView.elementCount);

			// Receive the first row (it shows the gift): the busy popup once, then the reply's popup: received (the mock answers so 4 times in 5; the seed picks such a draw), the gift taken.
			Random.InitState(1);
			var _item = _box.scrollView.layoutGroupItem.elements[0];
			PlayerData.PresentInfo _gift = _box.infos[0];
			Assert.Equal(_gift.message, _item.GetComponent<PresentElementPresent>().message.text);
			int _had = PlayerData.f_GetOyatsuInfo(_gift.item_id)?.oyatsu_count ?? 0;
			_scene.OnClick_GetPresent(_item);
			Assert.Equal(new[] { "Root", "PresentBusy" }, Stack());
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.popupCount == 3));
			Assert.Equal(new[] { "Root", "PresentBusy", "PresentSuccess" }, Stack());
			Assert.False(PlayerData.dicPresent.ContainsKey(_gift.seq_num));
			Assert.Equal(_had + _gift.item_count, PlayerData.f_GetOyatsuInfo(_gift.item_id).oyatsu_count);
			// Its OK loads the history; then the popups close and the views show the box without the gift.
			_scene.popupSuccess.OnClick_Ok();
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.popupCount == 1));
			Assert.Equal(_count - 1, _box.infos.Count);

			// Receive all (the page): the box empties.
			_scene.OnClick_GetPresentAll();
			Assert.True(GameWorld.Run(() => PlayerData.dicPresent.Count == 0));
			Assert.Equal(new[] { "Root", "PresentBusy", "PresentSuccess" }, Stack());
			_scene.popupSuccess.OnClick_Ok();
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.popupCount == 1));
			Assert.Equal("0", _box.elementCount.text);
			Assert.Equal("- / -", _box.pageCount.text);

			// History (loaded with the box): newest first, then the higher seq_num; a row shows when the gift was received (the
			// offline replies give no date: none shown), once the history has it.
			Assert.Equal(PlayerData.dicPresentHistory.Values.OrderByDescending(_p => _p.receive_date).ThenByDescending(_p => _p.seq_num), _scene.viewHistory.infos);
			var _row = _scene.viewHistory.scrollView.layoutGroupItem.elements[0].GetComponent<PresentElementHistory>();
			Assert.Equal("", _row.getDate.text);
			var _info = _scene.viewHistory.infos[1];
			_info.receive_date = PlayerData.f_ServerUnixTime();
			_scene.viewHistory.Refresh();
			Assert.Equal(PlayerData.f_ConvertDateTime(_info.receive_date).ToString("yyyy/MM/dd HH:mm:ss"), _row.getDate.text);

			// A refresh that the end of another starts reports its own end.
			bool _both = false;
			PlayerData.f_RefreshPresentData(_r => PlayerData.f_RefreshPresentHistoryData(_r2 => _both = _r2));
			Assert.True(GameWorld.Run(() => _both));
			Assert.Empty(GameWorld.Errors);
		}

		// A receive that the server refuses (the mock does so one time in five; the seed picks such a draw) shows the
		// failure and takes nothing: the gifts stay in the box, none credited.
		[Fact]
		public void ARefusedReceiveLeavesTheGiftsInTheBox()
		{
			var _scene = SocialWorld.Enter<ScenePresent>("Present", _m => _m.OnClick_Present());
			Assert.NotNull(_scene);
			Assert.True(GameWorld.Run(() => _scene.viewPresent.infos.Count > 0 && GeneralRoot.popup.popupCount == 1));
			int _count = PlayerData.dicPresent.Count;
			int[] _had = PlayerData.dicPresent.Values.Select(_p => PlayerData.f_GetOyatsuInfo(_p.item_id)?.oyatsu_count ?? 0).ToArray();
			Random.InitState(4);
			_scene.OnClick_GetPresentAll();
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup == _scene.popupFailure));
			Assert.Equal(_count, PlayerData.dicPresent.Count);
			Assert.Equal(_had, PlayerData.dicPresent.Values.Select(_p => PlayerData.f_GetOyatsuInfo(_p.item_id)?.oyatsu_count ?? 0));

			// Its OK refreshes the list; with the server gone the busy popup closes and the failure shows again, whose OK (the
			// server back) brings the list back.
			Singleton<NetworkManager>.Instance.useMockServer = false;
			NetworkManager.apiConnectURL = StartTests.DeadServer();
			_scene.popupFailure.OnClick_Ok();
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.currentPopup == _scene.popupFailure));
			Assert.Equal(new[] { "Root", "PresentFailure" }, Stack());
			Singleton<NetworkManager>.Instance.useMockServer = true;
			_scene.popupFailure.OnClick_Ok();
			Assert.True(GameWorld.Run(() => GeneralRoot.popup.popupCount == 1));
			Assert.Equal(_count, _scene.viewPresent.infos.Count);
			Assert.Equal(_count.ToString(), _scene.viewPresent.elementCount.text);
			Assert.Empty(GameWorld.Errors);
		}
	}
}
