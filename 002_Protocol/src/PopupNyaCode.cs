/*
 * Shows the player's own friend code and scans other players' codes to send friend requests,
 * switching between Generate, Scan and ScanResult modes. In Generate mode, the server-issued code
 * and its expiry are cached in SaveData and combined with the player's profile into
 * comma-separated text. That text is AES-encrypted, hex-encoded and handed to GeneralRoot.nyaCode
 * for display. A scanned string is decrypted back into the same fields, checked for its type tag
 * and expiry, and shown as a profile card; confirming sends a friend request with the stored open
 * ID and server code. CloseCode must run while mode still holds the old value, since it closes the
 * view for that mode.
 */
using System;

using UnityEngine;

using UnityEngine.UI;

public class PopupNyaCode : PopupBase
{
  /// <summary>
  /// Holds one code's fields; the first constructor fills them from the current player, the second
  /// from a scanned string.
  /// </summary>
  private class Nyacode
  {
    public string server_code;
    public string type;
    public string open_id;
    public long time;

    public string name;
    public int profile_id;
    public int level;
    public int high_score;

    /// <summary>
    /// type is always the constant tag here, so a code built this way passes CheckType.
    /// </summary>
    public Nyacode(string _code,long _time)
    {
      server_code = _code;
      time = _time;

      type = NyacodeType;
      open_id = PlayerData.player.displayID;

      name = PlayerData.player.name;
      profile_id = PlayerData.player.profile_id;
      level = PlayerData.player.level;
      high_score = PlayerData.player.high_score;
    }

    public Nyacode(string _code)
    {
      DecryptCode(_code);
    }

    public bool isNyacode { get; private set; }
    public DateTime dateTime { get { return PlayerData.f_ConvertDateTime(time); } }

    /// <summary>
    /// Success needs only a matching tag and an unexpired time, not the nine-part shape that
    /// isNyacode also checks.
    /// </summary>
    public bool IsEnableCode { get { return CheckType && CheckLimit; } }
    private bool CheckType { get { return type == NyacodeType; } }
    /// <summary>
    /// Expiry is exclusive: with time 1000 the code is usable at server time 999 and rejected at
    /// 1000.
    /// </summary>
    private bool CheckLimit { get { return PlayerData.f_ServerUnixTime() < time; } }

    /// <summary>
    /// Example: tag T, server code S, ID A, time 1000, name N, profile 3, level 5 and score 700
    /// give "T,S,A,1000,N,3,5,700,".
    /// </summary>
    public string GetCode()
    {
      return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},",
                           type,server_code,open_id,time,name,profile_id,level,high_score);
    }

    /// <summary>
    /// Encrypts the UTF-8 bytes of GetCode with NyacodePassword as the key, then turns them into
    /// hex text; DecryptCode reverses each step with the same key.
    /// </summary>
    public string GetEncryptCode()
    {
      byte[] bytes = DataConverter.f_EncodeAesFromMemory(System.Text.Encoding.UTF8.GetBytes(GetCode()),
                                                         NyacodePassword,
                                                         null);
      string code = DataConverter.f_ByteToHex(bytes,true);
      return code;
    }

    /// <summary>
    /// Missing parts fall back to empty strings or -1 (0 for the high score), and unparsable
    /// numbers become -1 through ParseInt. Any exception from the hex or AES step reaches
    /// OpenScanResultInfo, which then shows the Error view.
    /// </summary>
    private void DecryptCode(string _code)
    {
      byte[] bytes = DataConverter.f_DecodeAesFromMemory(DataConverter.f_HexToByte(_code),
                                                         NyacodePassword,
                                                         null);
      string code = System.Text.Encoding.UTF8.GetString(bytes);
      string[] codes = code.Split(',');

      type = codes.Length > 0 ? codes[0] : string.Empty;
      server_code = codes.Length > 1 ? codes[1] : string.Empty;
      open_id = codes.Length > 2 ? codes[2] : string.Empty;
      time = codes.Length > 3 ? ParseInt(codes[3]) : -1;
      name = codes.Length > 4 ? codes[4] : string.Empty;
      profile_id = codes.Length > 5 ? ParseInt(codes[5]) : -1;
      level = codes.Length > 6 ? ParseInt(codes[6]) : -1;
      high_score = codes.Length > 7 ? ParseInt(codes[7]) : 0;

      // GetCode's eight fields and trailing comma split into exactly nine parts.
      isNyacode = codes.Length == 9 && CheckType;
    }

    private int ParseInt(string _text)
    {
      int result;
      if(Int32.TryParse(_text,out result) == true)
      {
        return result;
      }
      return -1;
    }
  }

  private const string NyacodeType = "TamanekoWarsNyacode";
  // The friend-code key (32 hex digits): a placeholder here, a setting that the start gives
  // (Boot.Settings).
  public static string NyacodePassword = "NYACODE_PASSWORD_PLACEHOLDER";

  [Header("Widgets")]
  public PopupWindow window;
  public WidgetAccessor widgets;

  [Header("Dialog")]
  public DialogBackdrop backdrop;
  public DialogMessage dialogOk;

  /// <summary>
  /// Selects which child object group SetInfo shows (by enum name) and which code view OpenCode and
  /// CloseCode open or close.
  /// </summary>
  private enum Mode
  {
    Generate,
    Scan,
    ScanResult,
  }

  private Mode mode;
  /// <summary>
  /// generateCode is the encrypted text built by SetGenerateInfo and shown by OpenCode; scanCode is
  /// the raw string from the scanner.
  /// </summary>
  private string generateCode = string.Empty;
  private string scanCode = string.Empty;
  /// <summary>
  /// Set only when a scanned code is valid, and sent by OnClick_ScanResultYes.
  /// </summary>
  private string targetOpenID;
  private string targetSpecialCode;
  /// <summary>
  /// True between sending this popup's friend request and its reply, so replies to requests sent
  /// elsewhere are ignored.
  /// </summary>
  private bool sendRequest = false;

  private string TextLimitCodeFormat { get { return LocalizeDB.f_GetLocalize("friend","Code_LimitCodeFormat"); } }
  private string TextRequestTitle { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestTitle"); } }
  private string TextRequestErrorFriend { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestErrorFriend"); } }
  private string TextRequestErrorSend { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestErrorSend"); } }
  private string TextRequestErrorSendSP { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestErrorSendSP"); } }
  private string TextRequestErrorOther { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestErrorOther"); } }
  private string TextRequestResultTitle { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestResultTitle"); } }
  private string TextRequestResultSuccess { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestResultSuccess"); } }
  private string TextRequestResultFriend { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestResultFriend"); } }
  private string TextRequestResultErrorBox { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestResultErrorBox"); } }
  private string TextRequestResultErrorCode { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestResultErrorCode"); } }
  private string TextRequestResultErrorOther { get { return LocalizeDB.f_GetLocalize("friend","Code_RequestResultErrorOther"); } }

  /// <summary>
  /// Every open starts in Generate mode; both callbacks stay registered until Closed.
  /// </summary>
  public override void Open()
  {
    base.Open();
    GeneralRoot.hud.UpsidePoints(false,false,false,false);
    mode = Mode.Generate;
    sendRequest = false;
    SetInfo();
    NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendRequest,RecvCallback_FriendRequest);
    NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SpecialCode,RecvCallback_FriendSpecialCode);
  }

  /// <summary>
  /// The code view is created only after the popup finishes opening.
  /// </summary>
  public override void Opened()
  {
    OpenCode();
    GeneralRoot.hud.UpsideButtons(true);
  }

  public override void Close(bool _quick = false)
  {
    // Closes the code view of the current mode before the popup itself closes.
    CloseCode();
    base.Close(_quick);
    GeneralRoot.hud.UpsidePointsDefault();
    window.Close(_quick);
  }

  public override void Closed()
  {
    NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_SendRequest,RecvCallback_FriendRequest);
    NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_SpecialCode,RecvCallback_FriendSpecialCode);
  }

  public override void LeftButtonListener()
  {
    GeneralRoot.popup.ClosePop();
  }

  /// <summary>
  /// Forces a fresh server code even if the cached one has not expired.
  /// </summary>
  public void OnClick_Update()
  {
    CloseCode();
    OpenGenerateInfo(true);
  }

  public void OnClick_ChangeScanMode()
  {
    CloseCode();
    mode = Mode.Scan;
    SetInfo();
  }

  public void OnClick_ChangeGenerateMode()
  {
    CloseCode();
    mode = Mode.Generate;
    SetInfo();
  }

  public void OnClick_ScanResultYes()
  {
    // Sends the request for RecvRequestSP, RecvRequest, Friend and OK. FriendSP and the two
    // SendRequest states show their own errors, and any other state shows a generic one.
    PlayerData.FriendRequestCheck check = PlayerData.f_CheckRequestFriend(targetOpenID);
    switch(check)
    {
      case PlayerData.FriendRequestCheck.RecvRequestSP:
      case PlayerData.FriendRequestCheck.RecvRequest:
      case PlayerData.FriendRequestCheck.Friend:
      case PlayerData.FriendRequestCheck.OK:
        // Set before the request so the reply handler accepts it.
        sendRequest = true;
        NetworkManager.f_Request(new ProtocolFriend.SendFriendRequest(targetOpenID,targetSpecialCode));
        break;
      case PlayerData.FriendRequestCheck.FriendSP:
        dialogOk.OpenOk(TextRequestTitle,TextRequestErrorFriend,null);
        break;
      case PlayerData.FriendRequestCheck.SendRequest:
        dialogOk.OpenOk(TextRequestTitle,TextRequestErrorSend,null);
        break;
      case PlayerData.FriendRequestCheck.SendRequestSP:
        dialogOk.OpenOk(TextRequestTitle,TextRequestErrorSendSP,null);
        break;
      default:
        dialogOk.OpenOk(TextRequestTitle,TextRequestErrorOther,null);
        break;
    }
  }

  public void OnClick_ScanResultNo()
  {
    OnClick_ChangeScanMode();
  }

  private void RecvCallback_FriendRequest(Protocol.NetworkRecvData _recv)
  {
    Debug.Log("RecvCallback_FriendRequest()");
    if(sendRequest == false)
    {
      Debug.LogWarning("(nyacode) other request. no proc..");
      return;
    }
    // Cleared before the window check so a reply arriving after close does not leave the flag set.
    sendRequest = false;
    if(window.isClose == true || window.isClosed == true)
    {
      return;
    }
    ProtocolFriend.RecvFriendRequest recv = _recv as ProtocolFriend.RecvFriendRequest;
    if(recv.httpSuccess == true)
    {
      // Every result dialog returns to Generate mode when dismissed.
      switch(recv.result)
      {
        case ProtocolFriend.RequestResult.Success:
          dialogOk.OpenOk(TextRequestResultTitle,TextRequestResultSuccess,OnClick_ChangeGenerateMode);
          break;
        case ProtocolFriend.RequestResult.BecomeFriend:
        case ProtocolFriend.RequestResult.BecomeSpecialFriend:
        case ProtocolFriend.RequestResult.UpdateSpecialFriend:
          dialogOk.OpenOk(TextRequestResultTitle,TextRequestResultFriend,OnClick_ChangeGenerateMode);
          break;
        case ProtocolFriend.RequestResult.ErrorTargetBox:
          dialogOk.OpenOk(TextRequestResultTitle,TextRequestResultErrorBox,OnClick_ChangeGenerateMode);
          break;
        case ProtocolFriend.RequestResult.ErrorSpecialCode:
          dialogOk.OpenOk(TextRequestResultTitle,TextRequestResultErrorCode,OnClick_ChangeGenerateMode);
          break;
        case ProtocolFriend.RequestResult.ErrorMyBox:
        case ProtocolFriend.RequestResult.ErrorStatus:
        case ProtocolFriend.RequestResult.ErrorOther:
          dialogOk.OpenOk(TextRequestResultTitle,TextRequestResultErrorOther,OnClick_ChangeGenerateMode);
          break;
      }
    }
    else
    {
      dialogOk.OpenOk(TextRequestResultTitle,TextRequestResultErrorOther,OnClick_ChangeGenerateMode);
    }
  }

  /// <summary>
  /// Runs without a window check. On success the code is cached and shown; on failure nothing
  /// changes on screen.
  /// </summary>
  private void RecvCallback_FriendSpecialCode(Protocol.NetworkRecvData _recv)
  {
    ProtocolFriend.RecvFriendSpecialCode recv = _recv as ProtocolFriend.RecvFriendSpecialCode;
    if(recv.apiSuccess == true)
    {
      SaveNyacode(recv.special_code,recv.expire_time);
      SetGenerateInfo(recv.special_code,recv.expire_time);
    }
  }

  /// <summary>
  /// Scanner results that arrive after the window starts closing are dropped. CloseCode runs while
  /// mode is still Scan, so the scanner itself is closed.
  /// </summary>
  private void Callback_ScanCode(string _code)
  {
    if(window.isClose == true || window.isClosed == true)
    {
      return;
    }
    scanCode = _code;
    CloseCode();
    mode = Mode.ScanResult;
    SetInfo();
  }

  private void SetInfo()
  {
    GeneralRoot.hud.UpsideButtons(false);
    // Generate mode opens the window from SetGenerateInfo, which may wait for a server reply; the
    // other modes open it here.
    switch(mode)
    {
      case Mode.Generate:
        OpenGenerateInfo();
        break;
      case Mode.Scan:
        OpenScanInfo();
        window.Open();
        break;
      case Mode.ScanResult:
        OpenScanResultInfo();
        window.Open();
        break;
    }
    // mode.ToString() yields Generate, Scan or ScanResult, selecting the child group of that name.
    widgets.ChangeObjectList(string.Empty,mode.ToString());
  }

  private void OpenGenerateInfo(bool _force = false)
  {
    GetNyacode(_force);
  }

  private void SetGenerateInfo(string _code,long _limit)
  {
    // Rebuilt from current player data each time, so the name, level and score in the code reflect
    // the moment it is shown.
    Nyacode nya = new Nyacode(_code,_limit);
    generateCode = nya.GetEncryptCode();
    DateTime dateTime = PlayerData.f_ConvertDateTime(_limit);
    // The expiry is shown as month/day hour:minute through the first placeholder of the localized
    // format.
    widgets.SetText("Generate/Limit",string.Format(TextLimitCodeFormat,dateTime.ToString("MM/dd HH:mm")));
    widgets.SetText("Generate/Bonus/Remain/Count/Text",PlayerData.other.remain_bonus_count.ToString());
    // The bonus block is hidden when no bonus count remains.
    widgets.SetActive("Generate/Bonus",PlayerData.other.remain_bonus_count > 0);
    window.Open();
  }

  private void OpenScanInfo()
  {
    widgets.SetText("Scan/Bonus/Remain/Count/Text",PlayerData.other.remain_bonus_count.ToString());
    widgets.SetActive("Scan/Bonus",PlayerData.other.remain_bonus_count > 0);
  }

  private void OpenScanResultInfo()
  {
    try
    {
      Nyacode nya = new Nyacode(scanCode);
      // A valid code shows the sender's card and stores the target. A correctly shaped code with
      // the right tag that fails IsEnableCode can only be expired, so it gets the TimeLimit view;
      // anything else shows Error.
      if(nya.IsEnableCode == true)
      {
        widgets.ChangeObjectList("ScanResult","Success");
        widgets.SetText("ScanResult/Success/FriendElement/Panel/OpenID/Value",nya.open_id);
        widgets.SetTamanekoThumb("ScanResult/Success/FriendElement/Panel/UITamaNekoThumb",nya.profile_id);
        widgets.SetText("ScanResult/Success/FriendElement/Panel/Name",nya.name);
        widgets.SetText("ScanResult/Success/FriendElement/Panel/Level/Text",string.Format("Lv.{0}",nya.level));
        widgets.ChangeImageList("ScanResult/Success/FriendElement/Panel/Rank/Icon",PlayerDB.f_GetRankByLevel(nya.level));
        // Example: 1234567 is shown with group separators, as 1,234,567 under a culture that
        // groups with commas.
        widgets.SetText("ScanResult/Success/FriendElement/Panel/HighScore/Value",string.Format("{0:#,0}",nya.high_score));
        targetOpenID = nya.open_id;
        targetSpecialCode = nya.server_code;

        widgets.SetText("ScanResult/Success/Bonus/Remain/Count/Text",PlayerData.other.remain_bonus_count.ToString());
        widgets.SetActive("ScanResult/Success/Bonus",PlayerData.other.remain_bonus_count > 0);
      }
      else if(nya.isNyacode == true)
      {
        widgets.ChangeObjectList("ScanResult","TimeLimit");
        widgets.SetText("ScanResult/TimeLimit/Limit",string.Format(TextLimitCodeFormat,nya.dateTime.ToString("MM/dd HH:mm")));
      }
      else
      {
        widgets.ChangeObjectList("ScanResult","Error");
      }
    }
    catch(Exception _exception)
    {
      widgets.ChangeObjectList("ScanResult","Error");
      Debug.LogError("Read Error.\n" + _exception + "\n" + scanCode);
    }
  }

  private void OpenCode()
  {
    switch(mode)
    {
      case Mode.Generate:
        GeneralRoot.nyaCode.GenerateNyaCode(generateCode,400f,0f,-30f);
        break;
      case Mode.Scan:
        // iPhone players get a different set of scanner arguments from other platforms.
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
          GeneralRoot.nyaCode.ScanNyaCode(400f,0f,-30f,Callback_ScanCode);
        }
        else
        {
          GeneralRoot.nyaCode.ScanNyaCode(500f,0f,-10f,Callback_ScanCode);
        }
        break;
      case Mode.ScanResult:
        break;
    }
  }

  private void CloseCode()
  {
    switch(mode)
    {
      case Mode.Generate:
        GeneralRoot.nyaCode.CloseGenerateNyaCode();
        break;
      case Mode.Scan:
        GeneralRoot.nyaCode.CloseScanNyaCode();
        break;
      case Mode.ScanResult:
        break;
    }
  }

  /// <summary>
  /// A missing saved limit reads as -1, below any current time, so the first call always requests.
  /// Example: a saved limit of 5000 reuses the cached code at now 4000 and requests a new one at
  /// now 6000.
  /// </summary>
  private void GetNyacode(bool _force = false)
  {
    long now = PlayerData.f_ServerUnixTime();
    long limit = SaveData.f_GetInt("Friend.NyacodeLimit",-1);
    if(_force == true || limit < now)
    {
      NetworkManager.f_Request(new ProtocolFriend.SendFriendSpecialCode());
    }
    else
    {
      string code = SaveData.f_GetString("Friend.NyacodeCode",string.Empty);
      SetGenerateInfo(code,limit);
    }
  }

  private void SaveNyacode(string _code,long _limit)
  {
    SaveData.f_SetString("Friend.NyacodeCode",_code);
    // The limit is stored as an int and widened back to long by GetNyacode.
    SaveData.f_SetInt("Friend.NyacodeLimit",(int)_limit);
  }
}
