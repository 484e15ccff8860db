/*
 * Left HUD button set up from a Ctx in the same listener, interactable, label and badge order as
 * the other HUD buttons. It also sets the Android back flag on ButtonEx and adjusts the scale of
 * one icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

/// <summary>
/// 共通UIボタン（左）
/// </summary>
public class GeneralHudLeftButton : GeneralHudButton {
	[System.Serializable]
	public new class Ctx {
		public bool interactable;
		public bool newBadge;
		public Label label;
	}

	public enum Label {
		None,
		Back, Close, CharaList, SubMenu, ToMap,
	}
	public Label label;

	[Header("Widgets")]
	public Image nekoIcon;

	void Start () {}
	
	void Update () {}

	/// <summary>
	/// 共通UIボタン（左）のセッティング
	/// </summary>
	public void Setting(UnityAction _action, Ctx _ctx) {
		// リスナーを登録
		SetListener(_action);
		// インタラクタブルフラグ書き込み
		SetInteractable(_ctx.interactable);
		// アイコン書き換え
		SetLabel(_ctx.label);
		// 新着バッジ書き換え
		SetNewBadge(_ctx.interactable && _ctx.newBadge);

		// Only Back and Close react to the Android back key; a ButtonEx must be on this object or
		// GetComponent returns null here.
		if (_ctx.label == Label.Back || _ctx.label == Label.Close) {
			GetComponent<ButtonEx>().androidBack = true;
		} else {
			GetComponent<ButtonEx>().androidBack = false;
		}
	}

	public void SetLabel(Label _label) {
		labelImage.Change((int)_label);

		// 他に比べてアイコンが少し小さいのを調整
		if (_label == Label.CharaList) {
			labelImage.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		} else {
			// The scale is reset for every other label because labelImage is shared, so otherwise
			// 0.8 would stay after CharaList was shown.
			labelImage.transform.localScale = Vector3.one;
		}
	}

	public void DispNekoIcon(bool _flag) {
		nekoIcon.gameObject.SetActive(_flag);
	}
}
