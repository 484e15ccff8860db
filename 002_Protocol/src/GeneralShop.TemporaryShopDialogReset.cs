/*
 * Asks the player to confirm spending diamonds to reset the temporary shop's lineup, then sends
 * the reset request. OpenYesNo registers the reply handler, stores the tab and the cost, and fills
 * the texts, disabling Yes when the jewel balance is below the cost. The reply closes the dialog,
 * which also releases the handler. Result 0 shows a success message and makes the shop popup
 * reload its list; any other result shows an error. Open only shows the dialog and registers no
 * handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Protocol;
using Extra.UI;

public class GeneralTemporaryShopDialogReset : MonoBehaviour
{
    public DialogBase dialog;
    public WidgetAccessor widgets;
    public ButtonEx yesButton;
    public GameObjectList gameObjectList;

    private int tabType;
    /// <summary>
    /// This is the diamond cost of the reset. It is shown in the message and compared with the
    /// jewel balance in SetUI.
    /// </summary>
    private int useJewelCount;
    private Action callbackUpdateShop;

    /// <summary>
    /// アップデートダイアログを開く
    /// </summary>
    public void Open(int _tabType)
    {
        dialog.Open();
        tabType = _tabType;
    }

    /// <summary>
    /// アップデート確認ダイアログを開く
    /// </summary>
    public void OpenYesNo(int _useJewelCount, int _tabType)
    {
        // The handler is registered before Yes can be pressed, and every close path releases it
        // through Close.
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ResetTemporaryShopData, RecvCallback_TemporaryShopUpdate);

        tabType = _tabType;
        useJewelCount = _useJewelCount;

        var _title = LocalizeDB.f_GetLocalize("shop", "Reset_Title");
        var _message = string.Format(LocalizeDB.f_GetLocalize("shop", "Reset_ConfirmMessage"), useJewelCount);
        SetUI(_title, _message);
        dialog.Open();
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    public void Close()
    {
        NetworkManager.f_ReleaseCallback(ProtocolShop.MsgType_ResetTemporaryShopData, RecvCallback_TemporaryShopUpdate);
        dialog.Close(false);
    }

    /// <summary>
    /// Yesを押したとき
    /// </summary>
    public void OnClickYes()
    {
        CheckRequestUpdateShop(() => { });
    }

    /// <summary>
    /// リセット情報のリクエスト
    /// </summary>
    private void CheckRequestUpdateShop(Action _callback)
    {
        // The stored callback runs only when the server reports apiSuccess.
        callbackUpdateShop = _callback;
        RequestUpdateShop();
    }

    /// <summary>
    /// サーバーにリセット情報をリクエスト
    /// </summary>
    private void RequestUpdateShop()
    {
        var temporaryShopInfo = GameData.GetTemporaryShopInfo(tabType);
        // The second argument is max_reset_count minus reset_count plus one; for example, a
        // maximum of 5 with a reset_count of 3 sends 3.
        var t = new ProtocolShop.SendResetTemporaryShopData(tabType, (temporaryShopInfo.max_reset_count - temporaryShopInfo.reset_count + 1));
        NetworkManager.f_Request(t);
    }

    /// <summary>
    /// コールバックを受け取る
    /// </summary>
    /// <param name="_recv"></param>
    private void RecvCallback_TemporaryShopUpdate(Protocol.NetworkRecvData _recv)
    {

        Close();
        var recvData = _recv as ProtocolShop.RecvResetTemporaryShopData;
        // When apiSuccess is false, nothing is shown beyond closing the dialog.
        if (recvData.apiSuccess)
        {
            if (callbackUpdateShop != null)
            {
                callbackUpdateShop();
            }
            if (recvData.result == 0)
            {
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Reset_SuccessTitle"), LocalizeDB.f_GetLocalize("shop", "Reset_SuccessMessage"), null);
                // UpdateShopList refetches the shop data so the new lineup replaces the old rows.
                GeneralRoot.shop.generalTemporaryShop.UpdateShopList();
            }
            else
            {
                GeneralRoot.shop.dialogMessageOK.OpenOk(LocalizeDB.f_GetLocalize("shop", "Reset_ErrorTitle"), LocalizeDB.f_GetLocalize("shop", "Reset_ErrorMessage"), null);
            }
        }
    }

    /// <summary>
    /// Noを押したとき
    /// </summary>
    public void OnClickNo()
    {
        Close();
    }

    /// <summary>
    /// UIのセット
    /// </summary>
    /// <param name="_title"></param>
    /// <param name="_message"></param>
    private void SetUI(string _title, string _message)
    {
        widgets.SetText("Title", _title);
        widgets.SetText("Message", _message);

        if (PlayerData.player.jewel < useJewelCount)
        {
            // With Yes disabled, a reset the player cannot pay for is never requested from this
            // dialog.
            yesButton.interactable = false;
            // ダイヤ不足
            widgets.SetText("Frame/WarningText", LocalizeDB.f_GetLocalize("shop", "Reset_DiaNone"));
            gameObjectList.Change("Warning");
        }
        else
        {
            yesButton.interactable = true;
            gameObjectList.Change("Reset");
            //リセット回数
            widgets.SetText("Frame/Reset/ResetCount", LocalizeDB.f_GetLocalize("shop", "Reset_Count"));
            widgets.SetText("Frame/Reset/Dia/From/Count", PlayerData.player.jewel.ToString());
            widgets.SetText("Frame/Reset/Dia/To/Count", (PlayerData.player.jewel - useJewelCount).ToString());
            // These values always come from tab 1's info, whatever tabType was passed. The current
            // value shows reset_count/max and the after value shows one fewer; for example, 3/5
            // becomes 2/5.
            widgets.SetText("Frame/Reset/ResetCount/NowValue", string.Format("{0}/{1}", GameData.GetTemporaryShopInfo(1).reset_count, GameData.GetTemporaryShopInfo(1).max_reset_count));
            widgets.SetText("Frame/Reset/ResetCount/MaxValue", string.Format("{0}/{1}", GameData.GetTemporaryShopInfo(1).reset_count - 1, GameData.GetTemporaryShopInfo(1).max_reset_count));
        }
    }

}
