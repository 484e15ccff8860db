// The content of the battle lobby's and the battle map's scenes (see Scenes.cs).

public static partial class Scenes
{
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
