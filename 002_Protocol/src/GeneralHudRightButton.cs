using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

/// <summary>
/// 共通UIボタン（右）
/// </summary>
public class GeneralHudRightButton : GeneralHudButton {
	/// <summary>
	/// Settings passed to Setting for the right button.
	/// </summary>
	[System.Serializable]
	public new class Ctx {
		public bool interactable;
		public bool newBadge;
		public Label label;
	}

	public enum Label {
		None,
		Menu,
	}
	public Label label;

	void Start () {}
	
	void Update () {}

	/// <summary>
	/// 共通UIボタン（右）のセッティング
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
	}

	public void SetLabel(Label _label) {
		label = _label;
		labelImage.Change((int)_label);
	}
}
