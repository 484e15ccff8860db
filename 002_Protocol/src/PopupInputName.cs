/*
 * A popup for entering the player name, either for the first time or as a change; it sends a
 * rename request and closes only on a successful reply. The static openers set firstInput on the
 * registered instance before pushing it, so InitName in Open shows the matching title, caution
 * text and starting value. Open registers the rename callback and Closed releases it, while edits
 * pass through GeneralRoot.profile.CheckInputString.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class PopupInputName : PopupBase
{
  [Header("Widgets")]
  public PopupWindow window;
  public WidgetAccessor widgets;
  [Header("Dialogs")]
  public DialogMessage dialogMessageOK = null;

  private string TextTitleFirst { get { return LocalizeDB.f_GetLocalize("profile","Rename_TitleFirst"); } }
  private string TextTitleChange { get { return LocalizeDB.f_GetLocalize("profile","Rename_TitleChange"); } }

  private string TextErrorTitle { get { return LocalizeDB.f_GetLocalize("profile","Rename_ErrorTitle"); } }
  private string TextErrorMessage { get { return LocalizeDB.f_GetLocalize("profile","Rename_ErrorMessage"); } }

  private bool firstInput = false;

  /// <summary>
  /// Does nothing if no popup named InputName is registered; firstInput must be set before PushOpen
  /// because Open reads it.
  /// </summary>
  public static void OpenFirstInputName()
  {
    PopupInputName popup = (PopupInputName)GeneralRoot.popup.Find("InputName");
    if(popup != null)
    {
      popup.firstInput = true;
      GeneralRoot.popup.PushOpen("InputName");
    }
  }

  public static void OpenChangeName()
  {
    PopupInputName popup = (PopupInputName)GeneralRoot.popup.Find("InputName");
    if(popup != null)
    {
      popup.firstInput = false;
      GeneralRoot.popup.PushOpen("InputName");
    }
  }

  public override void Open()
  {
    base.Open();
    GeneralRoot.hud.UpsidePoints(true,false,false,false);
    InitName();
    window.Open();
    NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_Rename,RecvCallback_Rename);
  }

  public override void Close(bool _quick = false)
  {
    base.Close(_quick);
    GeneralRoot.hud.UpsidePointsDefault();
    window.Close(_quick);
  }

  public override void Closed()
  {
    NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_Rename,RecvCallback_Rename);
  }

  public override void LeftButtonListener()
  {
    GeneralRoot.popup.ClosePop();
  }

  public override void CenterButtonListener()
  {
    OnClick_Commit();
  }

  public void OnClick_Commit()
  {
    Debug.Log("OnClick commit");
    InputField input = widgets.GetComponent<InputField>("Input");
    // On a rename, submitting the unchanged name closes the popup without contacting the server.
    if(!firstInput && (input.text == PlayerData.player.name))
    {
      GeneralRoot.popup.ClosePop();
      return;
    }
    string text = input.text;
    text = text.Trim();
    // The trimmed length must be 1-10 characters, and the trimmed name is what gets sent.
    if(0 < text.Length && text.Length < 11)
    {
      NetworkManager.f_Request(new ProtocolPlayer.SendUserRename(text));
    }
    else
    {
      dialogMessageOK.OpenOk(TextErrorTitle,TextErrorMessage,null);
    }
  }

  /// <summary>
  /// Writes back only when filtering removed something, so valid input is left untouched and a
  /// second change event carrying already-filtered text stops here.
  /// </summary>
  public void OnValueChange_InputName(string _text)
  {
    string str = GeneralRoot.profile.CheckInputString(_text);
    if(_text.Equals(str) == false)
    {
      InputField input = widgets.GetComponent<InputField>("Input");
      input.text = str;
    }
  }

  private void RecvCallback_Rename(Protocol.NetworkRecvData _recv)
  {
    // Replies that arrive while the window is closing or closed are ignored, so no dialog appears
    // over another screen.
    if(window.isClose == true || window.isClosed == true)
    {
      return;
    }

    ProtocolPlayer.RecvUserRename recv = _recv as ProtocolPlayer.RecvUserRename;
    // Both the API call and the name check must succeed; any other reply shows the same error
    // dialog as a bad length.
    if(recv.apiSuccess == true && recv.checkRename == true)
    {
      GeneralRoot.popup.ClosePop();
    }
    else
    {
      dialogMessageOK.OpenOk(TextErrorTitle,TextErrorMessage,null);
      Debug.LogWarning("rename error.");
    }
  }

  private void InitName()
  {
    InputField input = widgets.GetComponent<InputField>("Input");
    // First input starts empty; a rename starts from the current name, which OnClick_Commit
    // compares against.
    input.text = firstInput == true ? string.Empty : PlayerData.player.name;
    widgets.SetText("Title",firstInput == true ? TextTitleFirst : TextTitleChange);
    widgets.SetActive("CautionFirst",firstInput);
    widgets.SetActive("CautionRename",firstInput == false);
    widgets.SetActive("OkButton",firstInput);
  }
}
