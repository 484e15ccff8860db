/*
 * Shows the result card for a character obtained from a gacha. Open stores the character ID,
 * level, new flag and close callback, and SetInfo builds a temporary CharacterInfo at that level
 * to get its stats before the dialog opens. Closed invokes the stored callback at most once per
 * Open.
 */
using UnityEngine;

public class DialogGachaNewCharacter : MonoBehaviour
{
	public DialogBase dialog;

	#region PRIVATE_VARIABLE

	private int charaID;
	private int lv;
	private bool isNew;
	System.Action callbackClose;

	#endregion

	#region SERIALIZE

	public WidgetAccessor widgets;

	#endregion

	#region WINDOW_METHOD

	// 開いた.
	public void Open(int _charaID, int _lv, bool _new, System.Action _callback)
	{
		this.charaID = _charaID;
		this.lv = _lv;
		this.isNew = _new;
		// This callback is invoked by Closed, not by Close.
		this.callbackClose = _callback;

		this.SetInfo();

		this.dialog.Open();
	}

	// 閉じる.
	public void Close()
	{
		this.dialog.Close(false);
	}

	// 閉じた.
	public void Closed()
	{
		if (this.callbackClose != null)
		{
			// The field is cleared before the call, so a second Closed, including one triggered
			// from inside the callback, does not run it again.
			System.Action cb = this.callbackClose;
			this.callbackClose = null;
			cb();
		}
	}

	#endregion

	#region PRIVATE_METHOD

	// 情報を反映.
	private void SetInfo()
	{
		// A fresh CharacterInfo with exp 0 is built instead of reading an owned character, so the
		// figures depend only on the ID and level passed to Open; f_CalculateParam runs before any
		// display field below is read.
		PlayerData.CharacterInfo info = new PlayerData.CharacterInfo();

		info.character_id = this.charaID;
		info.level = this.lv;
		info.exp = 0;
		info.f_CalculateParam();

		// キャラの名前.
		this.widgets.SetText("Title", info.name);

		// キャラのアイコン.
		this.widgets.SetTamanekoThumb("Icon/UITamaNekoThumb", this.charaID);

		// Lvの値.
		this.widgets.SetImageValue("Icon/LV/Value", this.lv);

		// 新規表示.
		this.widgets.SetActive("New", this.isNew);

		// 総攻撃力の値.
		this.widgets.SetImageValue("Total/Value", (int)info.shooting.attack);

		// キャラタイプを設定.
		this.widgets.ChangeImageList("Param/CharaType/CharaTypeIcon", info.charaDB.battle_type);
		// The same battle_type integer picks the icon image index and, cast to the enum, the label
		// text; element works the same way below.
		this.widgets.SetText("Param/CharaType/CharaTypeText", CharacterDB.GetBattleTypeText((CharacterDB.BattleType)info.charaDB.battle_type));

		// タイプを設定.
		this.widgets.ChangeImageList("Param/ElementType/ElementTypeIcon", info.charaDB.element);
		this.widgets.SetText("Param/ElementType/ElementTypeText", CharacterDB.GetElementTypeText((CharacterDB.ElementType)info.charaDB.element));

		// 成長タイプを設定.
		this.widgets.SetText("Param/GrowType/GrowTypeText", CharacterDB.GetGrowTypeText((CharacterDB.GrowType)info.charaDB.grow_type));

		// 最大グレードを設定.
		this.widgets.SetText("Param/MaxGrade/MaxGradeText", string.Format("★{0}", CharacterDB.f_GetMaxGradeByBaseID(info.charaDB.base_id)));

		// 必殺技の情報を設定.
		this.widgets.SetText("Skill/SkillName", info.skillText.name);
		this.widgets.SetText("Skill/SkillType/SkillTypeText", SkillDB.f_GetSkillTypeNameByType(info.skillDB.skill_type));
		this.widgets.SetText("Skill/Energy/EnergyText", info.skillDB.energy.ToString());
		this.widgets.SetText("Skill/SkillContents", info.skillText.text);
	}

	#endregion
}
