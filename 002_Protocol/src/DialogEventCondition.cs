/*
 * Shows why an event cannot be played yet. SetParam takes the event's required open area, reads
 * that area's own required clear area, and formats its localized name into the condition text, so
 * it must run before Open.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

/// <summary>
/// イベントプレイ条件ダイアログ
/// </summary>
public class DialogEventCondition : DialogOk {

    [Header("Widgets")]
    public Text conditionText;

	//イベントプレイ条件ダイアログパラメータを設定
	public void SetParam(int _eventID)
    {
        //イベント情報
        GameData.EventInfo eventInfo = GameData.GetEventInfo(_eventID);
        //特定の済ステージ情報を取得
        TourDB.Area needAreaInfo = TourDB.f_GetAreaDataByAreaID(eventInfo.need_open_area_id);
        //必要ステージID情報を取得
        TourDB.AreaLocalize needClearAreaInfo = TourDB.f_GetAreaLocalizeDataByAreaID(needAreaInfo.need_clear_area_id);

        //条件を登録
        conditionText.text = string.Format(LocalizeDB.f_GetLocalize("events", "NeedPlayEvent"), needClearAreaInfo.GetLocalizeName());
    }

	public override void Open()
	{
		base.Open();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
	}

	//閉じるボタン（外部参照）
	public void OnClick_CloseButton()
	{
		Close();
	}
}
