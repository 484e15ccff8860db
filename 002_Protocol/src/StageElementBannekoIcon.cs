/*
 * Fills and handles one cell of the keeper selection list. Cell 0 is a Remove entry that selects
 * serial 0. Every other cell at index i shows selectBanneko.listBanneko[i - 1], is marked when its
 * serial matches currentKeeperSerial, and shows a badge when its keeper_stage_id is above zero.
 */
using UnityEngine;
using Extra.UI;

public class StageElementBannekoIcon : MonoBehaviour {

	public StageSelectBanneko selectBanneko;
	public GameObjectList panelList;

	public UITamaNekoThumb icon;
	public GameObject selected;
	public GameObject bannekoIcon;

	public GeneralStage stage;

	void Start() {
	}

	public void OnRefresh(LayoutElementEco _item) {
		if (_item.index == 0) {
			panelList.Change("Remove");
			return;
		}
		panelList.Change("Icon");

		PlayerData.CharacterInfo info = selectBanneko.listBanneko[_item.index - 1];

		icon.SetById(info.character_id);
		UpdateIconInfo(_item.index);
	}

	public void OnClick(LayoutElementEco _item) {
		if (_item.index == 0) {
			selectBanneko.Select_CharaIcon(0);
			return;
	    }
		PlayerData.CharacterInfo info = selectBanneko.listBanneko[_item.index - 1];
        selectBanneko.Select_CharaIcon(info.serial);

		UpdateIconInfo(_item.index);
    }

    public void OnPress(LayoutElementEco _item) {
		if (_item.index == 0) {
			return;
		}

		PlayerData.CharacterInfo info = selectBanneko.listBanneko[_item.index - 1];
		// A long press passes false as the second argument, where the character list's cells pass
		// true.
		stage.OnPress_CharaButton_SelectChara(info.serial, false);
	}

	void UpdateIconInfo(int _index) {
		PlayerData.CharacterInfo info = selectBanneko.listBanneko[_index - 1];
		selected.SetActive(info.serial == selectBanneko.currentKeeperSerial);
		bannekoIcon.SetActive(info.keeper_stage_id > 0);
	}
}
