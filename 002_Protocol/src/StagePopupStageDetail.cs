/*
 * Runs the stage-detail popup on the stage-select screen. `Open` resets the factory timer flag,
 * opens the window, and fills every widget from save data and stage tables, branching on
 * `stage.stageType`. While `isUpdateFactoryInfo` is set, `Update` rewrites the factory count and
 * countdown each frame, and `UpdateFactoryInfo` clears the flag once the timer reads "Max" or no
 * factory exists. The boss model created by `SetBoss` lives in `characterModel` across opens and
 * is replaced only when the model ID changes. Drop IDs are filtered, de-duplicated and published
 * in `dropIDs` for the item scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using Extra.UI;

/// <summary>
/// ステージ選択画面のポップアップ : ステージ詳細
/// </summary>
public class StagePopupStageDetail : PopupBase
{
    /// <summary>
    /// ポップアップ自体のWidgets
    /// </summary>
    [Header("Widgets")]
    public PopupWindow window;
    public Transform widgetsRoot;
    /// <summary>
    /// Parent of the factory count, icon and timer; boss stages hide it entirely.
    /// </summary>
    public Transform factoryRoot;
    public ItemScrollView itemScrollView;

    /// <summary>
    /// 一つ上の階層の処理クラス
    /// </summary>
    [Header("Extends")]
    public GeneralStage stage;

    /// <summary>
    /// Unique item IDs from the last `SetDropItems` call; the scroll view is sized to this array's
    /// length.
    /// </summary>
    public int[] dropIDs { get; private set; }

    /// <summary>
    /// Restores input and the HUD without reopening the window or refilling widgets.
    /// </summary>
    public void Refresh()
    {
        blocksRaycasts = true;

        GeneralRoot.hud.UpsideButtons(true);
    }

    public void OnClick_SkipButton() { stage.OnClick_SkipButton_StageDetail(); }
    public void OnClick_BannekoButton() { stage.OnClick_BannekoButton_StageDetail(); }
    public void OnClick_TerritoryButton() { stage.OnClick_TerritoryButton_StageDetail(); }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // The countdown redraws every frame only while the flag set by `UpdateFactoryInfo` is on.
        if(isUpdateFactoryInfo)
        {
            UpdateFactoryInfo();
        }
    }

    /// <summary>
    /// Clears the timer flag before filling the widgets, so only a factory found during
    /// `SetParamStageDetail` restarts the per-frame refresh.
    /// </summary>
    public override void Open()
    {
        base.Open();
        blocksRaycasts = true;

        // ハッド表示
        GeneralRoot.hud.UpsideButtons(true);

        if(stage.IsTutorialSelectStage())
        {
            GeneralRoot.hud.leftButton.upside = false;
            GeneralRoot.hud.rightButton.upside = false;
        }


        // 工場のタイマーを更新
        isUpdateFactoryInfo = false;

        // ウインドウ
        window.Open();

        // パラメータ設定 : ステージ詳細
        SetParamStageDetail();
    }

    /// <summary>
    /// Clears the flag so a hidden popup stops refreshing factory text.
    /// </summary>
    public override void Close(bool _quick = false)
    {
        base.Close(_quick);

        // ウインドウ
        window.Close(_quick);

        // 工場のタイマーを更新
        isUpdateFactoryInfo = false;
    }

    /// <summary>
    /// Closes this popup without notifying the stage, unlike the character-select popup.
    /// </summary>
    public override void LeftButtonListener()
    {
        blocksRaycasts = false;

        // ハッド非表示
        GeneralRoot.hud.UpsideButtons(false);

        // ポップアップ閉じ
        GeneralRoot.popup.ClosePop();
    }

    /// <summary>
    /// The popup stays open; the stage's handler decides the next step.
    /// </summary>
    public override void CenterButtonListener()
    {
        blocksRaycasts = false;

        // ハッド非表示
        GeneralRoot.hud.UpsideButtons(false);

        // 一つ上の階層のメソッドを呼び出し
        stage.OnClick_CenterButton_StageDetail();
    }

    /// <summary>
    /// Keeps the HUD up and stacks the "Menu" popup on top.
    /// </summary>
    public override void RightButtonListener()
    {
        blocksRaycasts = false;

        GeneralRoot.hud.UpsideButtons(true);

        // メニュー
        GeneralRoot.popup.PushOpen("Menu");
    }

    /// <summary>
    /// パラメータ設定 : ステージ詳細
    /// </summary>
    void SetParamStageDetail()
    {
        // ステージセーブデータ
        PlayerData.StageInfo stageInfo = null;

        // Save data is loaded only for normal and boss stages; the jammer branch loads its own by
        // `selectStageID`.
        switch (stage.stageType)
        {
            case GeneralStage.TYPE_NORMAL:
            case GeneralStage.TYPE_BOSS:

                // ステージセーブデータ
                stageInfo = PlayerData.f_GetStageInfo(stage.currentStage);

                // ステージが見つからない場合はダミーを作って継続
                if (stageInfo == null )
                {
                    // Missing save data is replaced by a placeholder with status 0, a total score
                    // of 100, no missions cleared and no keeper, so the widgets can still be
                    // filled.
                    var dummyStageInfo = new PlayerData.StageInfo();
                    dummyStageInfo.stage_id = stage.currentStage;
                    dummyStageInfo.status = 0;
                    dummyStageInfo.total_score = 100;                               // MAX : 100点保持
                    dummyStageInfo.mission_clear_count = 0;                         // MAX : ミッション 0個クリア済み
                    dummyStageInfo.keeper_character_seq_num = 0;

                    stageInfo = dummyStageInfo;
                    // Derived fields such as `stageDB` and `stageText`, which later setters read,
                    // are filled in here for the placeholder.
                    stageInfo.f_CalculateParam();

                    Debug.LogWarning("Set Debug Stage Info : " + stage.currentStage);
                }


                break;
        }

        // An unknown stage type only logs a warning and leaves every widget as it was last set.
        switch (stage.stageType)
        {
            // Normal stages take the heart cost and boost from save data. Drops are filtered by
            // the missions cleared so far, and title, factory, keeper, territory and mission
            // widgets are all filled.
            case GeneralStage.TYPE_NORMAL: SetParamNormalStage(stageInfo); break;
            // Boss stages take the heart cost from the stage table with no boost, hide the
            // factory, stage info and keeper, show the boss model, and filter drops as if no
            // missions were cleared.
            case GeneralStage.TYPE_BOSS: SetParamBossStage(stageInfo); break;
            // Jammer stages show title, factory, keeper and the boss model together, with the
            // stage-info target set to "Boss" and drops filtered as if no missions were cleared.
            case GeneralStage.TYPE_JAMMER: SetParamJammerStage(); break;
            default: Debug.LogWarning("Error Stage Type! stageType:" + stage.stageType); break;
        }
    }

    /// <summary>
    /// ステージ詳細 : 通常ステージ
    /// </summary>
    void SetParamNormalStage(PlayerData.StageInfo _stageInfo)
    {
        // プロパティ設定
        stage.SetStageProperties(_stageInfo.use_heart_count, _stageInfo.boost_type, _stageInfo.boost_rate);

        // タイトル
        SetTitle(_stageInfo);

        // 解放した工場名
        SetFactoryInfo(_stageInfo);

        // 消費する連打力
        SetUseHeart();

        // ステージ情報
        SetStageInfo(_stageInfo.stageDB, true);

        // 番ネコ
        SetBanneko(_stageInfo);

        // 領地
        SetTerritory(_stageInfo);

        // ミッション
        SetMission(_stageInfo);

        // ドロップ情報
        widgetsRoot.Find("DropInfo").GetComponent<ToggleGroupUnique>().Change("Item");

        // Hint
        SetHint();

        {
            // ドロップアイテム情報を取得する
            ShootingDB.Drop[] drops = ShootingDB.f_GetDropArrayAll();

            // ドロップ表示
            SetDropItems(drops, _stageInfo.mission_clear_count);
        }
    }

    /// <summary>
    /// ステージ詳細 : ボスステージ
    /// </summary>
    void SetParamBossStage(PlayerData.StageInfo _stageInfo)
    {
        // ステージデータベース
        TourDB.Stage stageDB = TourDB.f_GetStageDataByStageID(stage.currentStage);

        // プロパティ設定
        stage.SetStageProperties(stageDB.use_heart_count,0, 0.0f);

        // タイトル
        SetTitleBoss(_stageInfo);

        // ボスステージ以外は機能しない
        factoryRoot.gameObject.SetActive(false);

        // 消費する連打力
        SetUseHeart();
        
        // ステージ情報
        widgetsRoot.Find("StageInfo").gameObject.SetActive(false);

        // ボス等 : クリア報酬OFF
        widgetsRoot.Find("Banneko").gameObject.SetActive(false);

        SetBoss(_stageInfo.stageDB.boss_model_id);
        SetMessageBoss(_stageInfo);

        // ドロップ情報
        widgetsRoot.Find("DropInfo").GetComponent<ToggleGroupUnique>().Change("Item");

        // Hint
        SetHint();

        {
            // ドロップアイテム情報を取得する
            ShootingDB.Drop[] drops = ShootingDB.f_GetDropArrayAll();

            // ドロップ表示
            SetDropItems(drops, 0);
        }
    }
    /// <summary>
    /// ステージ詳細 : ジャマーステージ
    /// </summary>
    void SetParamJammerStage()
    {
        // ステージセーブデータ
        PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(stage.selectStageID);


        // ステージデータベース
        TourDB.Stage stageDB = TourDB.f_GetStageDataByStageID(stage.currentStage);

        // プロパティ設定
        stage.SetStageProperties(stageDB.use_heart_count, 0, 0.0f);

        // タイトル
        SetTitle(stageInfo);

        // 解放した工場名
        SetFactoryInfo(stageInfo);

        // 消費する連打力
        SetUseHeart();

        // ステージ情報
        SetStageInfo(stageDB, false);

        // 番ネコ
        SetBanneko(stageInfo);

        // ボス等 : クリア報酬ON
        SetBoss(stageDB.boss_model_id);
        // The jammer message variant is used instead of the boss one.
        widgetsRoot.Find("MessageList").GetComponent<GameObjectList>().Change("StageBoss");

        // ドロップ情報
        widgetsRoot.Find("DropInfo").GetComponent<ToggleGroupUnique>().Change("Item");

        // Hint
        SetHint();

        {
            // ドロップアイテム情報を取得する
            ShootingDB.Drop[] drops = ShootingDB.f_GetDropArrayAll();

            // ドロップ表示
            SetDropItems(drops, 0);
        }
    }

    /// <summary>
    /// ステージ詳細 設定(通常ステージ)、工場名
    /// </summary>
    /// <param name="_stageInfo"></param>
    void SetTitle(PlayerData.StageInfo _stageInfo)
    {
        // The normal and boss titles are mutually exclusive; the other one is hidden first.
        widgetsRoot.Find("BossTitle").gameObject.SetActive(false);
        Transform target = widgetsRoot.Find("Title");
        target.gameObject.SetActive(true);

        // ローカライズデータ
        target.GetComponent<Text>().text = _stageInfo.stageText.GetLocalizeName();

        target.Find("UIStageThumb").GetComponent<UIStageThumb>().SetById(_stageInfo.stage_id);
    }

    /// <summary>
    /// ステージ詳細 設定(ボスステージ)、工場名
    /// </summary>
    /// <param name="_stageInfo"></param>
    void SetTitleBoss(PlayerData.StageInfo _stageInfo)
    {
        // Mirror of `SetTitle`: hides "Title" and fills "BossTitle".
        widgetsRoot.Find("Title").gameObject.SetActive(false);
        Transform target = widgetsRoot.Find("BossTitle");
        target.gameObject.SetActive(true);

        // ローカライズデータ
        target.GetComponent<Text>().text = _stageInfo.stageText.GetLocalizeName();

        target.Find("UIStageThumb").GetComponent<UIStageThumb>().SetById(_stageInfo.stage_id);
    }

    /// <summary>
    /// ステージ詳細 設定、解放した工場情報
    /// </summary>
    /// <param name="_stageInfo"></param>
    void SetFactoryInfo(PlayerData.StageInfo _stageInfo)
    {
        // Only a status above 1 shows live factory data; otherwise placeholders are shown and the
        // timer is stopped.
        factoryRoot.gameObject.SetActive(true);

        if (_stageInfo.status > 1)
        {
            UpdateFactoryInfo();
        }
        else
        {
            // Placeholder values used while the status is 1 or less.
            factoryRoot.Find("FactoryCountText").GetComponent<Text>().text = "?/?";
            factoryRoot.Find("FactoryIcon").GetComponent<ImageList>().Change("Dummy");

            // タイマー
            factoryRoot.Find("Timer").gameObject.SetActive(false);

            // イベント無し
            isUpdateFactoryInfo = false;
        }
    }

    void SetUseHeart()
    {
        // Reads the heart cost that `SetStageProperties` has just stored on the stage, so it must
        // run after that call.
        widgetsRoot.Find("UseHeart/UseHeartText").GetComponent<Text>().text = "x" + this.stage.useHeartCount;
    }

    void SetStageInfo(TourDB.Stage _stageDB, bool _isNormalStage)
    {
        widgetsRoot.Find("StageInfo").gameObject.SetActive(true);

        // Only the normal variant gets a target score; the boss variant is switched in with no
        // text set.
        widgetsRoot.Find("StageInfo/TargetList").GetComponent<GameObjectList>().Change(_isNormalStage ? "Normal" : "Boss");

        if (_isNormalStage)
        {
            widgetsRoot.Find("StageInfo/TargetList/NormalStage/TargetScoreText").GetComponent<Text>().text = _stageDB.target_score.ToString();
        }
    }

    void SetBanneko(PlayerData.StageInfo _stageInfo)
    {
        widgetsRoot.Find("Banneko").gameObject.SetActive(true);

        GameObjectList iconList = widgetsRoot.Find("Banneko/IconList").GetComponent<GameObjectList>();

        // A keeper icon appears only when the status is above 1 and `keeper_character_seq_num` is
        // positive.
        if (_stageInfo.status > 1)
        {
            // The keeper is stored as a sequence number and resolved to a character ID through the
            // owned-character data.
            if (_stageInfo.keeper_character_seq_num > 0)
            {
                iconList.Change("Icon");

                UITamaNekoThumb _Thumb = iconList.transform.Find("UITamaNekoThumb").GetComponent<UITamaNekoThumb>();

                PlayerData.CharacterInfo _characterInfo = PlayerData.f_GetCharacterInfo(_stageInfo.keeper_character_seq_num);
                _Thumb.SetById(_characterInfo.character_id);
            }
            else
            {
                iconList.Change("Blank");
            }

            // The keeper button is enabled for any status above 1, even when no keeper is set.
            widgetsRoot.Find("Banneko/Button").GetComponent<Extra.UI.ButtonEx>().interactable = true;
        }
        else
        {
            iconList.Change("Blank");

            // 工場ステージ未開放
            widgetsRoot.Find("Banneko/Button").GetComponent<Extra.UI.ButtonEx>().interactable = false;
        }
    }

    void SetTerritory(PlayerData.StageInfo _stageInfo)
    {
        // 工場
        PlayerData.StageFactoryInfo _factoryInfo = PlayerData.f_GetStageFactoryInfo(_stageInfo.stage_id);

        // Resets the layout to normal and hides the boss background, undoing a previous `SetBoss`.
        widgetsRoot.Find("StageType").GetComponent<GameObjectList>().Change("Normal");

        widgetsRoot.Find("BossBG").gameObject.SetActive(false);
        UITerritoryGrade _TerritoryGrade = widgetsRoot.Find("StageType/UITorus").GetComponent<UITerritoryGrade>();
        // The territory grade is computed from the stage ID and saved total score. Its button is
        // enabled only when the stage has factory data.
        _TerritoryGrade.SetTerritory(stage.currentStage, _stageInfo.total_score);

        // 工場が作れない時表示
        _TerritoryGrade.SetEnableButton(_factoryInfo != null);
    }

    void SetBoss(int _bossModelID)
    {
        widgetsRoot.Find("StageType").GetComponent<GameObjectList>().Change("Boss");
        widgetsRoot.Find("BossBG").gameObject.SetActive(true);

        // The existing model is kept when it already shows this boss, which saves a destroy and
        // re-create on every open.
        if (this.characterModel != null)
        {
            if (this.characterModel.modelID == _bossModelID)
            {
                return;
            }

            // A different boss replaces the old model, so only one model exists at a time.
            Destroy(this.characterModel.gameObject);
            this.characterModel = null;
        }

        // The new model is placed under this canvas layer at a y offset of -0.8 and a scale of 2.
        Transform target = widgetsRoot.Find("StageType/Boss/CanvasLayerSpace");

        // キャラクターモデル
        this.characterModel = CharacterModel.NewByModelID(_bossModelID, target, new Vector3(0.0f, -0.8f, 0.0f), new Vector3(2.0f, 2.0f, 2.0f));
    }

    void SetMessageBoss(PlayerData.StageInfo _stageInfo)
    {
        // ミッション
        widgetsRoot.Find("MessageList").GetComponent<GameObjectList>().Change("Boss");
    }

    /// <summary>
    /// Keeps the first occurrence of each `drop_value` in input order; for example, values 5, 3, 5,
    /// 7 give 5, 3, 7.
    /// </summary>
    List<int> GetGroupingItemID(ShootingDB.Drop[] _dropItems)
    {
        List<int> _dropListID = new List<int>();
        for (int i = 0; i < _dropItems.Length; ++i)
        {
            if (!_dropListID.Contains(_dropItems[i].drop_value))
            {
                _dropListID.Add(_dropItems[i].drop_value);
            }
        }

        return _dropListID;
    }

    /// <summary>
    /// ドロップ情報設定
    /// </summary>
    void SetDropItems(ShootingDB.Drop[] _drops, int _clearedMissionCount)
    {
        // そのステージで手に入るアイテムを抽出する
        ShootingDB.Drop[] _dropItems = _drops.Where(item => item.drop_type == 2 && ((item.drop_value / 10000000) == 21 || (item.drop_value / 10000000) == 13) && item.mission <= _clearedMissionCount).ToArray();

        // Before grouping, drops are kept only when `drop_type` is 2, `drop_value` divided by
        // 10000000 is 21 or 13, and `mission` is at most the cleared count. For example, 210000005
        // passes the value test and 330000001 does not. Every drop in the table is considered.
        List<int> _dropListID = GetGroupingItemID(_dropItems);

        // アイテムのカウント
        this.dropIDs = _dropListID.ToArray();

        // アイテムの生成
        this.itemScrollView.CreateElements(dropIDs.Length);
    }

    void SetMission(PlayerData.StageInfo _stageInfo)
    {
        GameObjectList targetList = widgetsRoot.Find("MessageList").GetComponent<GameObjectList>();

        // Without a mission challenge the default message is shown; with three or more cleared it
        // shows completion.
        if (_stageInfo.is_challenge_mission)
        {
            // Below three cleared, the text for the next mission is shown, at index
            // `mission_clear_count` + 1.
            if (_stageInfo.mission_clear_count < 3)
            {
                targetList.Change("Mission");

                string resultMissionText = UtilMission.GetMissionTextAll(stage.currentStage, _stageInfo.mission_clear_count + 1);
                // When the mission text is missing or empty, the default message is shown and a
                // warning is logged.
                if(string.IsNullOrEmpty(resultMissionText))
                {
                    targetList.Change("Default");
                    Debug.LogWarning("Mission Localize Nothing! stageID(" + stage.currentStage + ") missionCount(" + (_stageInfo.mission_clear_count + 1) + ")");
                }
                else
                {
                    // ミッション表示
                    targetList.transform.Find("Mission/Message").GetComponent<Text>().text = resultMissionText;

                    Transform missionImages = targetList.transform.Find("Mission/Mission");

                    for (int missionClearIndex = 0; missionClearIndex < 3; ++missionClearIndex)
                    {
                        // With one mission cleared, icon 0 shows Clear and icons 1 and 2 show
                        // NotClear.
                        missionImages.Find("MissionIcon" + missionClearIndex).GetComponent<ImageList>().Change(missionClearIndex < _stageInfo.mission_clear_count ? "Clear" : "NotClear");
                    }
                }
            }
            else
            {
                // ミッション完了
                targetList.Change("MissionComplete");
            }
        }
        else
        {
            // ミッション無し
            targetList.Change("Default");
        }

    }

    /// <summary>
    /// ヒント
    /// </summary>
    void SetHint()
    {
        // ローカライズデータ
        TourDB.StageLocalize stageLocalize = TourDB.f_GetStageLocalizeDataByStageID(stage.currentStage);

        // The hint always uses the `japanese_hint` field of the current stage's localized data.
        Transform target = widgetsRoot.Find("DropInfo/Widgets/Hint/HintText");
        target.GetComponent<Text>().text = stageLocalize.japanese_hint;
    }

    /// <summary>
    /// Set only by `UpdateFactoryInfo` while a countdown is running, and cleared by `Open`, `Close`
    /// and every branch where no countdown applies.
    /// </summary>
    bool isUpdateFactoryInfo = false;

    /// <summary>
    /// Boss model owned by this popup; kept across opens and destroyed only when `SetBoss` needs a
    /// different model.
    /// </summary>
    CharacterModel characterModel;


    /// <summary>
    /// 工場情報更新
    /// </summary>
    void UpdateFactoryInfo()
    {
        // データベースに解放した工場情報が無ければ何もしない
        PlayerData.StageFactoryInfo _factoryInfo = PlayerData.f_GetStageFactoryInfo(this.stage.selectStageID);
        // Factory data is looked up by `selectStageID`, while `SetFactoryInfo` receives save data
        // for the current stage.
        if (_factoryInfo != null)
        {
            factoryRoot.gameObject.SetActive(true);

            // 工場カウント
            factoryRoot.Find("FactoryCountText").GetComponent<Text>().text = _factoryInfo.now_collect_count + "/" + _factoryInfo.max_create_count;

            // 工場アイコン
            factoryRoot.Find("FactoryIcon").GetComponent<ImageList>().Change(_factoryInfo.factory_type == 1 ? "Heart" : "Coin");

            // タイマー
            factoryRoot.Find("Timer").gameObject.SetActive(true);

            // タイマー文字列
            Text timer_text = factoryRoot.Find("Timer/TimerText").GetComponent<Text>();
            // A negative time shows "Max" and stops the per-frame refresh.
            long next_create_time = _factoryInfo.next_create_time;

            if(next_create_time < 0)
            {
                timer_text.text = "Max";
                isUpdateFactoryInfo = false;
            }
            else
            {
                // Minutes are shown only when nonzero and are not capped at 59: 125 gives "02:05",
                // 45 gives "45", and 3600 gives "60:00".
                long minuteSec = next_create_time / 60;
                long second = next_create_time % 60;
                timer_text.text = ((minuteSec > 0 ? minuteSec.ToString("D2") + ":" : "") + second.ToString("D2"));

                isUpdateFactoryInfo = true;
            }
        }
        else
        {
            // With no factory data the block is hidden and the refresh stops.
            Debug.LogWarning("Factory Info Nothing! stageID:" + this.stage.selectStageID);

            factoryRoot.gameObject.SetActive(false);
            isUpdateFactoryInfo = false;
        }
    }
}
