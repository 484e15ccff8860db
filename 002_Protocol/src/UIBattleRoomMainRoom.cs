/*
 * Drives the room menu: it lists the areas, reads the lock toggle and the password, and sends
 * entry, search, create, cancel, ready and start requests through BattleRoomData.
 * Callback_UpdateRoom is both the join callback and the poll callback, so each room update
 * refreshes the room popup and may send ready or start requests by itself. The area and password
 * of the last locked search are kept so that create and refresh reuse them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Extra.UI;

public class UIBattleRoomMainRoom : MonoBehaviour {
    
    // widgets
    public UIBattleRoomPopupRoom     popupBattleRoom;
    public UIBattleRoomPopupSearch   popupBattleSearch;

    public ItemScrollView            areaScrollView;

    public InputField                inputPassword;
    public ButtonEx                  lockButton;
    public ImageList                 lockButtonImageList;



    // private
    private bool isLock = false;

    /// <summary>
    /// Set only by a locked area click with a valid password, and read by OnClick_CreateRoom and
    /// OnClick_RefreshSearchRoom.
    /// </summary>
    private int areaID;
    private int password;


    /// <summary>
    /// Filled by Initialize and read by each area list element through its index.
    /// </summary>
    public BattleDB.Area[] areas { get; private set; }



    // life-cycle
    // Use this for initialization
    void Awake () {

    }

    void Start () {

    }
    
    // Update is called once per frame
    void Update () {
        
    }



    // onListener
    public void OnClick_LockToggle() {
        // Flips the toggle; UpdateLock may then switch it back off, for example when the password
        // field is empty.
        isLock = !isLock;
        UpdateLock();
    }
    
    public void OnValueChange_Password() {
        UpdateLock();
    }

    public void OnClick_PlayArea(int _areaID) {

        if(isLock) {
            // This local hides the password field; the field is set only after the value passes
            // both checks.
            int password = -1;
            // The text abc fails to parse and only logs an error; -5 parses but is dropped without
            // any message and sends no request.
            if(int.TryParse(this.inputPassword.text, out password)) {
                if(password >= 0) {
                    this.areaID = _areaID;
                    this.password = password;

                    BattleRoomData.Instance.RequestSearchRoom(_areaID, password, Callback_SearchRoom, CallbackError_SearchRoom);
                }
            }
            else {
                Debug.LogError("Error Password: " + this.inputPassword.text);
            }
        }
        else {
            // Without the lock, the area is joined directly and the room popup opens on success.
            BattleRoomData.Instance.RequestEntryQuick(_areaID, Callback_UpdateRoom, CallbackError_EntryQuick);
        }
    }

    public void OnClick_CreateRoom() {
        BattleRoomData.Instance.RequestCreateRoom(areaID, password, Callback_UpdateRoom, CallbackError_CreateRoom);
    }

    public void OnClick_RefreshSearchRoom() {
        BattleRoomData.Instance.RequestSearchRoom(areaID, password, Callback_SearchRoom, CallbackError_SearchRoom);
    }

    public void OnClick_EntryRoom(string _roomKey) {
        BattleRoomData.Instance.RequestEntryRoom(_roomKey, Callback_UpdateRoom, CallbackError_EntryRoom);
    }

    public void OnClick_CancelRoom() {
        BattleRoomData.Instance.RequestCancelRoom(Callback_CancelRoom, CallbackError_CancelRoom);
    }

    public void OnClick_StartBattle() {
        RequestReadyBattle();
    }



    // callback
    private void Callback_SearchRoom() {
        // The first result opens the search popup; later ones refresh it in place.
        if(!popupBattleSearch.isOpen) {
            GeneralRoot.popup.PushOpenDispose("BattleRoomSearch");
        }
        else {
            popupBattleSearch.RefreshRoom();
        }
    }

    private void Callback_UpdateRoom() {
        if(!popupBattleRoom.isOpen) {
            GeneralRoot.popup.PushOpenDispose("BattleRoomRoom");
        }

        // Runs after each poll as well as after joining, so the user names and the footer button
        // follow the server.
        popupBattleRoom.RefreshEntryUser();

        CheckEnableReadyBattle();
        CheckEnableStartBattle();
    }

    private void Callback_CancelRoom() {
        GeneralRoot.popup.ClosePop();
    }

    private void Callback_ReadyBattle() {
        CheckEnableStartBattle();
    }

    private void Callback_StartBattle() {
        SceneSequence.f_ChangeSceneForce("BattleMap", 0, null, false);
    }

    
    private void CallbackError_EntryQuick(int _result) {
        // none.
    }

    private void CallbackError_SearchRoom(int _dummy) {
        // none.
    }

    private void CallbackError_CreateRoom(int _result) {
        // none.
    }

    private void CallbackError_EntryRoom(int _result) {
        // none.
    }

    private void CallbackError_CancelRoom(int _result) {
        // none.
    }

    private void CallbackError_ReadyBattle(int _result) {
        // none.
    }

    private void CallbackError_StartBattle(int _result) {
        // none.
    }


    // method
    public void Initialize() {
        this.areas = BattleDB.f_GetAreaDataArrayAll();
        this.areaScrollView.CreateElements(this.areas.Length);

        UpdateLock();
    }



    private void RequestReadyBattle() {
        // Passes only ready callbacks, which replace BattleRoomData's current ones; the poll
        // callback stays Callback_UpdateRoom.
        BattleRoomData.Instance.RequestReadyBattle(Callback_ReadyBattle, CallbackError_ReadyBattle);
    }


    private void CheckEnableReadyBattle() {
        // Sends ready for the local player only when room_type is 1, all four entries are filled
        // and its own status is 0; the break stops after one request.
        if (BattleRoomData.Instance.entryRoom.room_type == 1 &&
            BattleRoomData.Instance.entryRoom.entry_user_data.Length == 4) {

            foreach(var entryUser in BattleRoomData.Instance.entryRoom.entry_user_data) {
                if(entryUser.open_user_id == PlayerData.player.player_id &&
                    entryUser.status == 0) {

                    RequestReadyBattle();
                    break;
                }
            }
        }
    }

    private void CheckEnableStartBattle() {
        bool canStart = true;

        // Start is requested only when every entry has status 1; an empty list leaves canStart
        // true.
        foreach(var entryUser in BattleRoomData.Instance.entryRoom.entry_user_data) {
            if(entryUser.status != 1) {
                canStart = false;
                break;
            }
        }

        if(canStart) {
            BattleRoomData.Instance.RequestStartBattle(Callback_StartBattle, CallbackError_StartBattle);
        }
    }



    private void UpdateLock() {
        // With no entries in dicFriend, both controls are disabled and the lock is off. Otherwise
        // an empty password disables the lock button and turns the lock off.
        if (PlayerData.dicFriend.Count < 1) {
            inputPassword.interactable = false;
            lockButton.interactable = false;

            isLock = false;
        }
        else {
            inputPassword.interactable = true;
            if(inputPassword.text.Length < 1) {
                lockButton.interactable = false;
                isLock = false;
            }
            else {
                lockButton.interactable = true;
            }
        }

        lockButtonImageList.Change(isLock ? "On" : "Off");
    }
}
