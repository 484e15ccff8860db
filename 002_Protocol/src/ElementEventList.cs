/*
 * Shows one banner in the event list and routes a tap on it. OnRefresh takes the banner texture
 * from the parent list for the event at the row's index. OnClick looks that event up again and
 * ignores it if it is not open. If its play condition fails it shows the condition dialog, and
 * otherwise it opens the bingo or grow flow by event type.
 */
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ＜概　要＞イベントリストのスクロールビュー内アイテム
/// </summary>
public class ElementEventList : MonoBehaviour
{
    /// <summary>
    /// バナーのpath
    /// </summary>
    const string pathBanner = "Event/EventBanner{0}.prefab";

    //###################################################################

    /// <summary>
    /// どこのNoか
    /// </summary>
    public int index;
    /// <summary>
    /// 親
    /// </summary>
    public PopupEventList popupEventList;

    [Header("Widgets")]
    /// <summary>
    /// ボタン
    /// </summary>
    public ButtonEx button;
    /// <summary>
    /// イメージRaw
    /// </summary>
    public RawImage image;

    //==================================================

    private void Start()
	{
    }

    /// <summary>
    /// The row index is stored so the element remembers which list entry it currently shows.
    /// </summary>
    public void OnRefresh(LayoutElementEco _item)
	{
        //イメージ
        image.texture = popupEventList.f_GetRawImage(popupEventList.listEventID[_item.index]).texture;

        //インデックス
        index = _item.index;
    }

	//クリック時
	public void OnClick(LayoutElementEco _item)
	{
        //イベント情報を取得
        int eventID = popupEventList.listEventID[_item.index];
        GameData.EventInfo eventInfo = GameData.GetEventInfo(eventID);
        
        //開始していないイベント
        if (!eventInfo.isOpen)
            return;

        //プレイ条件に引っかかっている
        if (!eventInfo.checkCondition)
        {
            // SetParam comes before Open so the dialog text is built for this event.
            GeneralRoot.events.dialogEventCondition.SetParam(eventInfo.event_id);
            GeneralRoot.events.dialogEventCondition.Open();
            return;
		}

        //イベントの遷移先
        switch (eventInfo.enumEventType)
        {
            // Event types other than Bingo and Grow match no case, so the tap does nothing.
            case GameData.EventType.Bingo:
                GeneralRoot.events.OpenBingoEvent(eventInfo.event_id);
                break;

            case GameData.EventType.Grow:
                OpenGrowEvent(eventInfo);
                break;
        }
    }

    //育成イベントを開く
    private void OpenGrowEvent(GameData.EventInfo _info)
	{
        // If the grow character was already received, that character's info opens directly.
        // Otherwise the web page keyed by the event ID is shown first, and the receive popup opens
        // only from the web dialog's callback.
        GameData.GrowEventInfo growEventInfo = GameData.GetGrowEventInfo(_info.event_id);

        //受取済み
        if (growEventInfo.isCharaReceive)
		{
            //育てたキャラのSeqNum
            int targetCharaSeqNum = growEventInfo.targetChara.character_seq_num;
            PopupCharaInfo.OpenGrowEventInfo(_info.event_id, targetCharaSeqNum);
        }
        else
		{
            //Webで詳細を開いてから遷移
            GeneralRoot.web.dialogWeb.OpenWebByKey(string.Format("GrowEvent_{0}", _info.event_id), null, () =>
            {
                //Webから戻ってきてからここへ
                PopupEventGrowReceive.OpenGrowEventInfo(_info.event_id);
            });
        }
	}

    //ビンゴイベントを開く
    private void OpenBingoEvent(GameData.EventInfo _info)
	{
        GeneralRoot.events.OpenBingoEvent(_info.event_id);
    }
}
