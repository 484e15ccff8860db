/*
 * Shows one drop in the stage detail. The ID divided by 10000000 picks the icon: 21 gives an item
 * thumbnail, 13 a maruneko thumbnail, and any other ID only logs a warning.
 */
using UnityEngine;
using Extra.UI;

public class StageElementDropIcon : MonoBehaviour {

	public StagePopupStageDetail stageDetail;

	public GameObjectList iconList;
	public UIMaruNekoThumb marunekoIcon;
	public UIItemThumb itemIcon;

	void Start() {
	}

	public void OnRefresh(LayoutElementEco _item) {
		int _dropID = stageDetail.dropIDs[_item.index];
		if (_dropID / 10000000 == 21) {
			iconList.Change("Item");
			itemIcon.SetById(_dropID);
		}
		else if (_dropID / 10000000 == 13) {
			iconList.Change("Maruneko");
			marunekoIcon.SetById(_dropID);
		}
		else {
			Debug.LogWarning("okasiiyo!");
		}
	}
}
