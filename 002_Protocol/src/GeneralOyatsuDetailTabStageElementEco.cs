/*
 * Fills one row of a stage list with the stage's thumbnail, name, boss marker, boost icon, heart
 * cost and oyatsu drops. The stage ID comes from the oyatsu detail popup's stage list for its
 * current item when itemDetail is true, and from the character equip-item popup otherwise. Every
 * refresh first resets the masks, boost icons and button, so nothing from a previous stage
 * remains. A click opens the stage detail for the ID stored by the last refresh.
 */
using System.Collections.Generic;
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GeneralOyatsuDetailTabStageElementEco : MonoBehaviour
{
	// === vars === 

	public WidgetAccessor widgets;

	TourDB.AreaLocalize _areaLocalize;
	TourDB.StageLocalize _stageLocalize;

	public GeneralOyatsuDetailPopupBase oyatsuDetail;
	private PlayerData.StageInfo stageInfo;
	private int stageId;	// カタログ順に格納されている前提
	public bool itemDetail = true;	//アイテムの詳細だったらTrue　装備アイテムだったらFalse

	// === methods === 
	public void OnRefresh(LayoutElementEco _element)
	{
		widgets.SetActive("Panel/BoostIcons", false);
		//装備アイテムではない場合、アイテムの情報からStageIDを取ってくる
		if (itemDetail)
		{
			stageId  = GeneralRoot.item.generalOyatsuDetail.GetStageID(oyatsuDetail.GetItemID())[_element.index];
		}
		else//装備アイテムの場合はキャラ装備アイテムの情報からStageIDを取ってくる
		{
			stageId  = GeneralRoot.chara.popupEquipItem.GetStageID(_element.index);
		}
		stageInfo = PlayerData.f_GetStageInfo(stageId);

		// クエストバナー表示リセット
		widgets.SetActive("Panel/UIItemMask", false);
		widgets.SetActive("Panel/Mask", false);
		
		//ブーストアイコン表示リセット
		for (int i = 1; i < 5; i++)
		{
			widgets.SetActive(string.Format("Panel/BoostIcons/Boost{0}/", i), false);
		}

        widgets.GetComponent<Button>("Panel").interactable = true;
		
		//ステージアイドル表示
		UIStageThumb area = widgets.GetComponent<UIStageThumb>("Panel/UIStageThumb");
		if (area != null)
		{
			area.SetById(stageId);
		}

		//ステージ名の取得
		_stageLocalize = TourDB.f_GetStageLocalizeDataByStageID(stageId);
		widgets.SetText("Panel/AreaStageName", string.Format("{0}", _stageLocalize.GetLocalizeName()));

		//ステージの情報があった場合表示
		if (stageInfo != null)
		{
			//クエスト確認
			if (stageInfo.is_stage_boss)
			{
				widgets.SetActive("Panel/UIItemMask", true);
			}

			//ブースト確認
			if (PlayerData.f_GetStageBoostInfo(stageId) != null)	//ステージにブーストアイコンがあるか確認
			{
				widgets.SetActive("Panel/BoostIcons", true);
				switch (PlayerData.f_GetStageBoostInfo(stageId).boost_type)
				{
					//HPブースト
					case 1:
						widgets.SetActive("Panel/BoostIcons/Boost1", true);
						break;

					//攻撃ブースト
					case 2:
						widgets.SetActive("Panel/BoostIcons/Boost2", true);
						break;

					//防御ブースト
					case 3:
						widgets.SetActive("Panel/BoostIcons/Boost3", true);
						break;

					//スキルブースト
					case 4:
						widgets.SetActive("Panel/BoostIcons/Boost4", true);
						break;
				}
			}

			//ねこ缶確認
			widgets.SetText("Panel/Nekocan/Count", string.Format("{0}", stageInfo.use_heart_count.ToString()));
			// When the player has fewer hearts than the stage needs, the mask and warning cover
			// the row and the button is disabled.
			if (PlayerData.player.heart < stageInfo.use_heart_count)
			{
				widgets.SetActive("Panel/Mask", true);
				widgets.SetText("Panel/Mask/Text", LocalizeDB.f_GetLocalize("item", "Oyatsu_DetailStageWarning"));
                widgets.GetComponent<Button>("Panel").interactable = false;
			}

			//アイテム取得
			List<int> dropItemID = new List<int>();
			// All ten drop slots are hidden first and zero IDs are skipped, so the found drops are
			// packed into the first slots. For example, drops in slots 0 and 3 show in thumbnails
			// 0 and 1.
			for (int i = 0; i < 10; i++)
			{
				widgets.SetActive(string.Format("Panel/UIItems/UIItemThumb{0}/", i), false);

				int oyatsuID = StageDropDB.f_GetOyatsuByStageId(stageId, i);
				if (oyatsuID != 0)
				{
					dropItemID.Add(oyatsuID);
				}
			}

			for (int i = 0; i < dropItemID.Count; i++)
			{
				UIItemThumb item = widgets.GetComponent<UIItemThumb>(string.Format("Panel/UIItems/UIItemThumb{0}", i));
				widgets.SetActive(string.Format("Panel/UIItems/UIItemThumb{0}/", i), true);
				item.f_SetById(dropItemID[i]);
			}

		}
		else
		{
			//こなればコンテンツが消えていた場合
			Debug.LogWarning("not found stage info. stadeID[" + stageId + "]");
			// Without stage info, the row still shows the thumbnail and name and stays clickable,
			// but the heart cost reads ???.
			widgets.SetText("Panel/Nekocan/Count", "???");
		}
	}

	public void OnClick(LayoutElementEco _element)
	{
		GeneralRoot.stage.OpenStageDetail(stageId);
	}
}
