/*
 * Sets up the center HUD slot either as one labeled button driven by a caller's action or as a
 * group of mission, ranking and friend buttons. buttonList switches between the two layouts by
 * name. The group's buttons open their scenes directly and take their badges from PlayerData.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

/// <summary>
/// 共通UIボタン（中央）
/// </summary>
public class GeneralHudCenterButton : GeneralHudButton {
	[System.Serializable]
	public new class Ctx {
		public bool interactable;
		public bool newBadge;
		public Label label;
		public Mode mode;
	}

	public enum Label {
		None,
		Go, Map, Start, Use, Check, Event, Sell, CheckLv, Decide, Ranking, Search
	}
	public Label label;

	public enum Mode {
		SingleButton,
		MultiButton,
	}

	// Multi
	public GameObjectList buttonList;
	public GeneralHudButton missionButton;
	public GeneralHudButton rankingButton;
	public GeneralHudButton friendButton;

	void Start () {}
	
	void Update () {}

	public void OnClick_Mission () {
		SceneSequence.f_ChangeScene("Achieve");
	}
	public void OnClick_Ranking () {
		SceneSequence.f_ChangeScene("Ranking");
	}
	public void OnClick_Friend () {
		SceneSequence.f_ChangeScene("Friend");
	}

	/// <summary>
	/// 共通UIボタン（中央）のセッティング
	/// </summary>
	public void Setting(UnityAction _action, Ctx _ctx) {
		// The badge is set last because SetInteractable turns it on whenever interactable is true;
		// it ends up shown only when both flags are set.
		if (_ctx.mode == Mode.SingleButton) {
			buttonList.Change("Single");
			// リスナーを登録
			SetListener(_action);
			// インタラクタブルフラグ書き込み
			SetInteractable(_ctx.interactable);
			// アイコン書き換え
			SetLabel(_ctx.label);
			// 新着バッジ書き換え
			SetNewBadge(_ctx.interactable && _ctx.newBadge);

		} else {
			buttonList.Change("Multi");
			UpdateMultiButtonInfo();
			// 一応
			RemoveListener();
			SetInteractable(false);
			SetLabel(Label.None);
			SetNewBadge(false);
		}
	}

	public void SetLabel(Label _label) {
		// The enum value is used as the image index, so the Label order must match the order of
		// images in labelImage, with None at 0.
		labelImage.Change((int)_label);
	}

	/// <summary>
	/// マルチボタンのUI更新
	/// </summary>
	void UpdateMultiButtonInfo(){
		// ミッションボタン
		missionButton.interactable = true;
		missionButton.newBadge.gameObject.SetActive(
			PlayerData.achievementBadgeIsEnable);
		// ランキングボタン
		rankingButton.interactable = true;
		rankingButton.newBadge.gameObject.SetActive(false);
		// フレンドボタン
		friendButton.interactable = true;
		// Shown if any friend has at least one unread message or any request has isSend false;
		// empty dictionaries give no badge.
		friendButton.newBadge.gameObject.SetActive(
			// フレンドからの未読メッセージまたは承認可能なフレンド申請
			PlayerData.dicFriend.Values.
				Where((_f) => { return 0 < _f.unread_message_count; }).Any() ||
			PlayerData.dicFriendRequest.Values.
				Where((_r) => { return !_r.isSend; }).Any());
	}
}
