// The content of the title's, the login's, the options', the web view's, the battle lobby's and the battle map's scenes (see Scenes.cs).

public static partial class Scenes
{
	// The transfer dialog's Yes hands its own widgets (the code typed) to the confirm.
	static void Content(SceneTitle _title)
	{
		WidgetAccessor _widgets = _title.dialogAccountTransfer.GetComponent<WidgetAccessor>();
		_title.dialogAccountTransfer.onClickYes.AddListener(() => _title.f_OnClick_AccountTransferConfirm(_widgets));
	}

	static void Content(GeneralLogin _login)
	{
		// The login carrier's opened event hands on to the login chain.
		_login.popupEmpty.onOpend.AddListener(_login.OnOpenPopupEmpty);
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
