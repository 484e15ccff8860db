/*
 * Fills and handles one cell of the character list, where cell i maps straight to
 * selectChara.listChara[i]. A click selects by index and refreshes the selected marker, which is
 * on when the character's serial is in deckCharaSerials. The attack-up marker is on when the
 * character's attack bonus for the current stage is positive.
 */
using UnityEngine;
using Extra.UI;
using UnityEngine.UI;
using System;

public class StageElementCharaIcon : MonoBehaviour {

	public StageSelectChara selectChara;

	public UITamaNekoThumb icon;
	public Text nameText;
	public ImageValue lvValue;

	public GeneralStage stage;

	public GameObject attackUp;
    public GameObject selected;
    
    void Start() {
	}

	public void OnRefresh(LayoutElementEco _item) {
		PlayerData.CharacterInfo info = selectChara.listChara[_item.index];
		lvValue.value = info.level;

		icon.SetById(info.character_id);
		UpdateSelected(_item.index);
		UpdateAttackUp(_item.index);
	}

	public void OnClick(LayoutElementEco _item) {
		selectChara.Select_CharaIcon(_item.index);
        UpdateSelected(_item.index);
    }

    public void OnPress(LayoutElementEco _item) {
		PlayerData.CharacterInfo info = selectChara.listChara[_item.index];
		stage.OnPress_CharaButton_SelectChara(info.serial, true);
	}

    void UpdateSelected(int _index) {
		PlayerData.CharacterInfo _chara = selectChara.listChara[_index];
		selected.SetActive(Array.Exists(selectChara.deckCharaSerials, (c) => {
            return c == _chara.serial;
        }));
	}

	void UpdateAttackUp(int _index) {
		PlayerData.CharacterInfo info = selectChara.listChara[_index];
		attackUp.SetActive(info.GetAddAttack(stage.currentStage) > 0);
	}
}
