/*
 * Asks the player to confirm a paid reset of one normal-shop tab and sends the reset request.
 * OpenYesNo registers the response handler, stores the tab and the jewel cost, fills the dialog
 * and opens it; Close releases the handler. A confirmed reset is answered in
 * RecvCallback_NormalShopUpdate, which closes the dialog, reports success or failure and, on
 * success, has the shop popup reload its lists.
 */
using Extra;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GeneralNormalShopDialogReset : MonoBehaviour
{
    public DialogBase dialog;

    public WidgetAccessor widgets;

    public Extra.UI.ButtonEx yesButton;

    public Extra.UI.GameObjectList gameObjectList;

    private int tabType;

    /// <summary>
    /// Jewel cost shown in the message; SetUI compares it with the player's jewels to allow or
    /// block confirming.
    /// </summary>
    private int useJewelCount;

    private System.Action callbackUpdateShop;

    public void Open()
    {
        this.dialog.Open();
    }

    public void Close()
    {
        NetworkManager.f_ReleaseCallback(ProtocolShop.MsgType_ResetShopData, new NetworkManager.RecvCallback(this.RecvCallback_NormalShopUpdate));
        this.dialog.Close(false);
    }

    public void OpenYesNo(int _useJewelCount, int _tabType)
    {
        // Registered here and released in Close, which both the response handler and the No button
        // go through.
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ResetShopData, new NetworkManager.RecvCallback(this.RecvCallback_NormalShopUpdate));
        this.tabType = _tabType;
        this.useJewelCount = _useJewelCount;
        string title = LocalizeDB.f_GetLocalize("shop", "Reset_Title");
        string message = string.Format(LocalizeDB.f_GetLocalize("shop", "Reset_ConfirmMessage"), this.useJewelCount);
        this.SetUI(title, message);
        this.Open();
    }

    public void OnClickYes()
    {
        this.CheckRequestUpdateShop(delegate ()
        {
        });
    }

    private void CheckRequestUpdateShop(System.Action _callback)
    {
        this.callbackUpdateShop = _callback;
        this.RequestUpdateShop();
    }

    private void RequestUpdateShop()
    {
        GameData.NormalShopInfo normalShopInfo = GameData.GetNormalShopInfo(this.tabType);
        // The second argument is derived from the tab's counts: with max_reset_count 3 and
        // reset_count 3 it is 1, and with reset_count 2 it is 2.
        NetworkManager.f_Request(new ProtocolShop.SendResetShopData(this.tabType, normalShopInfo.max_reset_count - normalShopInfo.reset_count + 1));
    }

    private void RecvCallback_NormalShopUpdate(Protocol.NetworkRecvData _recv)
    {
        this.Close();
        ProtocolShop.RecvResetShopData recvResetShopData = _recv as ProtocolShop.RecvResetShopData;
        if (recvResetShopData.apiSuccess)
        {
            if (this.callbackUpdateShop != null)
            {
                this.callbackUpdateShop();
            }
            // A reply with apiSuccess true can still carry a non-zero result, which gets the same
            // error message as a failed call; only result 0 reloads the shop list.
            if (recvResetShopData.result == 0)
            {
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Reset_SuccessTitle"), LocalizeDB.f_GetLocalize("shop", "Reset_SuccessMessage"), null);
                GeneralRoot.shop.generalNormalShop.UpdateShopList();
            }
            else
            {
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Reset_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Reset_ErrorMessage"), null);
            }
        }
        else
        {
            GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Reset_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Reset_ErrorMessage"), null);
        }
    }

    public void OnClickNo()
    {
        this.Close();
    }

    private void SetUI(string _title, string _message)
    {
        this.widgets.SetText("Title", _title);
        this.widgets.SetText("Message", _message);
        this.widgets.SetText("Caution", LocalizeDB.f_GetLocalize("shop", "Reset_CautionMessage"));
        // Too few jewels disables the Yes button and switches the frame to the warning, so no
        // request can be sent from this state.
        if (PlayerData.player.jewel < this.useJewelCount)
        {
            this.yesButton.interactable = false;
            this.widgets.SetText("Frame/WarningText", LocalizeDB.f_GetLocalize("shop", "Reset_DiaNone"));
            this.gameObjectList.Change("Warning");
        }
        else
        {
            this.yesButton.interactable = true;
            this.gameObjectList.Change("Reset");
            this.widgets.SetText("Frame/Reset/ResetCount", LocalizeDB.f_GetLocalize("shop", "Reset_Count"));
            this.widgets.SetText("Frame/Reset/Dia/From/Count", PlayerData.player.jewel.ToString());
            this.widgets.SetText("Frame/Reset/Dia/To/Count", (PlayerData.player.jewel - this.useJewelCount).ToString());
            // The counts go from reset_count to one less: with reset_count 3 and max_reset_count 5
            // the texts read 3/5 and 2/5.
            this.widgets.SetText("Frame/Reset/ResetCount/NowValue", string.Format("{0}/{1}", GameData.GetNormalShopInfo(this.tabType).reset_count, GameData.GetNormalShopInfo(this.tabType).max_reset_count));
            this.widgets.SetText("Frame/Reset/ResetCount/MaxValue", string.Format("{0}/{1}", GameData.GetNormalShopInfo(this.tabType).reset_count - 1, GameData.GetNormalShopInfo(this.tabType).max_reset_count));
        }
    }
}
