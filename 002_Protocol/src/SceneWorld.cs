/*
 * Runs the world map scene. On entry it picks the world and stage to show from the scene mode and
 * the tour context, loads that world, and queues map directions built from player data. It also
 * registers network reply handlers, which it releases again on destroy. After start, a chain of
 * coroutine states runs in a fixed order, from login bonus through directions, treasure-box praise
 * and tutorials to free play; each state moves on at once or idles until a dialog, tutorial or
 * reply callback calls f_ChangeState. The state field and GeneralRoot.foreground.blocksRaycastsSub
 * are shared by the states and the reply handlers: false frees input for the player, true holds it
 * during scripted steps. Collect-all works in two calls: a click takes a snapshot of the
 * factories, and the server reply is compared with that snapshot to animate the collected stages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Protocol;
using static ProtocolQuest;
using static ProtocolPlayer;
using static ProtocolChara;
using static ProtocolFriend;

/// <summary>
/// The SceneMain overrides carry the scene's life cycle; everything else runs from coroutines
/// started in them, from network replies and from the public click handlers.
/// </summary>
public class SceneWorld : SceneMain
{
    /// <summary>
    /// Read from SceneMain.integer by f_SetInitialWorld, f_OnStartScene and StatePlay. Login opens
    /// the login bonus first, and EventGrowth can open the growth event popup once play begins. Any
    /// value outside the first three takes the default branch of f_SetInitialWorld.
    /// </summary>
    public enum SceneMode
    {
        Normal,
        Login,
        EventGrowth,
    
        SceneModeMax
    };

    public Canvas canvasMainCamera;
    public PopupBase popupRoot;
    
    /// <summary>
    /// Name of the running state without its "State" prefix; f_ChangeState builds the coroutine
    /// name from it, and f_RecvCallback_SendGood reads it on failure. It is null until the first
    /// state starts.
    /// </summary>
    private string state;

    /// <summary>
    /// Both stay -1 until f_SetInitialWorld sets them; every stage click overwrites currentStage,
    /// and f_ChangeStageDetail opens that stage.
    /// </summary>
    private int currentWorld = -1;
    private int currentStage = -1;
    
    /// <summary>
    /// Copied from TourCtx at initialization and non-null only when a shooting result is handed
    /// over; its isFirstClear flag feeds firstClearStageID or clearAreaBossStageID.
    /// </summary>
    private RecvEndShooting endShooting = null;
    /// <summary>
    /// Filled by f_SetInitialDirectionSequence and consumed by the direction states; any non-empty
    /// list also sets isExistDirection.
    /// </summary>
    private List<int> listEnableMissionAreaID = new List<int>();
    private List<int> listOpenAreaID = new List<int>();
    private List<int> listAppearStageBossStageID = new List<int>();
    /// <summary>
    /// -1 means no direction. The first holds a first-cleared stage whose boss_stage_flg is 0, the
    /// second one whose flag is 1.
    /// </summary>
    private int firstClearStageID = -1;
    private int clearAreaBossStageID = -1;
    /// <summary>
    /// True only when every area in PlayerData.dicArea has status 4, and also true when the
    /// dictionary is empty; it gates the NothingNextArea tutorial in StateOpenNewArea.
    /// </summary>
    private bool allClearedOpenArea;
    /// <summary>
    /// While true, f_OnInitializeScene skips drawing the world UI, and the draw happens in
    /// StateTutorialSelectStage after the directions have played.
    /// </summary>
    private bool isExistDirection = false;
    /// <summary>
    /// Raised by f_RequestFriend and cleared by f_RecvCallback_Friend, so that handler ignores
    /// friend-request replies this scene did not ask for.
    /// </summary>
    private bool sendRequest = false;

    /// <summary>
    /// Copy of one stage factory, taken just before a collect-all request. StartAllCollectAnime
    /// compares now_collect_count with the server's new count to find the collected stages, and
    /// uses factory_type to choose the effect: 1 gives hearts, any other value coins.
    /// </summary>
    public class OldStageFactoryInfo
    {
        public int stage_id;
        public int now_collect_count;
        public int factory_type;
    };
    /// <summary>
    /// Keyed by stage_id; f_OnClick_CollectFactory fills it and StartAllCollectAnime clears it
    /// after the effects.
    /// </summary>
    private Dictionary<int, OldStageFactoryInfo> dicOldStageFactory = new Dictionary<int, OldStageFactoryInfo>();

    void Awake()
    {

    }
    
    // Use this for initialization
    void Start()
    {

    }
    
    // Update is called once per frame
    void Update()
    {
    }

    void OnApplicationPause(bool _pause)
    {
        if (_pause == false)
        {
            
        }
    }

    /* override */
    public override void f_OnInitializeScene()
    {
        // f_ChangeWorldSpace loads the IDs that f_SetInitialWorld chooses, so those two calls must
        // stay in this order. f_SetInitialDirectionSequence comes after them because it prepares
        // directions on SpaceWorld.f_GetCurrentWorld().
        Debug.Log("SceneMode: " + (SceneMode)SceneMain.integer);
        AudioManager.f_PlayBGM("BGM0", "0002Map", 1f, 0, false);

        // ネットワーク受信コールバック登録
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_CollectFactory, f_RecvCallback_CollectFactory);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_UpdateAreaStatus, f_RecvCallback_UpdateAreaStatus);
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_SendGoodNyan, f_RecvCallback_SendGood);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendRequest, f_RecvCallback_Friend);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_KeeperCharacter, f_RecvCallback_KeeperCharacter);
        // Every handler registered here is released with the same method in f_OnDestroyScene; a
        // new registration needs a matching release, or the handler stays attached after the scene
        // ends.
        NetworkManager.f_RegisterCallback(ProtocolChara.MsgType_GradeUp, f_RecvCallback_GradeUp);

        // ワールドカメラ設定
        canvasMainCamera.worldCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        
        // リセット
        SpaceWorld.view.f_Reset();
        UIWorld.f_ResetUI();
        
        f_SetGeneralHud();
        GeneralRoot.background.display = false;
        
        // ポップアップ登録
        f_RegistPopupSystem();
        
        // ワールド初期化
        f_SetInitialWorld();
        
        // 空間のワールド変更
        f_ChangeWorldSpace();
        
        // 演出開始準備
        f_SetInitialDirectionSequence();
        
        // ワールドを描画する
        if (isExistDirection == false)
        {
            // When directions are queued this call is skipped; StateTutorialSelectStage draws the
            // UI after the directions have run.
            f_ChangeWorldUI();
        }

        // ワールドロード終了待ち開始
        initializing = true;
        // initializing stays true until f_WaitLoad sees that the current world has finished
        // loading.
        StartCoroutine(f_WaitLoad());
    }

    public override void f_OnReadyScene()
    {
    }

    public override void f_OnStartScene()
    {
        // A login entry opens the login bonus first, and its close callback continues with Begin;
        // every other mode starts at Begin directly.
        if (SceneMain.integer == (int)SceneMode.Login)
        {
            f_ChangeState("LoginBonus");
        }
        else
        {
            f_ChangeState("Begin");
        }
    }

    public override void f_OnDestroyScene()
    {
        f_UnregistPopupSystem();

        // ネットワーク受信コールバック解除
        NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_CollectFactory, f_RecvCallback_CollectFactory);
        NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_UpdateAreaStatus, f_RecvCallback_UpdateAreaStatus);
        NetworkManager.f_ReleaseCallback(ProtocolPlayer.MsgType_SendGoodNyan, f_RecvCallback_SendGood);
        NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_SendRequest, f_RecvCallback_Friend);
        NetworkManager.f_ReleaseCallback(ProtocolQuest.MsgType_KeeperCharacter, f_RecvCallback_KeeperCharacter);
        NetworkManager.f_ReleaseCallback(ProtocolChara.MsgType_GradeUp, f_RecvCallback_GradeUp);

        // A jump ID below 101001001 counts as no jump, so the first stage of the area on screen is
        // stored in its place (area 101003 gives 101003001). On the next Normal or EventGrowth
        // entry, f_SetInitialWorld then reopens that area.
        if (TourCtx.jumpStageID < 101001001)
        {
            int _currentAreaID = SpaceWorld.f_GetWorld(SpaceWorld.currentWorldID).currentAreaID;
            TourCtx.f_SetJump(_currentAreaID * 1000 + 1);
        }
    }
    
    /// <summary>
    /// A positive stageID takes the single-stage path and anything else takes the collect-all path;
    /// f_OnClick_CollectFactory sends 0 for collect-all. Replies with a failed API result change
    /// nothing.
    /// </summary>
    private void f_RecvCallback_CollectFactory(NetworkRecvData _recv)
    {
        RecvCollectFactory _recvCollectFactory = (RecvCollectFactory)_recv;
        if (_recvCollectFactory.apiSuccess == true)
        {
            if (_recvCollectFactory.stageID > 0)
            {
                // ダイアログ全て表示
                if (_recvCollectFactory.isFullCollectHeart == 0 || _recvCollectFactory.isFullCollectCoin == 0)
                {
                    // If either full-collect flag is 0, the factory dialog opens in place of the
                    // effect that flies to the HUD.
                    UIWorld.dialogManager.f_OpenDialogFactoryStage(_recvCollectFactory);
                }
                else
                {
                    // The area ID is the stage ID divided by 1000 (101002003 gives 101002). Stage
                    // 101000001 is the one exception and maps to area 101001; StartAllCollectAnime
                    // uses the same rule.
                    int _areaID = _recvCollectFactory.stageID / 1000;
                    if (_recvCollectFactory.stageID == 101000001)
                    {
                        _areaID = 101001;
                    }
                    Transform _trans = SpaceWorld.f_GetCurrentWorld().f_GetArea(_areaID).f_GetStage(_recvCollectFactory.stageID).listFactory.transform;
                    Vector2 _localPos = Vector2.zero;
                    // The factory's world position goes to screen space through the main camera,
                    // then into the local space of the Space2DWorld rect through the UI camera;
                    // that point is where the HUD effect starts.
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<Space2DWorld>.Instance.transform as RectTransform, GeneralRoot.cameraMain.WorldToScreenPoint(_trans.position), GeneralRoot.cameraUI3D, out _localPos);

                    // A positive heart count plays the heart effect; otherwise the coin effect
                    // plays, whatever the coin count is.
                    if (_recvCollectFactory.heartCount > 0)
                    {
                        AudioManager.f_PlaySE("NekocanGet", 1f);
                        GeneralRoot.hud.SetHeartAnim(new Vector3(_localPos.x, _localPos.y, 0));
                    }
                    else
                    {
                        AudioManager.f_PlaySE("KobanGet", 1f);
                        GeneralRoot.hud.SetCoinAnim(new Vector3(_localPos.x, _localPos.y, 0));
                    }
                }
            }
            else
            {
                // 全回収
                if (_recvCollectFactory.heartCount > 0 || _recvCollectFactory.coinCount > 0)
                {
                    AudioManager.f_PlaySE("PickupAll", 1f);
                    // Input stays blocked for the length of the animation; StartAllCollectAnime
                    // frees it before it opens the result dialog.
                    GeneralRoot.foreground.blocksRaycastsSub = true;

                    StartCoroutine(StartAllCollectAnime(_recvCollectFactory));
                }
                else
                {                    
                    // Nothing was collected, so only the dialog opens. The snapshot in
                    // dicOldStageFactory stays until the next collect-all click replaces it.
                    UIWorld.dialogManager.f_OpenDialogFactory(_recvCollectFactory);
                }
            }
        }
        else
        {
        }
    }
    /// <summary>
    /// Animates only those stages in the current area or its two neighbours whose snapshot count is
    /// higher than the count the server now reports. For example, a snapshot count of 5 against a
    /// new count of 0 is animated, while equal counts, or a stage missing from the snapshot, are
    /// skipped.
    /// </summary>
    private IEnumerator StartAllCollectAnime(RecvCollectFactory _collectFactory)
    {
        int _currentAreaID = SpaceWorld.f_GetWorld(SpaceWorld.currentWorldID).currentAreaID;
        int _prevAreaID = SpaceWorld.f_GetWorld(SpaceWorld.currentWorldID).prevAreaID;
        int _nextAreaID = SpaceWorld.f_GetWorld(SpaceWorld.currentWorldID).nextAreaID;

        List<int> _listAreaID = new List<int>();
        // A neighbour ID equal to the current area is left out, so the current area's stages are
        // not counted twice.
        if (_currentAreaID != _prevAreaID)
        {
            _listAreaID.Add(_prevAreaID);
        }
        if (_currentAreaID != _nextAreaID)
        {
            _listAreaID.Add(_nextAreaID);
        }

        List<int> _listStageID = new List<int>();
        List<int> _listPrevNextAreaStageID = new List<int>();
        for (int i = 0; i < _collectFactory.stageFactories.Length; ++i)
        {
            int _stageID = _collectFactory.stageFactories[i].stage_id;
            int _areaID = _stageID / 1000;
            if (_stageID == 101000001)
            {
                _areaID = 101001;
            }
            if (_areaID == _currentAreaID || _listAreaID.Contains(_areaID))
            {
                OldStageFactoryInfo _oldStageFactory = null;
                dicOldStageFactory.TryGetValue(_stageID, out _oldStageFactory);
                if (_oldStageFactory != null)
                {
                    // A drop in now_collect_count marks a stage as collected. Current-area stages
                    // go in the first list so that their effects play before the neighbours'
                    // effects.
                    if (_oldStageFactory.now_collect_count > _collectFactory.stageFactories[i].now_collect_count)
                    {
                        if (_areaID == _currentAreaID)
                        {
                            _listStageID.Add(_stageID);
                        }
                        else
                        {
                            _listPrevNextAreaStageID.Add(_stageID);
                        }
                    }
                }
            }
        }

        // アニメ順はシャッフルする
        if (_listStageID.Count > 1)
        {
            // Swaps index 0 with a random index from 1 to Count-1 (the integer Random.Range
            // excludes its upper bound), Count*2 times. With three stages that is six swaps, and
            // each one brings the stage at index 1 or 2 to the front.
            for (int i = 0; i < _listStageID.Count * 2; ++i)
            {
                int _rand = UnityEngine.Random.Range(1, _listStageID.Count);
                int _temp = _listStageID[_rand];
                _listStageID[_rand] = _listStageID[0];
                _listStageID[0] = _temp;
            }
        }
        // The neighbour stages are shuffled the same way, separately, so they still come after the
        // current area's stages.
        if (_listPrevNextAreaStageID.Count > 1)
        {
            for (int i = 0; i < _listPrevNextAreaStageID.Count * 2; ++i)
            {
                int _rand = UnityEngine.Random.Range(1, _listPrevNextAreaStageID.Count);
                int _temp = _listPrevNextAreaStageID[_rand];
                _listPrevNextAreaStageID[_rand] = _listPrevNextAreaStageID[0];
                _listPrevNextAreaStageID[0] = _temp;
            }
        }
        // The final order is the shuffled current-area stages, then the shuffled neighbour stages,
        // which feeds the ten-effect cap below.
        _listStageID.AddRange(_listPrevNextAreaStageID);

        // 多すぎるとカクつくので10個まで
        int _maxAnimeCount = 10;
        // At most ten effects play, 0.05 s apart (about half a second in all), before the 0.8 s
        // wait below; stages past the tenth get no effect.
        int _animeCount = 0;
        for (int i = 0; i < _listStageID.Count; ++i)
        {
            int _stageID = _listStageID[i];
            int _areaID = _stageID / 1000;
            if (_stageID == 101000001)
            {
                _areaID = 101001;
            }
            Transform _trans = SpaceWorld.f_GetCurrentWorld().f_GetArea(_areaID).f_GetStage(_stageID).listFactory.transform;
            Vector2 _localPos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<Space2DWorld>.Instance.transform as RectTransform, GeneralRoot.cameraMain.WorldToScreenPoint(_trans.position), GeneralRoot.cameraUI3D, out _localPos);

            OldStageFactoryInfo _oldStageFactory = null;
            dicOldStageFactory.TryGetValue(_stageID, out _oldStageFactory);
            if (_oldStageFactory != null)
            {
                // factory_type 1 plays the heart effect; any other type plays the coin effect.
                if (_oldStageFactory.factory_type == 1)
                {
                    GeneralRoot.hud.SetHeartAnim(new Vector3(_localPos.x, _localPos.y, 0));
                }
                else
                {
                    GeneralRoot.hud.SetCoinAnim(new Vector3(_localPos.x, _localPos.y, 0));
                }
                yield return new WaitForSeconds(0.05f);

                // The cap counts only stages that actually played an effect, and each effect is
                // followed by its 0.05 s wait.
                _animeCount++;
                if (_animeCount >= _maxAnimeCount)
                {
                    break;
                }
            }
        }

        // The snapshot is used up here, so the next collect-all click has to take a new one.
        dicOldStageFactory.Clear();

        yield return new WaitForSeconds(0.8f);
        GeneralRoot.foreground.blocksRaycastsSub = false;
        
        // The dialog opens only after the effects and the pause, once input has been freed again.
        UIWorld.dialogManager.f_OpenDialogFactory(_collectFactory);
    }

    private void f_RecvCallback_UpdateAreaStatus(Protocol.NetworkRecvData _recv)
    {
        RecvUpdateAreaStatus _recvUpdateAreaStatus = (RecvUpdateAreaStatus)_recv;
        if (_recvUpdateAreaStatus.apiSuccess == true)
        {
        }
    }

    /// <summary>
    /// Refreshes each stage listed in the reply so that the map shows its new keeper.
    /// </summary>
    private void f_RecvCallback_KeeperCharacter(Protocol.NetworkRecvData _recv)
    {
        RecvKeeperCharacter _recvKeeperCharacter = (RecvKeeperCharacter)_recv;
        if (_recvKeeperCharacter.apiSuccess == true)
        {
            for (int i = 0; i < _recvKeeperCharacter.stages.Length; ++i)
            {
                SpaceWorld.f_RefreshStage(_recvKeeperCharacter.stages[i].stage_id);
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// Only characters with a positive keeper_stage_id are tied to a stage, so only those stages
    /// are refreshed.
    /// </summary>
    private void f_RecvCallback_GradeUp(Protocol.NetworkRecvData _recv)
    {
        RecvGradeUp _recvGradeUp = (RecvGradeUp)_recv;
        if (_recvGradeUp.apiSuccess == true)
        {
            for (int i = 0; i < _recvGradeUp.charaInfos.Length; ++i)
            {
                if (_recvGradeUp.charaInfos[i].keeper_stage_id > 0)
                {
                    SpaceWorld.f_RefreshStage(_recvGradeUp.charaInfos[i].keeper_stage_id);
                }
            }
        }
        else
        {
        }
    }

    private void f_RecvCallback_SendGood(Protocol.NetworkRecvData _recv)
    {
        RecvGoodNyan _recvGood = (RecvGoodNyan)_recv;
        if (_recvGood.apiSuccess == false)
        {
            // Another screen's praise answers here too; only this scene's own request moves on.
            if (state == "Good")
            {
                f_ChangeStateTutorial();
            }
            return;
        }
        // On success, input is freed for the dialog. If PlayerData allows a friend request to the
        // box opener, the dialog also offers one, and the reply to that request continues in
        // f_RecvCallback_Friend. Closing either dialog without the request blocks input again and
        // starts the tutorial states.
        if (_recvGood.apiSuccess)
        {
            GeneralRoot.foreground.blocksRaycastsSub = false;
            if (PlayerData.f_CheckRequestFriend(TourCtx.getTreasureBox.openUserID) == PlayerData.FriendRequestCheck.OK)
            {
                UIWorld.dialogManager.f_OpenDialogSendGoodAndRequestFriend(TourCtx.getTreasureBox.profileCharacterID, TourCtx.getTreasureBox.userName, 
                delegate
                {
                    f_RequestFriend(TourCtx.getTreasureBox.openUserID);
                },
                delegate
                {
                    GeneralRoot.foreground.blocksRaycastsSub = true;
                    f_ChangeStateTutorial();
                });
            }
            else
            {
                UIWorld.dialogManager.f_OpenDialogSendGood(TourCtx.getTreasureBox.profileCharacterID, TourCtx.getTreasureBox.userName,
                delegate
                {
                    GeneralRoot.foreground.blocksRaycastsSub = true;
                    f_ChangeStateTutorial();
                });
            }
        }
    }
    
    /// <summary>
    /// While sendRequest is false, the reply is ignored. The flag is cleared before anything else,
    /// so a second reply to the same request is ignored too.
    /// </summary>
    private void f_RecvCallback_Friend(Protocol.NetworkRecvData _recv)
    {
        if (sendRequest == false)
        {
            return;
        }
        sendRequest = false;

        RecvFriendRequest _recvRequest = (RecvFriendRequest)_recv;
        string _title = LocalizeDB.f_GetLocalize("friend", "List_RequestResultTitle");
        // The general error text is the default and is kept when the HTTP call failed; only a
        // successful HTTP reply picks a text from its result.
        string _text = LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorOther");

        if (_recvRequest.httpSuccess == true)
        {
            switch (_recvRequest.result)
            {
                case RequestResult.Success:
                    _text = LocalizeDB.f_GetLocalize("friend", "List_RequestResultSuccess");
                    break;
                case RequestResult.BecomeFriend:
                    _text = LocalizeDB.f_GetLocalize("friend", "List_RequestResultFriend");
                    break;
                case RequestResult.BecomeSpecialFriend:
                case RequestResult.UpdateSpecialFriend:
                    _text = LocalizeDB.f_GetLocalize("friend", "List_RequestResultFriendSP");
                    break;
                case RequestResult.ErrorTargetBox:
                    _text = LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorBox");
                    break;
                case RequestResult.ErrorSpecialCode:
                    _text = LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorCode");
                    break;
                case RequestResult.ErrorStatus:
                case RequestResult.ErrorOther:
                default:
                    _text = LocalizeDB.f_GetLocalize("friend", "List_RequestResultErrorOther");
                    break;
            }
        }

        // Every path, success or error, ends in this OK dialog, and closing it resumes the
        // tutorial chain, so a failed request still lets the scene move on.
        UIWorld.dialogManager.f_OpenDialogOk(_title, _text,
        delegate
        {
            GeneralRoot.foreground.blocksRaycastsSub = true;
            f_ChangeStateTutorial();
        });
    }
    
    /// <summary>
    /// Sets currentStage from the scene mode. A shooting result or a valid jump ID is used when one
    /// is there; otherwise the highest last-played stage is used. An unknown mode falls back to
    /// 101001001 with a warning.
    /// </summary>
    private void f_SetInitialWorld()
    {
        endShooting = TourCtx.endShooting;

        switch ((SceneMode)SceneMain.integer)
        {
            case SceneMode.Normal:
                if (endShooting != null)
                {
                    // Coming from a result, the jump ID is used as it is, raised to 101001001 when
                    // it is lower.
                    currentStage = f_GetLastPlayStageIDFromTourCtx();
                    
                    Debug.Log("Initial World (Result -> World)");
                }
                else
                {
                    // 101001001 is the lowest jump ID accepted; anything smaller counts as no
                    // jump.
                    if (TourCtx.jumpStageID >= 101001001)
                    {
                        currentStage = TourCtx.jumpStageID;
                    }
                    else
                    {
                        // 直近でプレイしていたエリアを反映
                        currentStage = f_GetLastPlayStageIDFromPlayerData();
                    }

                    Debug.Log("Initial World (Other -> World)");
                }
                break;
            case SceneMode.Login:
                currentStage = f_GetLastPlayStageIDFromPlayerData();

                Debug.Log("Initial World (Login -> World)");
                break;
            case SceneMode.EventGrowth:
                if (TourCtx.jumpStageID >= 101001001)
                {
                    currentStage = TourCtx.jumpStageID;
                }
                else
                {
                    // 直近でプレイしていたエリアを反映
                    currentStage = f_GetLastPlayStageIDFromPlayerData();
                }

                Debug.Log("Initial World (Result(Growth) -> World)");
                break;
            default:
                currentStage = 101001001;
                Debug.LogWarning("Warning: Illegal Sequence! integer[" + SceneMain.integer + "]");
                break;
        }

        // Stage IDs nest world, area and stage: dividing by 1000000 gives the world and dividing
        // by 1000 gives the area, so 101002003 gives world 101 and area 101002.
        currentWorld = currentStage / 1000000;
        Debug.Log(string.Format("(World:{0}) (Stage:{1}) : Mode[{2}]", currentWorld, currentStage, (SceneMode)SceneMain.integer));

        // debug
        if(currentWorld > 101)
        {
            // Any world above 101 is replaced by world 101 at stage 101001001, so no world number
            // above 101 reaches SpaceWorld.
            currentWorld = 101;
            currentStage = 101001001;
            Debug.Log(string.Format("Debug! Change Initial World (World:{0}) (Stage:{1}) : Mode[{2}]", currentWorld, currentStage, (SceneMode)SceneMain.integer));
        }
    }

    /// <summary>
    /// Returns the largest ID in lastPlayStageIDs, but never less than 101001001, and an empty
    /// array returns 101001001. For example, {101001003, 101002001} returns 101002001.
    /// </summary>
    private int f_GetLastPlayStageIDFromPlayerData()
    {
        int _lastPlayStageID = 101001001;
        for (int i = 0; i < PlayerData.lastPlayStageIDs.Length; ++i)
        {
            if (_lastPlayStageID < PlayerData.lastPlayStageIDs[i])
            {
                _lastPlayStageID = PlayerData.lastPlayStageIDs[i];
            }
        }

        return _lastPlayStageID;
    }

    private int f_GetLastPlayStageIDFromTourCtx()
    {
        return (TourCtx.jumpStageID < 101001001) ? 101001001 : TourCtx.jumpStageID;
    }

    /// <summary>
    /// Rebuilds all direction data from a reset state on every call, then passes each non-empty set
    /// to the matching Init call on the current world. Each queued set is later played by its Start
    /// call in the state of the same name.
    /// </summary>
    private void f_SetInitialDirectionSequence()
    {
        listEnableMissionAreaID.Clear();
        listOpenAreaID.Clear();
        listAppearStageBossStageID.Clear();
        firstClearStageID = -1;
        clearAreaBossStageID = -1;
        allClearedOpenArea = true;
        isExistDirection = false;
        
        // 初めてステージクリア判定
        if (endShooting != null && endShooting.isFirstClear == 1)
        {
            TourDB.Stage _stage = TourDB.f_GetStageDataByStageID(endShooting.stageID);
            if (_stage.boss_stage_flg == 0)
            {
                firstClearStageID = endShooting.stageID;
            }
        }
        
        // 出現ボスチェック
        foreach (PlayerData.StageInfo _stageInfo in PlayerData.dicStage.Values)
        {
            if (_stageInfo.isAppearStageBoss == true && _stageInfo.isPlayedAppearStageBoss == false)
            {
                listAppearStageBossStageID.Add(_stageInfo.stage_id);
                // The boss is marked as played as soon as it is queued, so its appearance is
                // listed only once.
                _stageInfo.isPlayedAppearStageBoss = true;
            }
        }
        
        // 完了エリアチェック
        foreach (PlayerData.AreaInfo _areaInfo in PlayerData.dicArea.Values)
        {
            // For each area at status 1, the first stage in the area's stage data that has player
            // info decides, through is_challenge_mission; later stages in that area are not
            // checked.
            if (_areaInfo.status == 1)
            {
                bool _enable = false;
                TourDB.Stage[] _stages = TourDB.f_GetStageDataArrayAllByAreaID(_areaInfo.area_id);
                for (int i = 0; i < _stages.Length; ++i)
                {
                    PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(_stages[i].stage_id);
                    if (_stageInfo != null)
                    {
                        _enable = _stageInfo.is_challenge_mission;
                        break;
                    }
                }
                if (_enable == true)
                {
                    // The server is asked to move the area to status 2 while its direction is
                    // queued; this code does not change PlayerData.
                    NetworkManager.f_Request(new SendUpdateAreaStatus(_areaInfo.area_id, 2));
                    listEnableMissionAreaID.Add(_areaInfo.area_id);
                }
            }
        }

        // エリアボスクリア判定
        if (endShooting != null && endShooting.isFirstClear == 1)
        {
            TourDB.Stage _stage = TourDB.f_GetStageDataByStageID(endShooting.stageID);
            if (_stage.boss_stage_flg == 1)
            {
                clearAreaBossStageID = endShooting.stageID;
            }
        }

        // 解放エリアチェック
        foreach (PlayerData.AreaInfo _areaInfo in PlayerData.dicArea.Values)
        {
            // Each area at status 0 is sent status 1. Area 101001 is sent the update too, but it
            // gets no opening direction.
            if (_areaInfo.status == 0)
            {
                NetworkManager.f_Request(new SendUpdateAreaStatus(_areaInfo.area_id, 1));
                if (_areaInfo.area_id != 101001)
                {
                    listOpenAreaID.Add(_areaInfo.area_id);
                }
            }
        }
        // The loop stops at the first area whose status is not 4.
        foreach (PlayerData.AreaInfo _areaInfo in PlayerData.dicArea.Values)
        {
            if (_areaInfo.status != 4)
            {
                allClearedOpenArea = false;
                break;
            }
        }

        // ワールド演出初期化
        SpaceWorldWorld _world = SpaceWorld.f_GetCurrentWorld();

        // 出現ボスがある場合
        if (listAppearStageBossStageID.Count > 0)
        {
            // Each Init call only prepares its direction. The matching Start call in
            // StateAppearStageBoss, StateEnableMission, StateClearAreaBoss or StateOpenNewArea
            // runs it.
            _world.InitAppearStageBoss(listAppearStageBossStageID);
            isExistDirection = true;
        }

        // 完了エリアがある場合
        if (listEnableMissionAreaID.Count > 0)
        {
            _world.InitEnableMission(listEnableMissionAreaID);
            isExistDirection = true;
        }

        // エリアボスクリアがある場合
        if (clearAreaBossStageID > 0)
        {
            _world.InitClearAreaBoss(clearAreaBossStageID);
            isExistDirection = true;
        }

        // 解放エリアがある場合
        if (listOpenAreaID.Count > 0)
        {
            _world.InitOpenArea(listOpenAreaID);
            isExistDirection = true;
        }
    }

    private void f_SetGeneralHud()
    {
        GeneralRoot.hud.DisplayWorld();
        GeneralRoot.hud.UpsidePointsDefault();
    }

    /// <summary>
    /// Registers this scene's popup root; f_UnregistPopupSystem clears open popups before
    /// unregistering it.
    /// </summary>
    private void f_RegistPopupSystem()
    {
        GeneralRoot.popup.Register(popupRoot);
        GeneralRoot.popup.Root("WorldRoot");
    }

    private void f_UnregistPopupSystem()
    {
        GeneralRoot.popup.Clear();
        GeneralRoot.popup.Unregister(popupRoot);
    }

    /// <summary>
    /// States that wait on a dialog or tutorial loop on WaitForEndOfFrame forever. The callback's
    /// f_ChangeState then stops the coroutine by name and starts the next state.
    /// </summary>
    private IEnumerator StateLoginBonus()
    {
        GeneralRoot.foreground.blocksRaycastsSub = false;
        GeneralRoot.login.OpenLoginInfo(
        delegate
        {
            f_ChangeState("Begin");
        });

        while (true)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// If the GetTamaneko scenario has not been played, it runs with no finish callback and this
    /// state then idles; nothing in this class moves on from it.
    /// </summary>
    private IEnumerator StateBegin()
    {
        GeneralRoot.foreground.blocksRaycastsSub = true;

        // チュートリアル
        if (GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.GetTamaneko) == false)
        {
            GeneralRoot.foreground.blocksRaycastsSub = false;

            GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.GetTamaneko, null, false);

            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        f_ChangeState("FirstClearStage");
    }

    /// <summary>
    /// The factory-start dialog opens only for a first clear of a non-boss stage; closing it
    /// continues to AppearStageBoss, as the direct path does.
    /// </summary>
    private IEnumerator StateFirstClearStage()
    {
        // 演出判定
        if (firstClearStageID > 0)
        {
            GeneralRoot.foreground.blocksRaycastsSub = false;

            UIWorld.dialogManager.f_OpenDialogStartFactory(firstClearStageID,
            delegate
            {
                GeneralRoot.foreground.blocksRaycastsSub = true;
                f_ChangeState("AppearStageBoss");
            });

            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        f_ChangeState("AppearStageBoss");
    }

    /// <summary>
    /// Waits on the world's isDirectionFinished for the boss direction. Then, if any stage boss
    /// exists and JamaBoss has not been played, that tutorial runs before EnableMission.
    /// </summary>
    private IEnumerator StateAppearStageBoss()
    {
        // ボス出現演出
        if (listAppearStageBossStageID.Count > 0)
        {
            SpaceWorldWorld _world = SpaceWorld.f_GetCurrentWorld();
            _world.StartAppearStageBoss(listAppearStageBossStageID);
            while (_world.isDirectionFinished == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // ボスが存在するならチュートリアルを再生してから次へ
        if (PlayerData.isExistStageBoss == true)
        {
            if (GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.JamaBoss) == true)
            {
                f_ChangeState("EnableMission");
            }
            else
            {
                GeneralRoot.foreground.blocksRaycastsSub = false;
                GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.JamaBoss,
                delegate(GeneralTutorial.FinishedRecv _recv)
                {
                    GeneralRoot.foreground.blocksRaycastsSub = true;
                    f_ChangeState("EnableMission");
                }, false);

                while (true)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        else
        {
            f_ChangeState("EnableMission");
        }
    }

    /// <summary>
    /// After the mission direction, the Mission tutorial runs only if it has not been played and
    /// the tutorial area has status 2 or higher; otherwise the state goes on to ClearAreaBoss.
    /// </summary>
    private IEnumerator StateEnableMission()
    {
        // 完了エリアがある場合
        if (listEnableMissionAreaID.Count > 0)
        {
            SpaceWorldWorld _world = SpaceWorld.f_GetCurrentWorld();
            _world.StartEnableMission(listEnableMissionAreaID);
            while (_world.isDirectionFinished == false)
            {
                yield return new WaitForEndOfFrame();
            }

            // 保護猫チュートリアル
            if (GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.Mission) == true)
            {
                f_ChangeState("ClearAreaBoss");
                yield break;
            }
            PlayerData.AreaInfo _areaInfo = PlayerData.f_GetAreaInfo(TourDB.tutorialArea);
            if (_areaInfo != null && _areaInfo.status >= 2)
            {
                GeneralRoot.foreground.blocksRaycastsSub = false;
                GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.Mission,
                delegate(GeneralTutorial.FinishedRecv _recv)
                {
                    GeneralRoot.foreground.blocksRaycastsSub = true;
                    f_ChangeState("ClearAreaBoss");
                }, false);

                while (true)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        f_ChangeState("ClearAreaBoss");
    }

    /// <summary>
    /// Runs the area-boss clear direction queued by InitClearAreaBoss, waits for
    /// isDirectionFinished, then continues to OpenNewArea.
    /// </summary>
    private IEnumerator StateClearAreaBoss()
    {
        // エリアボスクリア演出
        if (clearAreaBossStageID > 0)
        {
            SpaceWorldWorld _world = SpaceWorld.f_GetCurrentWorld();
            _world.StartClearAreaBoss(clearAreaBossStageID);
            while (_world.isDirectionFinished == false)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        f_ChangeState("OpenNewArea");
    }

    /// <summary>
    /// After an area-opening direction, the UnlockArea scenario runs and its callback continues to
    /// Good, so the all-cleared check below does not run on that pass.
    /// </summary>
    private IEnumerator StateOpenNewArea()
    {
        // 解放エリアがある場合
        if (listOpenAreaID.Count > 0)
        {
            SpaceWorldWorld _world = SpaceWorld.f_GetCurrentWorld();
            _world.StartOpenArea(listOpenAreaID);
            while (_world.isDirectionFinished == false)
            {
                yield return new WaitForEndOfFrame();
            }

            // エリア解放チュートリアルがあればここで再生する。
            GeneralRoot.foreground.blocksRaycastsSub = false;
            GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.UnlockArea,
            delegate(GeneralTutorial.FinishedRecv _recv)
            {
                GeneralRoot.foreground.blocksRaycastsSub = true;
                f_ChangeState("Good");
            }, false);

            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // 全エリア解放完了
        if (allClearedOpenArea == true)
        {
            // The saved value is the highest area ID for which NothingNextArea has already run.
            // The scenario plays only when a higher area ID exists, and that ID is saved when it
            // finishes. For example, with 101004 saved and 101005 as the highest area, it plays
            // and then saves 101005.
            int _saveAreaID = SaveData.f_GetInt("Stage.NothingNextArea");
            int _lastAreaID = 0;
            foreach (PlayerData.AreaInfo _areaInfo in PlayerData.dicArea.Values)
            {
                if (_lastAreaID < _areaInfo.area_id)
                {
                    _lastAreaID = _areaInfo.area_id;
                }
            }
            if (_lastAreaID > _saveAreaID)
            {
                GeneralRoot.foreground.blocksRaycastsSub = false;
                GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.NothingNextArea,
                delegate(GeneralTutorial.FinishedRecv _recv)
                {
                    SaveData.f_SetInt("Stage.NothingNextArea", _lastAreaID);
                    GeneralRoot.foreground.blocksRaycastsSub = true;
                    f_ChangeState("Good");
                }, true);

                while (true)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        f_ChangeState("Good");
    }

    /// <summary>
    /// Runs only when the tour context holds an accepted treasure box. Praising sends SendGoodNyan,
    /// and the reply in f_RecvCallback_SendGood moves on; the other button goes straight to the
    /// tutorial states.
    /// </summary>
    private IEnumerator StateGood()
    {
        if (TourCtx.getTreasureBox != null && TourCtx.getTreasureBox.isAccept == 1)
        {
            GeneralRoot.foreground.blocksRaycastsSub = false;

            UIWorld.dialogManager.f_OpenDialogTreasureInfo(TourCtx.getTreasureBox.profileCharacterID, TourCtx.getTreasureBox.userName, TourCtx.getTreasureBox.enableSendGood == 1,
            delegate
            {
                GeneralRoot.foreground.blocksRaycastsSub = true;
                f_RequestSendGood(TourCtx.getTreasureBox.openUserID);
            },
            delegate
            {
                GeneralRoot.foreground.blocksRaycastsSub = true;
                f_ChangeStateTutorial();
            });

            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        f_ChangeStateTutorial();
    }
    
    private void f_RequestSendGood(string _playerID)
    {
        NetworkManager.f_Request(new SendGoodNyan(_playerID));
    }

    /// <summary>
    /// The flag is set before the request is sent so that f_RecvCallback_Friend accepts the reply.
    /// </summary>
    private void f_RequestFriend(string _playerID)
    {
        sendRequest = true;
        NetworkManager.f_Request(new SendFriendRequest(_playerID));
    }

    /// <summary>
    /// Each tutorial state skips ahead when its scenario has been played; otherwise it runs the
    /// scenario only when the required stage has status above 1.
    /// </summary>
    private IEnumerator StateTutorialClearStage()
    {
        if (GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.ClearStage) == true)
        {
            f_ChangeState("TutorialNekocan");
            yield break;
        };
        PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(101001001);
        if (_stageInfo != null && _stageInfo.status > 1)
        {
            GeneralRoot.foreground.blocksRaycastsSub = false;
            GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.ClearStage,
            delegate(GeneralTutorial.FinishedRecv _recv)
            {
                GeneralRoot.foreground.blocksRaycastsSub = true;
                f_ChangeState("TutorialNekocan");
            }, false);

            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        f_ChangeState("TutorialNekocan");
    }

    private IEnumerator StateTutorialNekocan()
    {
        if (GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.Nekocan) == true)
        {
            f_ChangeState("TutorialDailyMission");
            yield break;
        };
        PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(101001002);
        if (_stageInfo != null && _stageInfo.status > 1)
        {
            GeneralRoot.foreground.blocksRaycastsSub = false;
            GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.Nekocan,
            delegate(GeneralTutorial.FinishedRecv _recv)
            {
                GeneralRoot.foreground.blocksRaycastsSub = true;
                f_ChangeState("TutorialDailyMission");
            }, false);

            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        f_ChangeState("TutorialDailyMission");
    }

    private IEnumerator StateTutorialDailyMission()
    {
        if (GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.DailyMission) == true)
        {
            f_ChangeState("TutorialChallengeBoss");
            yield break;
        }
        
        PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(101001002);
        if (_stageInfo != null && _stageInfo.status > 1)
        {
            // The tour context is reset before the DailyMission scenario. That scenario has no
            // finish callback, so this state idles afterwards.
            TourCtx.f_Reset();

            GeneralRoot.foreground.blocksRaycastsSub = false;
            GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.DailyMission, null, false);

            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        f_ChangeState("TutorialChallengeBoss");
    }

    private IEnumerator StateTutorialChallengeBoss()
    {
        if (GeneralRoot.tutorial.IsPlayedScenario(GeneralTutorial.ScenarioId.ChallengeBoss) == true)
        {
            f_ChangeState("BingoInfo");
            yield break;
        }
        // Any stage with player info whose stage data has boss_stage_flg 1 enables the
        // ChallengeBoss tutorial.
        List<PlayerData.StageInfo> _listStage = new List<PlayerData.StageInfo>(PlayerData.dicStage.Values);
        bool _isEnableChallengeAreaBoss = false;
        for (int i = 0; i < _listStage.Count; ++i)
        {
            if (_listStage[i].stageDB.boss_stage_flg == 1)
            {
                _isEnableChallengeAreaBoss = true;
                break;
            }
        }
        if (_isEnableChallengeAreaBoss == true)
        {
            GeneralRoot.foreground.blocksRaycastsSub = false;
            GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.ChallengeBoss,
            delegate(GeneralTutorial.FinishedRecv _recv)
            {
                GeneralRoot.foreground.blocksRaycastsSub = true;
                f_ChangeState("BingoInfo");
            }, false);

            while (true)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        f_ChangeState("BingoInfo");
    }

    /// <summary>
    /// The bingo info always opens here, and closing it continues to TutorialSelectStage.
    /// </summary>
    private IEnumerator StateBingoInfo()
    {
        GeneralRoot.foreground.blocksRaycastsSub = false;
        GeneralRoot.events.OpenBingoInfo(false,
        delegate
        {
            GeneralRoot.foreground.blocksRaycastsSub = true;
            f_ChangeState("TutorialSelectStage");
        });

        while (true)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator StateTutorialSelectStage()
    {
        // The world UI is drawn here in every case, which covers the draw that f_OnInitializeScene
        // skipped while directions were queued.
        TourCtx.f_Reset();
        f_ChangeWorldUI();

        // 自由プレイ解禁してない場合
        PlayerData.AreaInfo _areaInfo = PlayerData.f_GetAreaInfo(TourDB.tutorialArea);
        // While the tutorial area is below status 2, the first uncleared non-boss stage of that
        // area, in dicStage's own order, is the target. Only a target ID up to 101001002 runs
        // SelectChara, which receives that stage's stage_num as its argument.
        if (_areaInfo != null && _areaInfo.status < 2)
        {
            GeneralRoot.foreground.blocksRaycastsSub = false;

            // 次のステージへ誘導する
            List<PlayerData.StageInfo> _listStage = new List<PlayerData.StageInfo>(PlayerData.dicStage.Values);
            int _nextStageID = 0;
            for (int i = 0; i < _listStage.Count; ++i)
            {
                if (_listStage[i].status < 2 && _listStage[i].stageDB.boss_stage_flg == 0 && _listStage[i].stageDB.area_id == TourDB.tutorialArea)
                {
                    _nextStageID = _listStage[i].stage_id;
                    break;
                }
            }
            if (_nextStageID > 0 && _nextStageID <= 101001002)
            {
                Debug.Log("Tutorial Next Target Stage! stageID :" + _nextStageID);
                GeneralRoot.tutorial.SetArgument(TourDB.f_GetStageDataByStageID(_nextStageID).stage_num.ToString());
                GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.SelectChara, null, true);

                while (true)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        f_ChangeState("Play");
    }

    /// <summary>
    /// Last state: it resets the tour context, frees input and idles until f_ChangeState is called
    /// again.
    /// </summary>
    private IEnumerator StatePlay()
    {
        TourCtx.f_Reset();

        // 入力を有効化する
        GeneralRoot.foreground.blocksRaycastsSub = false;

        // The growth popup needs EventGrowth mode plus a positive character serial and a positive
        // event ID.
        if (SceneMain.integer == (int)SceneMode.EventGrowth &&
            ShootingCtx.growthCharacterSerial > 0 && ShootingCtx.growthEventID > 0)
        {
            PopupCharaInfo.OpenGrowEventInfo(ShootingCtx.growthEventID, ShootingCtx.growthCharacterSerial);
        }

        while (true)
        {
            yield return new WaitForEndOfFrame();
        }
    }
    
    /// <summary>
    /// Coroutines are started by string name so that StopCoroutine with the same string can end the
    /// previous state. Each state method must therefore be named "State" plus the string passed
    /// here, or no state starts.
    /// </summary>
    private void f_ChangeState(string _state)
    {
        if (state != null)
        {
            StopCoroutine("State" + state);
        }
        state = _state;
        Debug.Log("change world state :" + state);
        StartCoroutine("State" + state);
    }

    /// <summary>
    /// Shared entry to the tutorial chain, used by dialog callbacks and network reply handlers.
    /// </summary>
    private void f_ChangeStateTutorial()
    {
        f_ChangeState("TutorialClearStage");
    }

    /// <summary>
    /// Shows the loading cover and checks the current world's isLoading once per frame, then hides
    /// the cover and clears the initializing flag set in f_OnInitializeScene.
    /// </summary>
    IEnumerator f_WaitLoad()
    {
        GeneralRoot.foreground.f_NowLoading(true, 0, 0);

        // ロード待ち
        while (SpaceWorld.f_GetWorld(SpaceWorld.currentWorldID).isLoading == true)
        {
            yield return new WaitForEndOfFrame();
        }

        GeneralRoot.foreground.f_NowLoading(false, 0, 0);
        initializing = false;
    }
    
    // public
    public void f_OnClick_Stage(int _stageID)
    {
        Debug.Log("f_OnClickStage: " + _stageID);
        // currentStage is updated before the checks, so f_ChangeStageDetail opens the stage that
        // was clicked.
        currentStage = _stageID;

        // ステージ演出中
        if (IsExistStageBoss(_stageID) == true)
        {
            // A stage that has a stage boss opens its detail directly, without the area-boss
            // check.
            f_ChangeStageDetail();
            return;
        }

        // エリアボスステージだが挑戦不可
        if (IsAreaBossStage(_stageID) == true && IsEnableCallengeStage(_stageID) == false)
        {
            // An area-boss stage with no player stage info opens the area-boss dialog in place of
            // the detail.
            UIWorld.dialogManager.f_OpenDialogAreaBoss(_stageID);
            return;
        }
        
        f_ChangeStageDetail();
    }

    /// <summary>
    /// Clicks on a stage that has a stage boss are ignored. Otherwise the request is sent only when
    /// the factory exists and is_enable_collect is true, and the reply arrives in
    /// f_RecvCallback_CollectFactory.
    /// </summary>
    public void f_OnClick_CollectFactoryStage(int _stageID)
    {
        // ステージ演出中
        if (IsExistStageBoss(_stageID) == true)
        {
            return;
        }
        
        if (IsEnableCollectFactoryStage(_stageID) == true)
        {
            NetworkManager.f_Request(new SendCollectFactory(_stageID));
            return;
        }
    }

    /// <summary>
    /// Copies every stage factory into the snapshot before the collect-all request (stage 0), so
    /// StartAllCollectAnime can compare the reply against it; the copy must be taken before the
    /// request is sent.
    /// </summary>
    public void f_OnClick_CollectFactory()
    {
        dicOldStageFactory.Clear();
        foreach (PlayerData.StageFactoryInfo _stageFactory in PlayerData.dicStageFactory.Values)
        {
            OldStageFactoryInfo _old = new OldStageFactoryInfo();
            _old.stage_id = _stageFactory.stage_id;
            _old.now_collect_count = _stageFactory.now_collect_count;
            _old.factory_type = _stageFactory.factory_type;
            dicOldStageFactory[_old.stage_id] = _old;
        }
        
        NetworkManager.f_Request(new SendCollectFactory(0));
    }

    public void f_OnClick_StageBoss()
    {
        UIWorld.dialogManager.f_OpenDialogStageBoss();
    }

    public void f_OnClick_TemporaryShop()
    {
        GeneralRoot.popup.PushOpen("TemporaryShop");
    }

    public void f_OnClick_TimeSale()
    {
        GeneralRoot.popup.PushOpen("Shop");
    }

    /// <summary>
    /// Each HUD button calls UpsideButtons(true) first and then opens its own screen.
    /// </summary>
    public void f_OnClick_LeftButton()
    {
        GeneralRoot.hud.UpsideButtons(true);
        PopupCharaList.OpenCharaList(true);
    }

    public void f_OnClick_CenterButton()
    {
        GeneralRoot.hud.UpsideButtons(true);
        GeneralRoot.popup.PushOpen("Event");
    }

    public void f_OnClick_RightButton()
    {
        GeneralRoot.hud.UpsideButtons(true);
        GeneralRoot.popup.PushOpen("Menu");
    }

    // private
    private void f_ChangeWorldSpace()
    {
        // Passes the world and the area of currentStage; stage 101002003 gives world 101 and area
        // 101002.
        SpaceWorld.f_ChangeWorld(currentWorld, currentStage / 1000);
    }

    private void f_ChangeWorldUI()
    {
        UIWorld.f_ChangeWorld(currentWorld);
    }

    private void f_ChangeStageDetail()
    {
        GeneralRoot.stage.OpenStageDetail(currentStage);
    }

    /// <summary>
    /// True only when PlayerData has info for the stage and that info holds a stage_boss_stage_id
    /// above 0.
    /// </summary>
    private bool IsExistStageBoss(int _stageID)
    {
        PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(_stageID);
        if (_stageInfo != null && _stageInfo.stage_boss_stage_id > 0)
        {
            return true;
        }
        return false;
    }

    private bool IsAreaBossStage(int _stageID)
    {
        TourDB.Stage _stageData = TourDB.f_GetStageDataByStageID(_stageID);
        if (_stageData != null && _stageData.boss_stage_flg == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for any stage that PlayerData has info on, whatever its status.
    /// </summary>
    private bool IsEnableCallengeStage(int _stageID)
    {
        PlayerData.StageInfo _enableInfo = PlayerData.f_GetStageInfo(_stageID);
        if (_enableInfo != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when a factory record exists for the stage and its is_enable_collect flag is set.
    /// </summary>
    private bool IsEnableCollectFactoryStage(int _stageID)
    {
        PlayerData.StageFactoryInfo _factoryInfo = PlayerData.f_GetStageFactoryInfo(_stageID);
        if (_factoryInfo != null && _factoryInfo.is_enable_collect == true)
        {
            return true;
        }
        return false;
    }
}
