/*
 * Does the same job as the actor entry, but for the Maruneko library. OnRefresh picks the
 * thumbnail and whether the button is enabled from the open flag at view.dataList[index]. OnClick
 * gives the index to LibraryPopupMaruneko before pushing the LibraryMaruneko popup, so the popup
 * can read it once it opens.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class LibraryElementMaruneko : MonoBehaviour
{
    public LibraryViewMaruneko view;
    public LibraryPopupMaruneko popup;

    public int index;

    [Header("Widgets")]
    public ButtonEx button;
    public UIMaruNekoThumb thumb;

    private void Start()
    {
    }

    public void OnRefresh(LayoutElementEco _item)
    {
        index = _item.index;

        if (view.dataList[index].open)
        {
            thumb.SetById(view.dataList[index].id);
            button.interactable = true;
        }
        else
        {
            thumb.SetById(UITamaNekoThumb.InvalidId);
            button.interactable = false;
        }
    }

    public void OnClick(LayoutElementEco _item)
    {
        popup.index = _item.index;
        GeneralRoot.popup.PushOpen("LibraryMaruneko");
    }
}
