/*
 * Scene component for the item screen: on Awake it registers its four item popups with the shared
 * popup manager, and on destroy it unregisters the same four.
 */
using UnityEngine;
using UnityEngine.Events;
using MiniJSON;

public class GeneralItem : GeneralScene
{
	public PopupBase generalItemListPopup;
	public PopupBase generalOyatsuDetailPopup;
	public PopupBase generalExpItemDetailPopup;
	public PopupBase generalGachaTicketDetailDetailPopup;

	/// <summary>
	/// Typed handles that row elements reach through GeneralRoot.item: the list popup maps row
	/// indexes to IDs, and the three detail popups are opened on click.
	/// </summary>
	public GeneralItemListPopupBase generalItemList;
	public GeneralOyatsuDetailPopupBase generalOyatsuDetail;
	public GeneralExpItemDetailPopupBase generalExpItemDetail;
	public GeneralGachaTicketDetailPopupBase generalGachaTicketDetailDetail;
	
	protected override void Awake()
	{
		base.Awake();

		GeneralRoot.popup.Register(generalItemListPopup);
		GeneralRoot.popup.Register(generalOyatsuDetailPopup);
		GeneralRoot.popup.Register(generalExpItemDetailPopup);
		GeneralRoot.popup.Register(generalGachaTicketDetailDetailPopup);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		GeneralRoot.popup.Unregister(generalItemListPopup);
		GeneralRoot.popup.Unregister(generalOyatsuDetailPopup);
		GeneralRoot.popup.Unregister(generalExpItemDetailPopup);
		GeneralRoot.popup.Unregister(generalGachaTicketDetailDetailPopup);
	}

	public static void OpenItemDetal(int _itemID)
	{
	
	}

}
