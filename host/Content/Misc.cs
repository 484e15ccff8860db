// The content of the title's, the login's, the options', the web view's, the battle lobby's and the battle map's scenes (see Scenes.cs).

public static partial class Scenes
{
	static void Content(SceneTitle _title)
	{
		// The terms dialog's Yes accepts the terms.
		_title.dialogAgreement.onClickYes.AddListener(_title.f_Callback_AgreementYes);
	}

	static void Content(GeneralLogin _login)
	{
		// The login carrier's opened event hands on to the login chain.
		_login.popupEmpty.onOpend.AddListener(_login.OnOpenPopupEmpty);
	}

	static void Content(GeneralOption _option)
	{
		// The inquiry popup's page opens once its window has opened.
		_option.popupInquiry.window.onOpened.AddListener(_option.popupInquiry.Opened);
	}

	static void Content(GeneralWeb _web)
	{
		// The web popup's page opens once its window has opened.
		_web.popupWeb.window.onOpened.AddListener(_web.popupWeb.Opened);
	}

	static void Content(SceneBattleRoom _lobby)
	{
		_lobby.gameObject.AddComponent<BattleRoomData>();
		// The popups the room view opens are the ones the scene registers.
		_lobby.popupRoom = _lobby.room.popupBattleRoom;
		_lobby.popupSearch = _lobby.room.popupBattleSearch;
	}

	static void Content(SceneBattleMap _map)
	{
		_map.gameObject.AddComponent<BattleMapData>();
	}
}
