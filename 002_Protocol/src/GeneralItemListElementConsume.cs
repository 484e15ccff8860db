/*
 * Drives one row of the consumable item list. On refresh it maps its row index to an item ID
 * through the shared list popup and shows that item's thumbnail and owned count. On click it opens
 * the detail popup that matches the item's consume type.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class GeneralItemListElementConsume : MonoBehaviour
{
	// === vars === 

	public WidgetAccessor widgets;

	private int itemID;

	// === methods === 

	void Awake()
	{
		if (widgets == null)
		{
			widgets = transform.GetComponent<WidgetAccessor>();
		}
	}

	public void OnRefreshConsumeItem(LayoutElementEco _element)
	{
		itemID = GeneralRoot.item.generalItemList.GetItemID(_element.index);
		PlayerData.ItemInfo info = PlayerData.f_GetItemInfo(itemID);
		
		UIItemThumb npc = widgets.GetComponent<UIItemThumb>("UIItemThumb");
		npc.id = itemID;
		
		widgets.SetText("Frame/Count", string.Format("x {0}", info.item_count));
   }

	public void OnClickConsumeItem(LayoutElementEco _element)
	{
		// This uses the ID stored by the last refresh, not the clicked element's index. Types
		// other than 1 to 3 open nothing.
		ItemDB.Consume consume = ItemDB.f_GetConsumeItemById(itemID);

		switch (consume.type)
		{
			case 1:	// 経験値
				GeneralRoot.item.generalExpItemDetail.OpenExpItem(itemID);
				break;

			case 2:	// ガチャ
				GeneralRoot.item.generalGachaTicketDetailDetail.OpenGachaTicketDetail(itemID);
				break;

			case 3://スキルボール
				GeneralRoot.item.generalGachaTicketDetailDetail.OpenGachaTicketDetail(itemID);
				break;
		}
	}
}
