/*
 * Holds the client-side state of a battle room lobby and turns request calls into server messages,
 * with one Recv handler for each reply type. InitBattleRoom registers those handlers and clears
 * state, and EndBattleRoom releases them, so Request calls only get replies between the two. Each
 * Request stores the caller's success and error callbacks in fields shared by all request types,
 * so only the latest request's callbacks run. Once a quick entry, room creation or room entry
 * succeeds, Update polls the room until a cancel, a battle start or a missing room stops it. Each
 * poll reply replaces entryRoomInfo and calls the room callback.
 */
using UnityEngine;

public class BattleRoomData : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so other objects may read it only after this component has awoken; a later
    /// instance's Awake replaces it.
    /// </summary>
    public static BattleRoomData Instance { get; private set; }


    /// <summary>
    /// Delay added to the server time after a successful join or create, before the first poll; if
    /// the server time is 1000, the first RoomData request goes out once the clock reads 1005.
    /// </summary>
    private const long waitFirstPollingTime = 5L;



    // public
    public int areaID { get; private set; }
    public ProtocolBattle.RoomData entryRoom { get { return entryRoomInfo; } }
    public ProtocolBattle.SearchRoomData[] searchRoomDatas { get { return searchRoomInfos; } }



    // private
    private ProtocolBattle.RoomData entryRoomInfo;
    private ProtocolBattle.SearchRoomData[] searchRoomInfos;

    /// <summary>
    /// Server time at or after which Update sends the next poll; it comes from the reply's
    /// nextPollingTime or from the join delay.
    /// </summary>
    private long nextRequestTime;

    /// <summary>
    /// Turns polling on and off; only successful join, create and entry replies set it, and cancel,
    /// start or a missing room clears it.
    /// </summary>
    private bool isPolling;
    /// <summary>
    /// Stays true from sending a poll until its RoomData reply arrives, so Update never sends a
    /// second poll in between.
    /// </summary>
    private bool isRequesting;

    /// <summary>
    /// Every Request call overwrites both fields, and each reply handler calls them.
    /// </summary>
    private System.Action callbackSuccess;
    private System.Action<int> callbackError;

    /// <summary>
    /// Called after each successful RoomData poll. Only quick entry, create and entry set it, so a
    /// search, cancel, ready or start request leaves the previous one in place.
    /// </summary>
    private System.Action callbackPollingUpdateRoom;



    // def
    void Awake() {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        // Sends a poll only when polling is on, no poll is waiting for a reply, and the server
        // clock has reached nextRequestTime.
        if(isPolling && !isRequesting) {
            if(nextRequestTime <= PlayerData.f_ServerUnixTime()) {
                RequestRoomData();
            }
        }
    }


    // method
    public void InitBattleRoom() {
        // Registers the reply handlers, then clears the polling flags and callbacks, so a new
        // scene does not pick up an earlier scene's polling.
        RegistProtocol();

        ResetParam();
    }

    public void EndBattleRoom() {
        // Only releases the handlers. Polling flags and room data stay as they are, and replies
        // that arrive later are no longer handled here.
        ReleaseProtocol();
    }



    // onRequest
    public void RequestEntryQuick(int _areaID, System.Action _callback = null, System.Action<int> _callbackError = null) {
        areaID = _areaID;

        callbackSuccess = _callback;
        callbackError = _callbackError;
        // The same callback also becomes the poll callback, so it runs after the entry and again
        // after every later room update.
        callbackPollingUpdateRoom = _callback;

        NetworkManager.f_Request(new ProtocolBattle.SendEntryQuickRoom(_areaID));
    }

    public void RequestSearchRoom(int _areaID, int _password, System.Action _callback = null, System.Action<int> _callbackError = null) {
        areaID = _areaID;

        callbackSuccess = _callback;
        callbackError = _callbackError;

        // The reply fills searchRoomDatas and does not start polling.
        NetworkManager.f_Request(new ProtocolBattle.SendSearchSecretRoom(_areaID, _password));
    }

    public void RequestCreateRoom(int _areaID, int _password, System.Action _callback = null, System.Action<int> _callbackError = null) {
        areaID = _areaID;

        callbackSuccess = _callback;
        callbackError = _callbackError;
        callbackPollingUpdateRoom = _callback;

        NetworkManager.f_Request(new ProtocolBattle.SendCreateSecretRoom(_areaID, _password));
    }

    public void RequestEntryRoom(string _roomKey, System.Action _callback = null, System.Action<int> _callbackError = null) {
        callbackSuccess = _callback;
        callbackError = _callbackError;
        callbackPollingUpdateRoom = _callback;

        NetworkManager.f_Request(new ProtocolBattle.SendEntrySecretRoom(_roomKey));
    }

    public void RequestCancelRoom(System.Action _callbackSuccess = null, System.Action<int> _callbackError = null) {
        callbackSuccess = _callbackSuccess;
        callbackError = _callbackError;

        // entryRoom must already be set by an earlier join or create, because its room_type and
        // room_key identify the room to leave.
        NetworkManager.f_Request(new ProtocolBattle.SendCancelEntry(entryRoom.room_type, entryRoom.room_key));
    }

    public void RequestReadyBattle(System.Action _callbackSuccess = null, System.Action<int> _callbackError = null) {
        callbackSuccess = _callbackSuccess;
        callbackError = _callbackError;

        // Also needs entryRoom; the reply's room data replaces the stored room.
        NetworkManager.f_Request(new ProtocolBattle.SendReadyBattle(entryRoom.room_type, entryRoom.room_key));
    }

    public void RequestStartBattle(System.Action _callbackSuccess = null, System.Action<int> _callbackError = null) {
        callbackSuccess = _callbackSuccess;
        callbackError = _callbackError;

        NetworkManager.f_Request(new ProtocolBattle.SendStartBattle(entryRoom.room_type, entryRoom.room_key));
    }



    // onRecv
    private void RecvCallback_RoomData(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvRoomData data = (ProtocolBattle.RecvRoomData)_recv;

        if(data.apiSuccess) {
            // The server sets the next poll time on each successful reply. On failure neither
            // nextRequestTime nor the room changes, so if that time has already passed, the next
            // Update polls again at once.
            nextRequestTime = data.nextPollingTime;

            entryRoomInfo = data.roomData;

            if(callbackPollingUpdateRoom != null) {
                callbackPollingUpdateRoom();
            }
        }
        else {
            // none.
        }

        // Cleared on success and on failure so that Update can send the next poll.
        isRequesting = false;
    }

    private void RecvCallback_EntryQuickRoom(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvEntryQuickRoom data = (ProtocolBattle.RecvEntryQuickRoom)_recv;

        if(data.apiSuccess) {
            // Polling starts on the join reply and not in RequestEntryQuick, so a failed join
            // never polls.
            isPolling = true;
            nextRequestTime = PlayerData.f_ServerUnixTime() + waitFirstPollingTime;

            entryRoomInfo = data.roomData;

            if(callbackSuccess != null) {
                callbackSuccess();
            }
        }
        else {
            if(callbackError != null) {
                callbackError(data.result);
            }
        }
    }

    private void RecvCallback_SearchSecretRoom(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvSearchSecretRoom data = (ProtocolBattle.RecvSearchSecretRoom)_recv;

        if(data.apiSuccess) {
            searchRoomInfos = data.searchRoomDatas;

            if(callbackSuccess != null) {
                callbackSuccess();
            }
        }
        else {
            if(callbackError != null) {
                // Reports error code 0 to the caller, not data.result.
                callbackError(0);
            }
        }
    }

    private void RecvCallback_CreateSecretRoom(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvCreateSecretRoom data = (ProtocolBattle.RecvCreateSecretRoom)_recv;

        if(data.apiSuccess) {
            isPolling = true;
            nextRequestTime = PlayerData.f_ServerUnixTime() + waitFirstPollingTime;

            entryRoomInfo = data.roomData;

            if(callbackSuccess != null) {
                callbackSuccess();
            }
        }
        else {
            if(callbackError != null) {
                callbackError(data.result);
            }
        }
    }

    private void RecvCallback_EntrySecretRoom(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvEntrySecretRoom data = (ProtocolBattle.RecvEntrySecretRoom)_recv;

        if(data.apiSuccess) {
            isPolling = true;
            nextRequestTime = PlayerData.f_ServerUnixTime() + waitFirstPollingTime;

            entryRoomInfo = data.roomData;

            if(callbackSuccess != null) {
                callbackSuccess();
            }
        }
        else {
            if(callbackError != null) {
                callbackError(data.result);
            }
        }
    }

    private void RecvCallback_CancelEntry(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvCancelEntry data = (ProtocolBattle.RecvCancelEntry)_recv;

        if(data.apiSuccess) {
            // Stops polling but keeps entryRoomInfo as it was.
            isPolling = false;

            if(callbackSuccess != null) {
                callbackSuccess();
            }
        }
        else {
            if(callbackError != null) {
                callbackError(data.result);
            }
        }
    }

    private void RecvCallback_ReadyBattle(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvReadyBattle data = (ProtocolBattle.RecvReadyBattle)_recv;

        if(data.apiSuccess) {
            entryRoomInfo = data.roomData;

            if(callbackSuccess != null) {
                callbackSuccess();
            }
        }
        else {
            // A failed ready reply may still carry the room, and then it replaces the stored one.
            if(data.roomData != null) {
                entryRoomInfo = data.roomData;
            }

            if(callbackError != null) {
                callbackError(data.result);
            }
        }
    }

    private void RecvCallback_StartBattle(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvStartBattle data = (ProtocolBattle.RecvStartBattle)_recv;

        if(data.apiSuccess) {
            // Polling stops before the battle instance ID is stored in BattleCtx, and both happen
            // before the success callback, which may change the scene.
            isPolling = false;

            BattleCtx.SetInstanceID(data.battleInstanceID);
            
            if(callbackSuccess != null) {
                callbackSuccess();
            }
        }
        else {
            if(callbackError != null) {
                callbackError(data.result);
            }
        }
    }



    // not method
    private void ResetParam() {
        // Zero lets a poll run as soon as polling is turned on, although each join handler sets a
        // later time first.
        nextRequestTime = 0L;

        isPolling = false;
        isRequesting = false;

        callbackSuccess = null;
        callbackError = null;
        callbackPollingUpdateRoom = null;
    }



    // protocol
    private void RegistProtocol() {
        // Each message type maps to its handler, and ReleaseProtocol passes the same pairs to undo
        // the registration.
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_EntryQuickRoom    , RecvCallback_EntryQuickRoom);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_SearchSecretRoom  , RecvCallback_SearchSecretRoom);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_CreateSecretRoom  , RecvCallback_CreateSecretRoom);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_EntrySecretRoom   , RecvCallback_EntrySecretRoom);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_CancelEntry       , RecvCallback_CancelEntry);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_ReadyBattle       , RecvCallback_ReadyBattle);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_StartBattle       , RecvCallback_StartBattle);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_RoomData          , RecvCallback_RoomData);
    }

    private void ReleaseProtocol() {
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_EntryQuickRoom    , RecvCallback_EntryQuickRoom);
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_SearchSecretRoom  , RecvCallback_SearchSecretRoom);
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_CreateSecretRoom  , RecvCallback_CreateSecretRoom);
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_EntrySecretRoom   , RecvCallback_EntrySecretRoom);
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_CancelEntry       , RecvCallback_CancelEntry);
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_ReadyBattle       , RecvCallback_ReadyBattle);
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_StartBattle       , RecvCallback_StartBattle);
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_RoomData          , RecvCallback_RoomData);
    }


    // sender
    private void RequestRoomData() {
        // With no room there is nothing to poll, so polling stops after one warning instead of
        // trying again each frame.
        if(entryRoom != null) {
            isRequesting = true;
            NetworkManager.f_Request(new ProtocolBattle.SendRoomData(entryRoom.room_type, entryRoom.room_key));
        }
        else {
            Debug.LogWarning("Entry Room Info Nothing!");
            isPolling = false;
        }
    }

}
