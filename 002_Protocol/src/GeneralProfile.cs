/*
 * Routes profile opening to one of three popups, filters name input down to allowed characters,
 * and owns the scene's profile-related popups. Awake registers six popups with the shared popup
 * manager, and OnDestroy unregisters the same six, so lookups by name work only while this object
 * exists. The name popup calls CheckInputString on every text change.
 */
using System.Text.RegularExpressions;

using UnityEngine;

public class GeneralProfile : GeneralScene
{
  [Header("Popups")]
  public PopupProfile popupProfile;
  public PopupProfileOthers popupOthers;
  public PopupProfileFriend popupFriend;
  public PopupInputName popupInputName;
  public PopupProfileSelectList popupSelect;
  public PopupNyaCode popupNyacode;
  [Header("Dialogs")]
  public DialogBackdrop backdrop = null;

  /// <summary>
  /// The player's own display ID is checked first, then any ID that is a key in the friend
  /// dictionary; every other ID opens the non-friend profile.
  /// </summary>
  public void OpenProfile(string _openID)
  {
    if(PlayerData.player.displayID == _openID)
    {
      PopupProfile.OpenMyProfile(true);
    }
    else if(PlayerData.dicFriend.ContainsKey(_openID))
    {
      PopupProfileFriend.OpenProfileFriend(_openID);
    }
    else
    {
      PopupProfileOthers.OpenProfileOthers(_openID);
    }
  }

  /// <summary>
  /// Keeps each character that falls in one of five classes: hiragana, katakana, CJK ideographs,
  /// ASCII letters, digits, symbols or whitespace, and full-width punctuation. Anything else is
  /// dropped with a warning. Surrogate halves are skipped outright, so characters outside the basic
  /// plane vanish. Example: "aあé" returns "aあ".
  /// </summary>
  public string CheckInputString(string _text)
  {
    string result = string.Empty;
    for(int _i = 0;_i < _text.Length;++_i)
    {
      char texti = _text[_i];
      if(char.IsSurrogate(texti) == true)
      {
        continue;
      }
      string text = string.Empty + texti;
      bool exclude = false;
      // The do/while(false) is a breakable block: the first class that matches breaks out with
      // exclude still false.
      do
      {
        if(Regex.IsMatch(text,@"^\p{IsHiragana}+$") == true)
        {
          break;
        }
        if(Regex.IsMatch(text,@"^[\p{IsKatakana}\u31F0-\u31FF\u3099-\u309C\uFF65-\uFF9F]+$") == true)
        {
          break;
        }
        if(Regex.IsMatch(text,@"[\p{IsCJKUnifiedIdeographs}\p{IsCJKCompatibilityIdeographs}\p{IsCJKUnifiedIdeographsExtensionA}]|[\uD840-\uD869][\uDC00-\uDFFF]|\uD869[\uDC00-\uDEDF]") == true)
        {
          break;
        }
        if(Regex.IsMatch(text,@"^[a-zA-Z0-9!-/:-@≠\[-`{-~\s]+$") == true)
        {
          break;
        }
        if(Regex.IsMatch(text,@"^[！”＃＄％＆’（）＝～｜‘｛＋＊｝＜＞？＿－＾￥＠「；：」、。・]+$"))
        {
          break;
        }
        Debug.LogWarning("exclude[" + text + "]");
        exclude = true;
      }
      while(false);
      if(exclude == true)
      {
        continue;
      }
      result += text;
    }
    return result;
  }

  protected override void Awake()
  {
    base.Awake();
    GeneralRoot.popup.Register(popupProfile);
    GeneralRoot.popup.Register(popupInputName);
    GeneralRoot.popup.Register(popupSelect);
    GeneralRoot.popup.Register(popupOthers);
    GeneralRoot.popup.Register(popupNyacode);
    GeneralRoot.popup.Register(popupFriend);
  }

  protected override void OnDestroy()
  {
    GeneralRoot.popup.Unregister(popupProfile);
    GeneralRoot.popup.Unregister(popupInputName);
    GeneralRoot.popup.Unregister(popupSelect);
    GeneralRoot.popup.Unregister(popupOthers);
    GeneralRoot.popup.Unregister(popupNyacode);
    GeneralRoot.popup.Unregister(popupFriend);
  }
}
