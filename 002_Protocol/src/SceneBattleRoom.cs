/*
 * Sets up and tears down the battle room scene, then asks the server for the battle status to
 * decide what to show. Status 0 shows the room menu, 1 jumps to the battle map with the instance
 * ID, and 2 requests the battle result, whose reply shows the result menu. The scene stays in the
 * initializing state until the status 0 branch or the result reply clears it.
 */
using UnityEngine;
using Extra.UI;

public class SceneBattleRoom : SceneMain {

    public PopupBase popupRoot;
    public PopupBase popupResultRoot;
    public PopupBase popupRoom;
    public PopupBase popupSearch;

    public GameObjectList menuList;
    public UIBattleRoomMainRoom room;
    public UIBattleRoomMainResult result;


    /// <summary>
    /// Needs BattleRoomData.Instance to be set, so that object's Awake must have run. Popups, reply
    /// handlers, the room data and the result panel are all wired before RequestBattleStatus, so
    /// the status reply finds them ready.
    /// </summary>
    public override void f_OnInitializeScene() {
        Debug.Log("SceneMode: " + SceneMain.integer);

        AudioManager.f_PlayBGM("BGM0", "0002Map");

        GeneralRoot.f_AddAllGeneralScene();
        SetGeneralHud();
        
        GeneralRoot.background.display = true;

        RegistPopupSystem();

        RegistProtocol();

        BattleRoomData.Instance.InitBattleRoom();

        result.InitResult();
        
        RequestBattleStatus();



        // Set after the status request is sent; a failed status or result reply leaves it true.
        initializing = true;
    }

    public override void f_OnReadyScene() {
    }

    public override void f_OnStartScene() {
    }

    public override void f_OnEndScene() {
    }

    public override void f_OnDestroyScene() {
        // Teardown undoes the initialization steps in the same order they were set up.
        GeneralRoot.background.display = false;

        UnregistPopupSystem();

        UnregistProtocol();

        BattleRoomData.Instance.EndBattleRoom();

        result.EndResult();
    }


    // callback
    private void RecvCallback_BattleStatus(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvBattleStatus data = (ProtocolBattle.RecvBattleStatus)_recv;

        if(data.apiSuccess) {
            switch(data.battleStatus) {
                case 0: {
                        // The room menu is switched in and its area list built before initializing
                        // is cleared and the room root popup is shown.
                        menuList.Change("Room");
                        room.Initialize();

                        this.initializing = false;

                        GeneralRoot.popup.Root("BattleRoomRoot");
                    }
                    break;

                case 1: {
                        BattleCtx.SetInstanceID(data.battleInstanceID);

                        // Any pending scene change is cancelled before the forced switch to
                        // BattleMap.
                        SceneSequence.f_CancelChangeScene();
                        SceneSequence.f_ChangeSceneForce("BattleMap", 0, null, false);
                    }
                    break;

                case 2: {
                        // 結果あり.
                        RequestBattleResult(data.battleInstanceID);
                    }
                    break;
            }
        }
        else {
            // none.
        }
    }

    private void RecvCallback_BattleResult(Protocol.NetworkRecvData _recv) {
        ProtocolBattle.RecvBattleResult data = (ProtocolBattle.RecvBattleResult)_recv;

        if(data.apiSuccess) {
            // The menu switches to the result view before the result panel is filled and its popup
            // root opens.
            menuList.Change("Result");
            result.SetParam(data);

            this.initializing = false;

            GeneralRoot.popup.Root("BattleRoomResultRoot");
        }
        else {
            // none.
        }
    }



    // method
    private void SetGeneralHud() {
        GeneralRoot.hud.DisplayDefault();

        GeneralRoot.hud.UpsidePointsDefault();
        GeneralRoot.hud.InteractablePoints(false, false, false, false);
    }

    private void RegistPopupSystem() {
        GeneralRoot.popup.Register(popupRoot);
        GeneralRoot.popup.Register(popupResultRoot);
        GeneralRoot.popup.Register(popupRoom);
        GeneralRoot.popup.Register(popupSearch);
    }

    private void UnregistPopupSystem() {
        // Clears the open popups before unregistering the four that RegistPopupSystem added.
        GeneralRoot.popup.Clear();

        GeneralRoot.popup.Unregister(popupRoot);
        GeneralRoot.popup.Unregister(popupResultRoot);
        GeneralRoot.popup.Unregister(popupRoom);
        GeneralRoot.popup.Unregister(popupSearch);
    }



    // protocol
    private void RegistProtocol() {
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_BattleStatus, RecvCallback_BattleStatus);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_BattleResult , RecvCallback_BattleResult);
    }

    private void UnregistProtocol() {
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_BattleStatus, RecvCallback_BattleStatus);
        NetworkManager.f_ReleaseCallback(ProtocolBattle.MsgType_BattleResult , RecvCallback_BattleResult);
    }


    // sender
    private void RequestBattleStatus() {
        NetworkManager.f_Request(new ProtocolBattle.SendBattleStatus());
    }

    private void RequestBattleResult(string _battleInstanceID) {
        // The instance ID comes from the status 2 reply.
        NetworkManager.f_Request(new ProtocolBattle.SendBattleResult(_battleInstanceID));
    }

}
