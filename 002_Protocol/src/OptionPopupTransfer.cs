using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OptionPopupTransfer : PopupBase
{
    [Header("Widgets")]
    public PopupWindow window;        // ポップアップの【PopupWindow】.
    public WidgetAccessor widgets;  // Widget群【WidgetAccessor】.

    [Header("Dialogs")]
    public DialogMessage dialogMessageOk;

    private enum Mode
    {
        Message = 0,
        Code,
    }

    private Mode mode = Mode.Message;

    private List<string> listMessages = new List<string>();

    // テキスト系
    private string TextMessageTitle
    {
        get
        {
            return LocalizeDB.f_GetLocalize("option", "Transfer_Title1");
        }
    }
    private string TextCodeTitle
    {
        get
        {
            return LocalizeDB.f_GetLocalize("option", "Transfer_Title2");
        }
    }
    private string TextCodeLimitFormat
    {
        get
        {
            return LocalizeDB.f_GetLocalize("option", "Transfer_LimitFormat");
        }
    }
    private string TextErrorCodeTitle
    {
        get
        {
            return LocalizeDB.f_GetLocalize("option", "Transfer_ErrorTitle");
        }
    }
    private string TextErrorCodeMessage
    {
        get
        {
            return LocalizeDB.f_GetLocalize("option", "Transfer_ErrorMessage");
        }
    }

    override public void Open()
    {
        base.Open();

        GeneralRoot.hud.UpsidePoints(false, false, false, false);
        window.Open();

        mode = Mode.Message;
        InitMessage();
        SetInfo();

        NetworkManager.f_RegisterCallback(ProtocolLogin.MsgType_GetTransferCode, RecvCallback_GetTransferCode);
    }

    override public void Close(bool _quick = false)
    {
        base.Close(false);
        GeneralRoot.hud.UpsidePointsDefault();
        window.Close(_quick);

        NetworkManager.f_ReleaseCallback(ProtocolLogin.MsgType_GetTransferCode, RecvCallback_GetTransferCode);
    }

    override public void LeftButtonListener()
    {
        // ポップアップを閉じる.
        GeneralRoot.popup.ClosePop();
    }

    override public void CenterButtonListener()
    {
    }

    override public void RightButtonListener()
    {
        // メニューポップアップを開く.
        GeneralRoot.popup.PushOpen("Menu");
    }

    public void OnClick_IssueCode()
    {
        int limit = SaveData.f_GetInt("Login.TransferLimit", -1);
        long timeUnix = PlayerData.f_ServerUnixTime();
        if (limit > timeUnix)
        {
            mode = Mode.Code;
            SetInfo();
        }
        else
        {
            interactable = false;
            NetworkManager.f_Request(new ProtocolLogin.SendGetTransferCode());
        }
    }

    public void OnClick_CopyCode()
    {
        var randomCode = SaveData.f_GetString("Login.TransferCode", string.Empty);

        SetClipBoard(randomCode);
    }

    private void RecvCallback_GetTransferCode(Protocol.NetworkRecvData _recv)
    {
        interactable = true;
        
        ProtocolLogin.RecvGetTransferCode recv = _recv as ProtocolLogin.RecvGetTransferCode;

        if (recv.apiSuccess)
        {
            SaveData.f_SetInt("Login.TransferLimit", recv.expire_time);
            SaveData.f_SetString("Login.TransferCode", recv.transfer_code);
            mode = Mode.Code;
            SetInfo();
        }
        else
        {
            Debug.LogError("Create Transfer Code Error.");
            dialogMessageOk.OpenOk(TextErrorCodeTitle, TextErrorCodeMessage);
        }
    }

    private void InitMessage()
    {
        listMessages = new List<string>();

        for (int index = 1; index <= 3; index++)
        {
            var recvText = LocalizeDB.f_GetLocalize("option", string.Format("Transfer_MessageOS{0}_{1}", index, Application.platform == RuntimePlatform.Android ? "Android" : "iOS"));
            if (string.IsNullOrEmpty(recvText))
            {
                break;
            }

            listMessages.Add(recvText);
        }

        listMessages.Add(string.Empty);

        for (int index = 1; index <= 6; index++)
        {
            var recvText = LocalizeDB.f_GetLocalize("option", string.Format("Transfer_MessageCaution{0}", index));
            if (string.IsNullOrEmpty(recvText))
            {
                break;
            }

            listMessages.Add(recvText);
        }
    }

    private void SetInfo()
    {
        widgets.ChangeObjectList("View", mode.ToString());

        switch (mode)
        {
            case Mode.Message:
                SetMessageInfo();
                break;
            case Mode.Code:
                SetCodeInfo();
                break;
        }
    }

    private void SetMessageInfo()
    {
        widgets.SetText("Title", TextMessageTitle);
        widgets.SetText("View/Message/TextArea/ScrollView/Panel/ScrollRect/Viewport/Content/Text", string.Join("\n", listMessages.ToArray()));
    }

    private void SetCodeInfo()
    {
        widgets.SetText("Title", TextCodeTitle);
        widgets.SetText("View/Code/TextArea/ScrollView/Panel/ScrollRect/Viewport/Content/Text", string.Join("\n", listMessages.ToArray()));

        // シリアルコード全般
        int limit = SaveData.f_GetInt("Login.TransferLimit", -1);
        var randomCode = SaveData.f_GetString("Login.TransferCode", string.Empty);
        widgets.SetText("View/Code/Code", randomCode);
        System.DateTime date = PlayerData.f_ConvertDateTime(limit);
        widgets.SetText("View/Code/Limit", date.ToString(TextCodeLimitFormat));
    }

    private void SetClipBoard(string _text)
    {
#if UNITY_ANDROID
        // Androidプラグインの呼出し
        // クラス名を取得
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        // AcivityをAndroid端末から取得
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            // クラス名を取得
            AndroidJavaClass infomation = new AndroidJavaClass("jp.battleship.moriappinfo.AppInfo");
            infomation.CallStatic("f_SetClipBoardText", activity, _text);
        }));
#endif
    }

}
