/*
 * Settings scene whose back button closes the settings window at once and reopens the menu popup.
 */
using Extra.UI;
using UnityEngine;

public class GeneralSetting : GeneralScene
{
    public PopupWindow settingMenu;

    //--------------------------------------//
    private void Start()
    {

    }

    //戻りボタンを押した時の挙動
    public void f_OnClick_BackButton()
    {
        settingMenu.CloseQuick();
        GeneralRoot.menu.popupMenu.Open();      //メニュー
    }
}
