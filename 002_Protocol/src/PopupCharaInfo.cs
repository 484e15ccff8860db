/*
 * Shows one character's details in a popup that has five modes: owned characters by serial, a
 * paged list of owned characters, paged master-data lists for the library and profile choice, and
 * a growth-event view. The static openers put mode and selection into the shared instance, which
 * they find by name, before pushing it open, because Open reads those fields. Open runs InitInfo
 * to pick widgets and then SetInfo, either at once or after GrowthDB loads. SetInfo fills the view
 * from player data or from master data. Network handlers are registered in Open and released in
 * Closed. A successful grade-up starts a coroutine whose sequence is finished by the public
 * OnFlashOut and OnWritten hooks.
 */
using UnityEngine;
using Protocol;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using Extra.UI;

public class PopupCharaInfo : PopupBase
{
	/// <summary>
	/// Decides where data comes from. Simple, ListDetail and GrowEvent read an owned character by
	/// serial. ListLibrary and ListProfile read master data by character id only, with no owned
	/// instance.
	/// </summary>
	private enum Mode
	{
		Simple,
		ListDetail,
		ListLibrary,
		ListProfile,
		GrowEvent,
	}

	private string TextSetProfileTitle { get { return LocalizeDB.f_GetLocalize("chara", "Info_ProfileConfirmTitle"); } }
	private string TextSetProfileMessage { get { return LocalizeDB.f_GetLocalize("chara", "Info_ProfileConfirmMessage"); } }
	private string TextParamAttack { get { return LocalizeDB.f_GetLocalize("general", "tamaneko-param-attack"); } }
	private string TextParamRapidFire { get { return LocalizeDB.f_GetLocalize("general", "tamaneko-param-rapidfire"); } }
	private string TextParamSpeed { get { return LocalizeDB.f_GetLocalize("general", "tamaneko-param-speed"); } }

	[Header("Widgets")]
	public	PopupWindow			window;
	public	WidgetAccessor		widgets;
	public	PositionTween		posTween;
	public	UIPaginateButton	paginate;
	public	UIGradeUpChara		gradeUp;
	[Header("Dialogs")]
	public	DialogBackdrop		backdrop;
	public	DialogGradeUp		dialogGradeUp;
	public	DialogMessage		dialogMessageYesNo;
	[Header("ListView")]
	public	ItemScrollView		scrollView;
	[Header("Effects")]
	public	UseAnimatorPlayer	animatorLevelUP;
	public	GameObject			effectGradeUP;

	private	Mode						mode;
	/// <summary>
	/// Set to -1 in the library and profile modes, where there is no owned instance.
	/// </summary>
	private	int							charaSerial;
	private	int							charaID;
	private	int							eventID;
	private	PlayerData.CharacterInfo	charaInfo;
	private	List<PlayerData.CharacterInfo>	listCharacter;
	private	List<int>					listCharacterID;
	/// <summary>
	/// Position in listCharacter or listCharacterID. Paging wraps it into the range 0 to listMax -
	/// 1.
	/// </summary>
	private	int							index;
	private	int							listMax;
	/// <summary>
	/// Level saved just before the equip popup opens. OpendPerform compares it with the current
	/// level to decide on the level-up effect, and 0 means nothing is pending.
	/// </summary>
	private	int							beforeOyatsuLv;
	/// <summary>
	/// Slot (0 to 5) clicked to open the equip popup. OpendPerform plays the equip effect on it
	/// once it is filled, and -1 means none.
	/// </summary>
	private	int							clickOyatsuIndex;

	private	CharacterModel				charaModel;
	private	CharacterModel				charaModelGradeUp1;
	private	CharacterModel				charaModelGradeUp2;
	/// <summary>
	/// Favorite state when the popup was opened in Simple mode. A request is sent only when the
	/// toggle no longer matches it.
	/// </summary>
	private	bool						cacheFavorite;
	/// <summary>
	/// Action deferred until the favorite response arrives in Simple mode.
	/// </summary>
	private Action						callbackFavorite;

	private	bool						usePaginate;
	private	bool						useFavorite;
	private	bool						useGradeup;
	private	bool						useProfile;
	private	bool						useProfileButton;

	/// <summary>
	/// Stage ids behind the grow-event scroll list, indexed like its elements. refreshList decides
	/// whether SetStageInfo rebuilds the list or only refreshes it.
	/// </summary>
	private		List<int>			listStageID = new List<int>();
	private		bool				refreshList = true;

	// 画面外から呼ばれる
	public static void OpenCharaInfo( int _charaSerial )
	{
		// When no popup named "CharaInfo" is registered, the call does nothing.
		PopupCharaInfo popup = (PopupCharaInfo)GeneralRoot.popup.Find("CharaInfo");
		if( popup != null )
		{
			popup.mode				= Mode.Simple;
			popup.charaSerial		= _charaSerial;
			popup.listCharacter		= null;
			popup.cacheFavorite		= PlayerData.f_GetCharacterInfo( _charaSerial ).favorite;
			popup.beforeOyatsuLv	= 0;
			popup.clickOyatsuIndex	= -1;

			GeneralRoot.popup.PushOpen("CharaInfo");
		}
	}

	/// <summary>
	/// cacheFavorite is not set here, because only Simple mode reads it.
	/// </summary>
	public static void OpenCharaInfo( List<PlayerData.CharacterInfo> _list, int _index )
	{
		PopupCharaInfo popup = (PopupCharaInfo)GeneralRoot.popup.Find("CharaInfo");
		if( popup != null )
		{
			popup.mode				= Mode.ListDetail;
			popup.listCharacter		= _list;
			popup.index				= _index;
			popup.beforeOyatsuLv	= 0;
			popup.clickOyatsuIndex	= -1;

			GeneralRoot.popup.PushOpen("CharaInfo");
		}
	}

	public static void OpenLibraryInfo( List<int> _list, int _index )
	{
		PopupCharaInfo popup = (PopupCharaInfo)GeneralRoot.popup.Find("CharaInfo");
		if( popup != null )
		{
			popup.mode				= Mode.ListLibrary;
			popup.listCharacterID	= _list;
			popup.index				= _index;
			popup.beforeOyatsuLv	= 0;
			popup.clickOyatsuIndex	= -1;

			GeneralRoot.popup.PushOpen("CharaInfo");
		}
	}

	public static void OpenProfileInfo( List<int> _list, int _index )
	{
		PopupCharaInfo popup = (PopupCharaInfo)GeneralRoot.popup.Find("CharaInfo");
		if( popup != null )
		{
			popup.mode				= Mode.ListProfile;
			popup.listCharacterID	= _list;
			popup.index				= _index;
			popup.beforeOyatsuLv	= 0;
			popup.clickOyatsuIndex	= -1;

			GeneralRoot.popup.PushOpen("CharaInfo");
		}
	}

	/// <summary>
	/// Sets refreshList so the stage list is rebuilt on this open. Unlike the other openers, this
	/// one uses PushOpenDispose.
	/// </summary>
	public static void OpenGrowEventInfo( int _eventID, int _charaSerial )
	{
		PopupCharaInfo popup = (PopupCharaInfo)GeneralRoot.popup.Find("CharaInfo");
		if( popup != null )
		{
			popup.mode				= Mode.GrowEvent;
			popup.eventID			= _eventID;
			popup.charaSerial		= _charaSerial;
			popup.listCharacter		= null;
			popup.refreshList		= true;
			popup.beforeOyatsuLv	= 0;
			popup.clickOyatsuIndex	= -1;

			GeneralRoot.popup.PushOpenDispose("CharaInfo");
		}
	}

	/// <summary>
	/// Maps a scroll element index to a stage id, and returns -1 once _index reaches the list
	/// length.
	/// </summary>
	public int GetElementStageID( int _index )
	{
		if( listStageID.Count > _index )
		{
			return listStageID[ _index ];
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Uses the event and serial saved by OpenGrowEventInfo.
	/// </summary>
	public void OpenGrowEventStage( int _stageID )
	{
		GeneralRoot.stage.OpenGrowthCharacter( eventID, _stageID, charaSerial );
	}

	#region popup

	/// <summary>
	/// Activates the paginate object so the Open and Close calls on it reach an active object.
	/// </summary>
	void Awake()
	{
		paginate.gameObject.SetActive(true);
	}

	/// <summary>
	/// Order matters: base.Open, then InitInfo sets flags and listMax, then data is filled. In
	/// GrowEvent mode, SetInfo and window.Open wait for the GrowthDB callback. The three handlers
	/// are registered in every mode.
	/// </summary>
	public override void Open()
	{
		base.Open();

		InitInfo();

		if( mode == Mode.GrowEvent )
		{
			GeneralRoot.hud.UpsidePoints( false, false, false, true );
			GeneralRoot.hud.InteractablePoints( false, false, false, true );
			GeneralRoot.hud.UpsideButtons( false );
			GrowthDB.Connect( eventID, Callback_LoadGrowthDB );
		}
		else
		{
			GeneralRoot.hud.UpsidePoints( false, false, false, false );
			GeneralRoot.hud.UpsideButtons( true );

			SetInfo();
			window.Open();
		}

		if( usePaginate )
		{
			paginate.Open( true );
		}

		NetworkManager.f_RegisterCallback( ProtocolChara.MsgType_GradeUp,	RecvCallback_GradeUp );
		NetworkManager.f_RegisterCallback( ProtocolChara.MsgType_Favorite,	RecvCallback_CharaFavorite );
		NetworkManager.f_RegisterCallback( ProtocolPlayer.MsgType_ProfileChara, RecvCallback_ProfileChara );
	}

	public override void Opened()
	{
		// Runs the level-up and equip effects once the opening transition finishes.
		OpendPerform();
	}

	public override void Close( bool _quick = false )
	{
		// The model created by SetIconModel belongs to this popup and is destroyed here, so none
		// is left under the widget root.
		if( charaModel != null )
		{
			GameObject.Destroy( charaModel.gameObject );
			charaModel = null;
		}

		if( usePaginate )
		{
			paginate.Close( false );
		}

		base.Close( _quick );

		GeneralRoot.hud.UpsidePointsDefault();

		window.Close( _quick );
	}

	/// <summary>
	/// Releases the same three handlers Open registered, so replies after closing no longer reach
	/// this instance.
	/// </summary>
	public override void Closed()
	{
		NetworkManager.f_ReleaseCallback( ProtocolChara.MsgType_GradeUp,	RecvCallback_GradeUp );
		NetworkManager.f_ReleaseCallback( ProtocolChara.MsgType_Favorite,	RecvCallback_CharaFavorite );
		NetworkManager.f_ReleaseCallback( ProtocolPlayer.MsgType_ProfileChara, RecvCallback_ProfileChara );
	}

	/// <summary>
	/// blocksRaycasts is false while a grade-up plays, so the buttons do nothing until OnWritten
	/// sets it back. The left button passes false, so in ListDetail mode favorites are not flushed
	/// on the way out, while Simple mode still sends them.
	/// </summary>
	public override void LeftButtonListener()
	{
		if( blocksRaycasts ) CheckRequestFavorite( false, () => {
				GeneralRoot.popup.ClosePop();
			});
	}

	public override void RightButtonListener()
	{
		if( blocksRaycasts ) CheckRequestFavorite( true, () => {
				GeneralRoot.popup.PushOpen("Menu");
			});
	}

	#endregion
	#region widget
	/// <summary>
	/// Changes only the local flag and the model's pose. The server is told later, by
	/// CheckRequestFavorite.
	/// </summary>
	public void OnClick_Favorite()
	{
		ToggleEx toggle = widgets.GetComponent<ToggleEx>("Favorite");
		charaInfo.favorite = toggle.isOn;

		if( charaInfo.favorite )
		{
			charaModel.ChangeState("idle_win", true );
			AudioManager.f_PlaySE("Decide",1.0f);
		}
		else
		{
			charaModel.ChangeState("idle_down", true );
			AudioManager.f_PlaySE("Cancel",1.0f);
		}
	}

	public void OnClick_Exp()
	{
		CheckRequestFavorite( true, () => {
				PopupExpItemUse.OpenExpItemUse( charaSerial );
			});
	}

	/// <summary>
	/// A widget named "Item.3" gives GetIndex 3, which becomes slot 2. Only empty slots (equips
	/// &lt;= 0) react. The level and slot are recorded so OpendPerform can show effects when this
	/// popup returns.
	/// </summary>
	public void OnClick_Oyatsu( GameObject _object )
	{
		int index = GetIndex( _object )-1;

		if( charaInfo.equips[index] <= 0 )
		{
			CheckRequestFavorite( true, () => {
					beforeOyatsuLv			= charaInfo.level;
					clickOyatsuIndex		= index;
					PopupEquipItem.OpenEquipItem( charaSerial, index );
				});
		}
	}

	/// <summary>
	/// Any pending favorite change is sent before the grade-up dialog opens.
	/// </summary>
	public void OnClick_GradeUp()
	{
		CheckRequestFavorite( true, () => {
				dialogGradeUp.Open( charaSerial );
			});
	}

	/// <summary>
	/// Does nothing unless paging is on. Moving back from index 0 with listMax 5 wraps to 4.
	/// </summary>
	public void OnClick_Prev()
	{
		if( !usePaginate )
		{
			return;
		}

		index--;
		if( index < 0 )
		{
			index = listMax - 1;
		}
		
		SetInfo();

		AudioManager.f_PlaySE("PopupOpen",1.0f);
	}

	/// <summary>
	/// Moving forward from index 4 with listMax 5 wraps to 0.
	/// </summary>
	public void OnClick_Next()
	{
		if( !usePaginate )
		{
			return;
		}

		index++;
		if( index >= listMax )
		{
			index = 0;
		}

		SetInfo();

		AudioManager.f_PlaySE("PopupOpen",1.0f);
	}

	public void OnChangeTabDetail()
	{

	}

	/// <summary>
	/// Only the library and profile modes turn this button on.
	/// </summary>
	public void OnClickProfile()
	{
		if( !useProfileButton )
		{
			return;
		}

		dialogMessageYesNo.OpenYesNo(TextSetProfileTitle, TextSetProfileMessage,
			OnClickSetProfileYes, null
		);
	}

	public void OnClick_Help()
	{
		GeneralRoot.web.dialogWeb.OpenWebByKey("HowtoChara");
	}

	public void OnClick_EventDetail()
	{
		GeneralRoot.web.dialogWeb.OpenWebByKey( string.Format("GrowEvent_{0}", eventID ));
	}

	/// <summary>
	/// ListLibrary sends the change at once, and RecvCallback_ProfileChara redraws after success.
	/// The request is skipped when the id is already the profile. ListProfile writes the id locally
	/// and closes both popups.
	/// </summary>
	private void OnClickSetProfileYes()
	{
		if( mode == Mode.ListLibrary )
		{
			// サーバーに通信する
			if( PlayerData.player.base_data.profile_character_id != charaID )
			{
				NetworkManager.f_Request( new ProtocolPlayer.SendProfileCharacter( charaID ) );
			}
		}
		else
		{
			// ローカルで変更して通信は終了時に
			PlayerData.player.base_data.profile_character_id = charaID;

			// ここの時点で画面閉じる
			GeneralRoot.popup.Remove("ProfileSelectList");
			GeneralRoot.popup.ClosePop();
		}
	}

	#endregion
	#region request
	/// <summary>
	/// Completes the GrowEvent path of Open once growth data is ready.
	/// </summary>
	private void Callback_LoadGrowthDB()
	{
		SetInfo();
		window.Open();
		GeneralRoot.hud.UpsideButtons( true );
	}
	/// <summary>
	/// Replies that arrive while the window is closing are ignored. On success the grade-up
	/// sequence starts for the current serial and id.
	/// </summary>
	private void RecvCallback_GradeUp( NetworkRecvData _recv )
	{
		if( window.isClose || window.isClosed )
		{
			return;
		}

		var recv_data = _recv as ProtocolChara.RecvGradeUp;

		if( recv_data.apiSuccess )
		{
			StartCoroutine( PerformGradeUp( charaSerial, charaID ) );
		}
	}

	/// <summary>
	/// Ends the grade-up sequence. After 0.5 s it opens the result popup, drops the two temporary
	/// models, shows the main model layer again and restores the input that PerformGradeUp turned
	/// off.
	/// </summary>
	public void OnWritten()
	{
		// 文字出力終了したら結果画面を開く
		StartCoroutine( DelayCallback( 0.5f,	() => {
			// 結果画面出してやる
			PopupGradeUpResult.OpenGradeUpResult( charaSerial, charaID );

			if( charaModelGradeUp1 != null )
			{
				GameObject.Destroy( charaModelGradeUp1.gameObject );
				charaModelGradeUp1 = null;
			}
			if( charaModelGradeUp2 != null )
			{
				GameObject.Destroy( charaModelGradeUp2.gameObject );
				charaModelGradeUp2 = null;
			}

			TextTypeWriter typeWriter = widgets.GetComponent<TextTypeWriter>("NameTypeWriter");
			typeWriter.Initialize();

			widgets.SetActive("TamanekoModel/CanvasLayerSpace", true );

			blocksRaycasts = true;
		}));
	}

	private System.Collections.IEnumerator DelayCallback( float _delay, Action _callback )
	{
		yield return new WaitForSeconds( _delay );

		_callback();
	}

	/// <summary>
	/// The pending action runs only in Simple mode and is cleared afterwards, so one response
	/// cannot trigger it twice.
	/// </summary>
	private	void RecvCallback_CharaFavorite( NetworkRecvData _recv )
	{
		if( window.isClose || window.isClosed )
		{
			return;
		}

		var recv_data = _recv as ProtocolChara.RecvFavorite;

		if( recv_data.apiSuccess )
		{
			if( mode == Mode.Simple )
			{
				if( callbackFavorite != null )
				{
					callbackFavorite();
					callbackFavorite = null;
				}
			}
		}
	}

	/// <summary>
	/// Redraws in ListLibrary so the Profile marker follows the new profile character.
	/// </summary>
	private	void RecvCallback_ProfileChara( NetworkRecvData _recv )
	{
		if( window.isClose || window.isClosed )
		{
			return;
		}

		var recv_data = _recv as ProtocolPlayer.RecvProfileCharacter;

		if( recv_data.apiSuccess )
		{
			if( mode == Mode.ListLibrary )
			{
				SetInfo();
			}
        }
	}

	#endregion
	#region data set
	/// <summary>
	/// Resets paging and the profile button, picks listMax per mode (1 for Simple and GrowEvent,
	/// the list count for the list modes) and shows or hides widgets to match. Library and profile
	/// views hide level, favorite and power and turn off the right button.
	/// </summary>
	private void InitInfo()
	{
		usePaginate = useProfileButton = false;

		bool	useLevelInfo	= true;
		bool	useFavorite		= true;
		bool	useTotalPower	= true;
		bool	useRightButton	= true;
		bool	useHelp			= false;
		bool	useGrow			= false;

		switch( mode )
		{
			case Mode.Simple:
				listMax = 1;
				break;
			case Mode.ListDetail:
				usePaginate = true;
				listMax = listCharacter.Count;
				useHelp = true;
				break;
			case Mode.ListLibrary:
			case Mode.ListProfile:
				usePaginate = true;
				useProfileButton = true;
				listMax = listCharacterID.Count;
				useLevelInfo = false;
				useFavorite = false;
				useTotalPower = false;
				useRightButton = false;
				break;
			case Mode.GrowEvent:
				listMax = 1;
				useFavorite = false;
				useGrow = true;
				break;
		}

		widgets.SetActive("LevelInfo", useLevelInfo );
		widgets.SetActive("Favorite", useFavorite );
		widgets.SetActive("TotalPower", useTotalPower );
		widgets.SetActive("PageNo", usePaginate );
		widgets.SetActive("Profile", useProfileButton );
		widgets.SetActive("Button-Help", useHelp );
		widgets.SetActive("UITabWindow", !useGrow );
		widgets.SetActive("Button-Event", useGrow );
		widgets.SetActive("StageEvent", useGrow );
		rightButton.interactable = useRightButton;

		SetButtons();

		effectGradeUP.SetActive(false);
	}

	/// <summary>
	/// Owned-character modes go through SetInfoSerial and master-data modes through SetInfoGeneral.
	/// </summary>
	private void SetInfo()
	{
		switch( mode )
		{
			case Mode.Simple:
			case Mode.ListDetail:
			case Mode.GrowEvent:
				SetInfoSerial();
				break;
			case Mode.ListLibrary:
			case Mode.ListProfile:
				SetInfoGeneral();
				break;
		}
	}

	/// <summary>
	/// In ListDetail the serial is taken from the list at index, so charaSerial follows paging and
	/// later grade-up or equip actions act on the shown character.
	/// </summary>
	private void SetInfoSerial()
	{
		switch( mode )
		{
			case Mode.Simple:
			case Mode.GrowEvent:
				charaInfo = PlayerData.f_GetCharacterInfo( charaSerial );
				charaID = charaInfo.character_id;
				break;
			case Mode.ListDetail:
				charaSerial = listCharacter[index].serial;
				charaInfo = PlayerData.f_GetCharacterInfo( charaSerial );
				charaID = charaInfo.character_id;
				break;
			case Mode.ListLibrary:
			case Mode.ListProfile:
				break;
		}

		widgets.SetText("Name", charaInfo.name );
		SetIconModel( charaID );

		int gradeMax = CharacterDB.f_GetMaxGradeByBaseID( charaInfo.charaDB.base_id );
		SetExp( charaInfo );

		ToggleEx toggle = widgets.GetComponent<ToggleEx>("Favorite");
		toggle.isOn = charaInfo.favorite;

		widgets.SetActive("Keeper", charaInfo.keeper_stage_id > 0 );

		if( usePaginate )
		{
			// Only ListDetail enables paging among the modes that reach this method, so
			// listCharacter is set here.
			widgets.SetText("PageNo/Text", string.Format("{0}/{1}", index+1, listCharacter.Count ) );
		}

		SetOyatsuInfo( charaInfo );
		SetTypeInfo( charaInfo.charaDB, gradeMax );
		widgets.SetImageValue("TotalPower/Value", (int)charaInfo.shooting.attack );

		// Outside GrowEvent, the tab panels are matched to the selected tab (1 or 2), the detail
		// scroll is reset to Vector2.one, and the stage list is emptied.
		if( mode != Mode.GrowEvent )
		{
			SetSkillInfo( charaInfo.skillDB, charaInfo.skillText );
			SetDetail( charaInfo, gradeMax );

			ToggleGroupUnique tabGroup = widgets.GetComponent<ToggleGroupUnique>("UITabWindow");
			widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab1", tabGroup.currentIndex == 1 );
			widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2", tabGroup.currentIndex == 2 );

			UnityEngine.UI.ScrollRect scroll = widgets.GetComponent<UnityEngine.UI.ScrollRect>("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect");
			scroll.normalizedPosition = Vector2.one;
			listStageID.Clear();
			scrollView.CreateElements( 0 );
		}
		else
		{
			// GrowEvent shows the stage list instead of the tabs.
			SetStageInfo( charaInfo );
		}

		widgets.SetActive("EventTitle", GameData.IsGrowEventChara( charaInfo.serial ) ); 
	}

	/// <summary>
	/// With no owned instance, the serial becomes -1 and everything comes from CharacterDB and
	/// SkillDB by the id at index.
	/// </summary>
	private void SetInfoGeneral()
	{
		charaSerial = -1;
		charaID = listCharacterID[index];

		CharacterDB.Character charaDB = CharacterDB.f_GetCharacterById( charaID );
		CharacterDB.Localize charaLocalizeDB = CharacterDB.f_GetLocalizeById( charaID );
		CharacterDB.Grade gradeDB = CharacterDB.f_GetGradeById( charaID );

		SkillDB.Skill		skillDB = SkillDB.f_GetSkillById( charaDB.skill_id );
		SkillDB.Localize	skillLocalizeDB = SkillDB.f_GetLocalizeById( charaDB.skill_id );

		widgets.SetText("Name", charaLocalizeDB.name );
		SetIconModel( charaID );

		int gradeMax = CharacterDB.f_GetMaxGradeByBaseID( charaDB.base_id );
		widgets.SetActive("Keeper", false );

		if( usePaginate )
		{
			widgets.SetText("PageNo/Text", string.Format("{0}/{1}", index+1, listCharacterID.Count ) );
		}

		SetOyatsuInfoGeneral( gradeDB );

		// Picks entry 1 of the Profile object list when this id is the player's current profile,
		// and 0 otherwise.
		widgets.ChangeObjectList("Profile", charaID == PlayerData.player.profile_id ?1:0 );

		SetTypeInfo( charaDB, gradeMax );
		SetSkillInfo( skillDB, skillLocalizeDB );
		SetDetailGeneral( charaDB, charaLocalizeDB, gradeMax );
		listStageID.Clear();
		scrollView.CreateElements( 0 );

		widgets.SetActive("EventTitle", false );
	}

	/// <summary>
	/// Passes the id's last decimal digit to gradeUp, so 10023 gives 3. The old model is destroyed
	/// before a new one is made, so only one remains under the root.
	/// </summary>
	private void SetIconModel( int _charaID )
	{
		gradeUp.SetGrade( _charaID % 10 );

		if( charaModel != null )
		{
			GameObject.Destroy( charaModel.gameObject );
			charaModel = null;
		}

		GameObject charaRoot = widgets.GetGameObject("TamanekoModel/CanvasLayerSpace");
		charaModel = CharacterModel.NewByCharaID( _charaID, charaRoot.transform,
			new Vector3( 0.0f, 0.0f, -0.2f ), new Vector3(2.5f, 2.5f, 2.5f), true );
	}

	/// <summary>
	/// The exp cap comes from the player's level table. The total exp of the level above
	/// max_character_level, minus 1, is used: if level 51 needs 10000, maxExp is 9999. When that
	/// level does not exist, the cap level's own total is used.
	/// </summary>
	private void SetExp( PlayerData.CharacterInfo _charaInfo )
	{
		int		maxExp = 0;
		PlayerDB.LevelTable playerLevelDB = PlayerDB.f_GetLevelTableByLevel( PlayerData.player.level );
		CharacterDB.ExpTable	expTableDB	= CharacterDB.f_GetExpTableByTypeLevel( _charaInfo.charaDB.exp_type, playerLevelDB.max_character_level +1 );

		if( expTableDB != null )
		{
			maxExp = expTableDB.total_exp - 1;
		}
		else
		{
			expTableDB = CharacterDB.f_GetExpTableByTypeLevel( _charaInfo.charaDB.exp_type, playerLevelDB.max_character_level );
			maxExp = expTableDB.total_exp;
		}

		float slider = 0.0f;

		widgets.SetImageValue("LevelInfo/Lv/Value", _charaInfo.level );

		// Shows values and a ratio slider unless the character is at the cap: 30 of 120 gives
		// 0.25. When next_exp is 0 the slider stays at 0.
		if( _charaInfo.now_exp != _charaInfo.next_exp && _charaInfo.exp < maxExp )
		{
			widgets.SetImageValue("LevelInfo/Exp/Values/NowValue", _charaInfo.now_exp );
			widgets.SetImageValue("LevelInfo/Exp/Values/MaxValue", _charaInfo.next_exp );
			widgets.SetActive("LevelInfo/Exp/Values", true );
			widgets.SetActive("LevelInfo/Exp/Max", false );

			if( _charaInfo.next_exp != 0 )
			{
				slider = (float)_charaInfo.now_exp / (float)_charaInfo.next_exp;
			}
		}
		else
		{
			widgets.SetActive("LevelInfo/Exp/Values", false );
			widgets.SetActive("LevelInfo/Exp/Max", true );
			slider = 1.0f;
		}

		widgets.SetSlider("LevelInfo/Exp", slider );
	}

	/// <summary>
	/// Draws the six item slots. Filled slots show their item and are counted. Empty slots show a
	/// mask and a button, plus a "+" when the level (skipped in grow events) and the owned count
	/// are enough, or otherwise the missing level and count. When no further grade exists, empty
	/// slots show id 200000000 without a button.
	/// </summary>
	private void SetOyatsuInfo( PlayerData.CharacterInfo _charaInfo )
	{
		bool growEvent = GameData.IsGrowEventChara( charaInfo.serial );
		bool gradeMaxed = _charaInfo.gradeDB.gradeup_character_id == 0;
		int equipCount = 0;

		widgets.SetActive("Items", true );
		
		for( int i=0; i<6; i++  )
		{
			bool	useMask		= false;
			bool	useLevel	= false;
			bool	useCount	= false;
			bool	usePlus		= false;
			bool	useButton	= false;

			// The slot widget is Item.(i + 1), as equips (indexed by position - 1) and the item id
			// and count of index i are, whatever order set_oyatsu_data comes in.
			string path = string.Format("Items/Item.{0}", i + 1 );
			UIItemThumb item = widgets.GetComponent<UIItemThumb>( path + "/UIItemThumb" );
			int oyatsu_id = _charaInfo.gradeDB.ItemID[i];
			bool useOyatsu = true;

			// The result is simply the inverse of gradeMaxed.
			useOyatsu = gradeMaxed ? false : true;

			if( _charaInfo.equips[i] > 0 )
			{
				item.id = oyatsu_id;
				equipCount++;
			}
			else
			{
				if( useOyatsu )
				{
					useMask = true;
					useButton = true;
					item.id = oyatsu_id;

					ItemDB.Oyatsu	oyatsuDB = ItemDB.f_GetOyatsuById( oyatsu_id );
					int			needCount	= _charaInfo.gradeDB.ItemCount[i];
					int			hasCount	= PlayerData.f_GetOyatsuCount( oyatsu_id );
					bool		enoughLevel	= growEvent || oyatsuDB.equip_level <= _charaInfo.level;
					if( enoughLevel && needCount <= hasCount )
					{
						usePlus = true;
					}
					else
					{
						if( !enoughLevel )
						{
							useLevel = true;
							widgets.SetText( path + "/Level", string.Format("Lv{0}", oyatsuDB.equip_level ) );
						}

						if( needCount > hasCount )
						{
							useCount = true;
							widgets.SetText( path + "/Count/NowValue", hasCount.ToString() );
							widgets.SetText( path + "/Count/MaxValue", needCount.ToString() );
						}
					}
				}
				else
				{
					useMask = false;
					item.id = 200000000;
				}
			}

			widgets.SetActive( path +"/Mask", useMask );
			widgets.SetActive( path +"/Level", useLevel );
			widgets.SetActive( path +"/Count", useCount );
			widgets.SetActive( path +"/Plus", usePlus );
			widgets.SetButton( path, useButton );
		}

		// The grade-up marker needs all six slots filled and a next grade.
		widgets.SetActive("TamanekoModel/CanvasLayerSpace/GradeUp", equipCount == 6 && _charaInfo.gradeDB.gradeup_character_id > 0 );
	}

	/// <summary>
	/// Master-data view: thumbnails only, with no masks, labels or buttons, and the grade-up marker
	/// hidden.
	/// </summary>
	private void SetOyatsuInfoGeneral( CharacterDB.Grade _gradeDB )
	{
		bool gradeMaxed = _gradeDB.gradeup_character_id == 0;
		int[] ids = _gradeDB.ItemID;
		for( int i=0; i<6; i++  )
		{
			string path			= string.Format("Items/Item.{0}", (i+1) );
			UIItemThumb item	= widgets.GetComponent<UIItemThumb>( path + "/UIItemThumb" );
			int oyatsu_id		= ids[i];
			bool useOyatsu		= true;

			useOyatsu			= gradeMaxed ? false : true;
			
			if( useOyatsu )
			{
				item.id	= oyatsu_id;
			}
			else
			{
				item.id	= 200000000;
			}

			widgets.SetActive( path +"/Mask", false );
			widgets.SetActive( path +"/Level", false );
			widgets.SetActive( path +"/Count", false );
			widgets.SetActive( path +"/Plus", false );
			widgets.SetButton( path, false );
		}

		widgets.SetActive("TamanekoModel/CanvasLayerSpace/GradeUp", false );
	}

	/// <summary>
	/// Icons come from image lists indexed by battle_type and element. A max grade of 5 shows "★5".
	/// </summary>
	private void SetTypeInfo( CharacterDB.Character _charaDB, int _gradeMax )
	{
		widgets.ChangeImageList("TypeInfo/Param/BattleType/Icon", _charaDB.battle_type );
		widgets.SetText("TypeInfo/Param/BattleType/Text", CharacterDB.GetBattleTypeText( (CharacterDB.BattleType)_charaDB.battle_type ) );

		widgets.SetText("TypeInfo/Param/GrowType/Text", CharacterDB.GetGrowTypeText( (CharacterDB.GrowType)_charaDB.grow_type ) );

		widgets.ChangeImageList("TypeInfo/Param/Element/Icon", _charaDB.element );
		widgets.SetText("TypeInfo/Param/Element/Text", CharacterDB.GetElementTypeText( (CharacterDB.ElementType)_charaDB.element ) );

		widgets.SetText("TypeInfo/Param/Grade/Text", string.Format("★{0}", _gradeMax ) );
	}

	private void SetSkillInfo( SkillDB.Skill _skillDB, SkillDB.Localize _skillLocalizeDB )
	{
		widgets.SetText("UITabWindow/Panel/Widgets/Widgets-Tab1/Skill/Name", _skillLocalizeDB.name );
		widgets.SetText("UITabWindow/Panel/Widgets/Widgets-Tab1/Skill/Type/Text", SkillDB.f_GetSkillTypeNameByType( _skillDB.skill_type ) );
		widgets.SetText("UITabWindow/Panel/Widgets/Widgets-Tab1/Skill/Doon/Text", _skillDB.energy.ToString() );
		widgets.SetText("UITabWindow/Panel/Widgets/Widgets-Tab1/Skill/Text", _skillLocalizeDB.text );
	}

	/// <summary>
	/// Text is assigned first so preferredHeight measures it. Content height is 50 + text height +
	/// 10, so a 200-unit text gives 260.
	/// </summary>
	private void SetDetail( PlayerData.CharacterInfo _charaInfo, int _gradeMax )
	{
		UnityEngine.UI.Text profileText = widgets.GetComponent<UnityEngine.UI.Text>("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/Profile");

		profileText.text = _charaInfo.description +"\n";

		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/Status", false );
		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/StatusTitle", false );

		GameObject contents = widgets.GetGameObject("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents");
		((RectTransform)contents.transform).sizeDelta = new Vector2( ((RectTransform)contents.transform).sizeDelta.x,
				50.0f + profileText.preferredHeight + 10.0f );
	}

	/// <summary>
	/// Same layout as SetDetail but with a 40-unit bottom margin, so a 200-unit text gives 290.
	/// </summary>
	private void SetDetailGeneral( CharacterDB.Character _charaDB, CharacterDB.Localize _localizeDB, int _gradeMax )
	{
		UnityEngine.UI.Text profileText = widgets.GetComponent<UnityEngine.UI.Text>("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/Profile");

		profileText.text = _localizeDB.text +"\n";

		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/Status", false );
		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents/StatusTitle", false );

		GameObject contents = widgets.GetGameObject("UITabWindow/Panel/Widgets/Widgets-Tab2/Detail/ScrollRect/Viewport/Contents");
		((RectTransform)contents.transform).sizeDelta = new Vector2( ((RectTransform)contents.transform).sizeDelta.x,
				50.0f + profileText.preferredHeight + 40.0f );
	}

	/// <summary>
	/// When refreshList is off, the existing elements are only refreshed. Otherwise the playable
	/// stages for the grade are gathered, sorted ascending and given one element each. The flag is
	/// then cleared, so later redraws in the same open reuse the list.
	/// </summary>
	private void SetStageInfo( PlayerData.CharacterInfo _charaInfo )
	{
		if( !refreshList )
		{
			scrollView.layoutGroupItem.RefreshElements( false );
			return;
		}

		listStageID.Clear();

		GrowthDB.PlayableStage[] playable_stages = GrowthDB.f_GetPlayableStageArrayByGrade( _charaInfo.grade );
		for( int i = 0; i < playable_stages.Length; i++ )
		{
			listStageID.Add( playable_stages[i].stage_id );
		}
		
		listStageID.Sort();
		scrollView.CreateElements( listStageID.Count );

		refreshList = false;
	}

	/// <summary>
	/// Owned-character modes only. The level-up animation plays when the level rose past the one
	/// saved before equipping. The effect moves onto the clicked slot once it is filled. Both
	/// markers are reset so each effect plays once.
	/// </summary>
	private void OpendPerform()
	{
		switch( mode )
		{
			case Mode.Simple:
			case Mode.ListDetail:
			case Mode.GrowEvent:
				if( charaInfo != null )
				{
					if( beforeOyatsuLv > 0 && beforeOyatsuLv < charaInfo.level )
					{
						beforeOyatsuLv = 0;

						// アニメーターをON
						animatorLevelUP.Play();
						AudioManager.f_PlaySE("Levelup",1.0f);
					}

					if( clickOyatsuIndex >= 0 && clickOyatsuIndex < 6 && charaInfo.equips[clickOyatsuIndex] > 0 )
					{
						GameObject parent = widgets.GetGameObject( string.Format("Items/Item.{0}", clickOyatsuIndex + 1 ) );

						// 演出をゲームオブジェクトの前
						effectGradeUP.transform.parent = parent.transform;
						effectGradeUP.transform.localPosition = Vector3.zero;
						effectGradeUP.transform.localScale = Vector3.one;
						effectGradeUP.SetActive( true );
						clickOyatsuIndex = -1;
					}
				}
				break;
			case Mode.ListLibrary:
			case Mode.ListProfile:
				break;
		}
	}

	#endregion
	#region util
	/// <summary>
	/// Parses the part after the last separator, so "Item.4" gives 4. A non-numeric last part gives
	/// 0, because TryParse writes 0 on failure.
	/// </summary>
	public int GetIndex( GameObject _object, char _separator = '.' )
	{
		int				ret = -1;
		string[]		names = _object.name.Split( _separator );

		if( names.Length > 0 )
		{
			int.TryParse( names.Last(), out ret );
		}

		return ret;
	}
	#endregion

	/// <summary>
	/// In Simple mode a changed toggle defers _callback until the favorite reply, and an unchanged
	/// one runs it at once. ListDetail with _check hands the flush to GeneralRoot.chara. Every
	/// other case runs _callback directly.
	/// </summary>
	private void CheckRequestFavorite( bool _check, Action _callback )
	{
		if( mode == Mode.Simple )
		{
			if( charaInfo.favorite != cacheFavorite )
			{
				callbackFavorite = _callback;
				RequestCharaFavorite();
			}
			else
			{
				_callback();
			}
			return;
		}
		else if( mode == Mode.ListDetail )
		{
			if( _check )
			{
				GeneralRoot.chara.CheckUpdateFavorite( _callback );
				return;
			}
		}

		_callback();
	}

	/// <summary>
	/// Sends the one serial in the add array or the remove array, depending on the toggle.
	/// </summary>
	private	void RequestCharaFavorite()
	{
		List<int> list_add = new List<int>();
		List<int> list_remove = new List<int>();

		if( charaInfo.favorite )
		{
			list_add.Add( charaInfo.serial );
		}
		else
		{
			list_remove.Add( charaInfo.serial );
		}

		var send = new ProtocolChara.SendFavorite( list_add.ToArray(), list_remove.ToArray() );
		NetworkManager.f_Request( send );
	}

	#region grade up
	/// <summary>
	/// Input and the three buttons are turned off, with their states saved for restoring at the
	/// end. Before and after models are built from the current id and gradeup_character_id. The six
	/// items sit in two columns at x ±250 and rows 120, -16 and -152, 136 apart.
	/// </summary>
	private System.Collections.IEnumerator PerformGradeUp( int _serial, int _charaID )
	{
		blocksRaycasts = false;
		bool _left = this.leftButton.interactable;
		bool _center = this.centerButton.interactable;
		bool _right = this.rightButton.interactable;
		this.leftButton.interactable = this.centerButton.interactable = this.rightButton.interactable = false;
		this.SetButtons();

		widgets.SetActive("TamanekoModel/CanvasLayerSpace/GradeUp", false );

		CharacterDB.Grade _gradeDB = CharacterDB.f_GetGradeById( _charaID );

		charaModelGradeUp1 = CharacterModel.NewByCharaID( _charaID, gradeUp.beforeCharaRoot.transform,
			new Vector3( 0.0f, 0.0f, -0.2f ), new Vector3(2.5f, 2.5f, 2.5f), true );
		charaModelGradeUp2 = CharacterModel.NewByCharaID( _gradeDB.gradeup_character_id, gradeUp.afterCharaRoot.transform,
			new Vector3( 0.0f, 0.0f, -0.2f ), new Vector3(2.5f, 2.5f, 2.5f), true );

		gradeUp.AddOyatsu( _gradeDB.item_id1, _gradeDB.item_count1, new Vector3(-250.0f, 120.0f, 0.0f ) );
		gradeUp.AddOyatsu( _gradeDB.item_id2, _gradeDB.item_count2, new Vector3(-250.0f, -16.0f, 0.0f ) );
		gradeUp.AddOyatsu( _gradeDB.item_id3, _gradeDB.item_count3, new Vector3(-250.0f, -152.0f, 0.0f ) );
		gradeUp.AddOyatsu( _gradeDB.item_id4, _gradeDB.item_count4, new Vector3( 250.0f, 120.0f, 0.0f ) );
		gradeUp.AddOyatsu( _gradeDB.item_id5, _gradeDB.item_count5, new Vector3( 250.0f, -16.0f, 0.0f ) );
		gradeUp.AddOyatsu( _gradeDB.item_id6, _gradeDB.item_count6, new Vector3( 250.0f, -152.0f, 0.0f ) );

		// モデル生成が終わるまで待つ
		while( !charaModelGradeUp1.isLoaded || !charaModelGradeUp2.isLoaded )
		{
			Debug.LogWarning("Wait model load.");
			yield return new WaitForEndOfFrame();
		}

		widgets.SetActive("TamanekoModel/CanvasLayerSpace", false );

		gradeUp.PlayGradeUp();

		// Thumbnails hide 0.8 s into playback, and backgrounds and frames fade 0.1 s after that.
		// OnFlashOut makes them visible again.
		yield return new WaitForSeconds( 0.8f );

		for( int i=0; i<6; i++ )
		{
			widgets.SetActive( string.Format("Items/Item.{0}/UIItemThumb/Thumbnail", (i+1) ), false );
		}

		yield return new WaitForSeconds( 0.1f );

		for( int i=0; i<6; i++ )
		{
			AlphaTween		alpha1 = widgets.GetComponent<AlphaTween>( string.Format("Items/Item.{0}/UIItemThumb/Background", (i+1) ) );
			if( alpha1 != null )
			{
				alpha1.Play();
			}
			
			AlphaTween		alpha2 = widgets.GetComponent<AlphaTween>( string.Format("Items/Item.{0}/UIItemThumb/Frame", (i+1) ) );
			if( alpha2 != null )
			{
				alpha2.Play();
			}
		}

		// 演出終わるまで待つ
		while( gradeUp.isPlaying )
		{
			yield return new WaitForEndOfFrame();
		}

		// 名前部分の再生開始
		PlayerData.CharacterInfo _info = PlayerData.f_GetCharacterInfo( charaSerial );
		TextTypeWriter typeWriter = widgets.GetComponent<TextTypeWriter>("NameTypeWriter");
		typeWriter.Write( _info.name );

		this.leftButton.interactable = _left;
		this.centerButton.interactable = _center;
		this.rightButton.interactable = _right;
	}

	/// <summary>
	/// Makes thumbnails and frames visible at full alpha again so the next redraw starts clean. It
	/// then hides the item panel and tabs, clears the name and redraws power and type info from the
	/// updated character.
	/// </summary>
	public void OnFlashOut()
	{
		for( int i=0; i<6; i++ )
		{
			widgets.SetActive( string.Format("Items/Item.{0}/UIItemThumb/Thumbnail", (i+1) ), true );
		}

		for( int i=0; i<6; i++ )
		{
			Image graphic = widgets.GetComponent<Image>( string.Format("Items/Item.{0}/UIItemThumb/Background", (i+1) ) );
			if( graphic != null )
			{
				graphic.color = new Color( graphic.color.r, graphic.color.g, graphic.color.b, 1.0f );
			}

			Image image = widgets.GetComponent<Image>( string.Format("Items/Item.{0}/UIItemThumb/Frame", (i+1) ) );
			if( image != null )
			{
				image.color = new Color( image.color.r, image.color.g, image.color.b, 1.0f );
			}
		}

		widgets.SetActive("Items", false );

		// 名前等をフェードアウトする
		PlayerData.CharacterInfo _info = PlayerData.f_GetCharacterInfo( charaSerial );
		int gradeMax = CharacterDB.f_GetMaxGradeByBaseID( _info.charaDB.base_id );
		widgets.SetText( "Name", string.Empty );
		TextTypeWriter typeWriter = widgets.GetComponent<TextTypeWriter>("NameTypeWriter");
		typeWriter.Initialize();

		// 1つ目能力のパネルを更新
		widgets.SetImageValue("TotalPower/Value", (int)_info.shooting.attack );

		// 隠してある基本ステータスを表示する
		SetTypeInfo( _info.charaDB, gradeMax );
		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab1", false );
		widgets.SetActive("UITabWindow/Panel/Widgets/Widgets-Tab2", false );
	}
	#endregion
}
