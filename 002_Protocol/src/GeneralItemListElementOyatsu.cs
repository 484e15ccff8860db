/*
 * Drives one row of the oyatsu list. Refresh maps the row index to an oyatsu ID through the list
 * popup and fills in the thumbnail, rarity icons and owned count. Click opens the oyatsu detail
 * for that ID.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class GeneralItemListElementOyatsu : MonoBehaviour
{
	// === vars === 

	public WidgetAccessor widgets;

	private int oyatsuID;

	// === methods === 

	void Awake()
	{
		if (widgets == null)
		{
			widgets = transform.GetComponent<WidgetAccessor>();
		}
	}

	public void OnRefreshOyatsu(LayoutElementEco _element)
	{
		oyatsuID = GeneralRoot.item.generalItemList.GetOyatsuID(_element.index);
		PlayerData.OyatsuInfo info = PlayerData.f_GetOyatsuInfo(oyatsuID);
		ItemDB.Item detail = ItemDB.f_GetItemById(oyatsuID);
		
		UIItemThumb npc = widgets.GetComponent<UIItemThumb>("UIItemThumb");
		npc.id = oyatsuID;

		ImageCount rareCount = widgets.GetComponent<ImageCount>("Rare");
		rareCount.SetCount(detail.rare);

		widgets.SetText("Frame/Count", string.Format("x {0}", info.oyatsu_count));
	}

	public void OnClickOyatsu(LayoutElementEco _element)
	{
		// Opens the ID saved by the most recent refresh.
		GeneralRoot.item.generalOyatsuDetail.OpenOyatsu(oyatsuID);
	}
}
