/*
 * Popup that offers the character from a growth event. OpenGrowEventInfo stores the event id on
 * the registered instance and pushes it. Open then loads that event's growth data and starts
 * listening for the accept reply. When the data arrives, SetInfo builds a preview character at the
 * player's level cap and highest allowed grade, and the window appears. The centre button sends
 * the accept request, or opens a warning when the character count is at the maximum. The warning's
 * buttons decide whether closing it leads to the character list. Close destroys the preview model
 * and drops the reply listener.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PopupEventGrowReceive : PopupBase
{
	#region Inspector Members
	[Header("Widgets")]
	public PopupWindow window;
	public WidgetAccessor widgets;

	[Header("Dialogs")]
	public DialogYesNo dialogWarningMax;
	#endregion

	#region Local Members
	int eventID;
	CharacterModel charaModel;
	bool moveCharaList;
	#endregion

	#region Localize Parameter
	string TextReceiveGradeFormat { get { return LocalizeDB.f_GetLocalize("chara", "Event_ReceiveGrade"); } }
	#endregion

	#region Static Utility
	public static void OpenGrowEventInfo(int _event_id)
	{
		// The instance is looked up by its registered name; if none is found, the call does
		// nothing.
		PopupEventGrowReceive _popup = (PopupEventGrowReceive)GeneralRoot.popup.Find("EventGrowReceive");
		if (_popup != null)
		{
			// Set before pushing, because Open passes eventID to GrowthDB.Connect.
			_popup.eventID = _event_id;
			GeneralRoot.popup.PushOpenDispose("EventGrowReceive");
		}
	}
	#endregion

	/// <summary>
	/// Open this instance.
	/// </summary>
	public override void Open()
	{
		base.Open();

		// HUD buttons stay hidden until Callback_LoadDB shows them once data is loaded.
		GeneralRoot.hud.UpsideButtons(false);

		GrowthDB.Connect(eventID, Callback_LoadDB);

		// Paired with f_ReleaseCallback in Close, so replies are handled only while the popup is
		// open.
		NetworkManager.f_RegisterCallback(ProtocolEvent.MsgType_GrowAccept, f_RecvCallback_GrowAccept);
	}

	/// <summary>
	/// Close the specified _quick.
	/// </summary>
	/// <param name="_quick">If set to <c>true</c> _quick.</param>
	public override void Close(bool _quick = false)
	{
        // The preview model is destroyed before the base close runs.
        if (charaModel != null)
        {
            Destroy(charaModel.gameObject);
            charaModel = null;
        }

        base.Close(_quick);

		GeneralRoot.hud.UpsidePointsDefault();

		window.Close(_quick);

		NetworkManager.f_ReleaseCallback(ProtocolEvent.MsgType_GrowAccept, f_RecvCallback_GrowAccept);
	}

	/// <summary>
	/// Lefts the button listener.
	/// </summary>
	public override void LeftButtonListener()
	{
		GeneralRoot.popup.ClosePop();
	}

	/// <summary>
	/// Centers the button listener.
	/// </summary>
	public override void CenterButtonListener()
	{
		// A count at or above the cap, e.g. 200 of 200, sends no request and shows the warning
		// instead.
		if(PlayerData.dicCharacter.Count >= GameDB.GetMaxCharacterList())
		{
			dialogWarningMax.Open();
		}
		else
		{
			NetworkManager.f_Request(new ProtocolEvent.SendGrowAccept(eventID));
		}
	}

	/// <summary>
	/// Rights the button listener.
	/// </summary>
	public override void RightButtonListener()
	{
		GeneralRoot.popup.PushOpen("Menu");
	}

	public void OnChangeTabDetail()
	{
	}

	public void OnClickMaxWarningMove()
	{
		// Only a flag is set here; OnClosedMaxWarning reads it later and opens the character list
		// from there.
		moveCharaList = true;
		dialogWarningMax.Close(false);
	}

	public void OnClickMaxWarningClose()
	{
		moveCharaList = false;
		dialogWarningMax.Close(false);
	}

	public void OnClosedMaxWarning()
	{
		if(moveCharaList)
		{
			PopupCharaList.OpenCharaList(true);
		}
	}

	void f_RecvCallback_GrowAccept(Protocol.NetworkRecvData _recv)
	{
		var recv = _recv as ProtocolEvent.RecvGrowAccept;
		// The info screen opens only for a successful reply with at least one character, using the
		// first one's serial.
		if (recv.apiSuccess && recv.charaInfos.Any())
		{
			PopupCharaInfo.OpenGrowEventInfo(eventID, recv.charaInfos[0].serial);
		}
	}

	#region Callback
	void Callback_LoadDB()
	{
		SetInfo();

		window.Open();

		GeneralRoot.hud.UpsideButtons(true);
	}
	#endregion

	#region Method
	void SetInfo()
	{
		// Only the first row of GrowthDB.characterTable is shown.
		int _characterID = GrowthDB.characterTable[0].character_id;
		GrowthDB.Character _growCharacter = GrowthDB.f_GetCharacterDataByCharacterID(_characterID);
		PlayerDB.LevelTable _levelCap = PlayerDB.f_GetLevelTableByLevel(GameDB.GetPlayerLevelCap());
		CharacterDB.Character _characterDB = CharacterDB.f_GetCharacterById(_growCharacter.character_id);
		int _gradeMax = CharacterDB.f_GetMaxGradeByBaseID(_characterDB.base_id);
        // The shown grade is the lower of the base character's top grade and the event's
        // limit_grade; e.g. top 5 with limit 3 gives 3.
        _gradeMax = Mathf.Min(_gradeMax, _growCharacter.limit_grade);
		CharacterDB.Character _character = CharacterDB.f_GetCharacterByBaseIdGrade(_characterDB.base_id, _gradeMax);
		
		PlayerData.CharacterInfo _charaInfo = new PlayerData.CharacterInfo();
		_charaInfo.character_id = _character.character_id;
		// The level is the maximum character level allowed at the player's level cap.
		_charaInfo.level = _levelCap.max_character_level;
		// Called after the id and level are set, because the name, skill and description fields
		// read below come from this object.
		_charaInfo.f_CalculateParam();

		// キャラ名
		widgets.SetText("Name", _charaInfo.name);

		// イメージ
		SetIconModel(_charaInfo.character_id);

		// グレード
		widgets.SetText("MaxGrade/Text", string.Format(TextReceiveGradeFormat, _gradeMax));

		// スキル
		SetSkillInfo(_charaInfo.skillDB, _charaInfo.skillText);

		// キャラ説明
		SetDetail(_charaInfo, _gradeMax);
	}

	void SetIconModel(int _charaID)
	{
		// Model
		var _thumb = widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb");
		_thumb.id = _charaID;

        // Any earlier model is destroyed first, so repeated loads do not stack models.
        if (charaModel != null)
        {
            Destroy(charaModel.gameObject);
            charaModel = null;
        }

		GameObject _layerSpace = widgets.GetGameObject("TamanekoModel/CanvasLayerSpace");
		charaModel = CharacterModel.NewByCharaID(_charaID, _layerSpace.transform, new Vector3(0f, -1f, -0.2f), new Vector3(4f, 4f, 4f), true);
	}

	void SetSkillInfo(SkillDB.Skill _skillDB, SkillDB.Localize _skillLocalizeDB)
	{
		// スキル名
		widgets.SetText("UITabWindow/Panel/Widgets/Widgets-Tab1/Skill/Name", _skillLocalizeDB.name);

		// スキル種類
		widgets.SetText("UITabWindow/Panel/Widgets/Widgets-Tab1/Skill/Type/Text", SkillDB.f_GetSkillTypeNameByType(_skillDB.skill_type));

		// Doon消費数
		widgets.SetText("UITabWindow/Panel/Widgets/Widgets-Tab1/Skill/Doon/Text", _skillDB.energy.ToString());

		// スキル説明
		widgets.SetText("UITabWindow/Panel/Widgets/Widgets-Tab1/Skill/Text", _skillLocalizeDB.text);
	}

	void SetDetail(PlayerData.CharacterInfo _charaInfo, int _gradeMax)
	{
		// ProfileText
		Text _profile = widgets.GetComponent<Text>("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/Profile");
		_profile.text = _charaInfo.description + "\n";

		// 以下の内容は初期時非表示
		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/Param", false);
		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/ParamTitle", false);
		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/Status", false);
		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/StatusTitle", false);

		// ScrollRectを更新
		GameObject _contents = widgets.GetGameObject("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents");
		RectTransform _contentsRect = (RectTransform)_contents.transform;
		// Content height is 50, plus the profile's preferred height, plus 10; e.g. a 300-unit
		// profile gives 360, so the scroll range covers only the profile while the other blocks
		// are hidden.
		_contentsRect.sizeDelta = new Vector2(_contentsRect.sizeDelta.x, 50f + _profile.preferredHeight + 10f);
	}
	#endregion
}
