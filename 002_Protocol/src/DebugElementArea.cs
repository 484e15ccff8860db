/*
 * One row in the debug area list. The item index picks an area ID from
 * DebugRoot.selectArea.areaIDs, the row shows its localized name (or the bare ID when there is no
 * localize entry), and a click hands that ID to DebugRoot.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class DebugElementArea : MonoBehaviour
{
    public DebugRoot debugRoot;
	public Text nameText;

	void Start()
	{
	}

	public void OnRefresh(LayoutElementEco _item)
	{
		int areaID = debugRoot.selectArea.areaIDs[_item.index];

		TourDB.AreaLocalize areaLocalizeDB = TourDB.f_GetAreaLocalizeDataByAreaID(areaID);

		if (areaLocalizeDB != null)
		{
			nameText.text = areaLocalizeDB.GetLocalizeName() + "\n(" + areaID + ")";
		}
		else
		{
			nameText.text = areaID.ToString();
		}
	}

	public void OnClick(LayoutElementEco _item)
	{
		int areaID = debugRoot.selectArea.areaIDs[_item.index];

		debugRoot.f_OnClick_Area(areaID);
	}
}
