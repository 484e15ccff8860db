/*
 * Animates the player's experience gain on a result dialog. SetParam must run first: it turns the
 * final total and the gain into start and end levels through PlayerDB, sets the gauge and numbers
 * to the start point, and builds the hidden list of messages for stages the level-up opens.
 * StartAnimation then runs the UserExpUp coroutine, which fills the gauge one level at a time and
 * plays the level-up animations between levels. SetCapExp switches to the max display once a total
 * reaches the level cap. The four level and exp fields are shared by the setup, the coroutine and
 * the stage-opening check.
 */
using System.Collections;
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary> ネコだま経験値アップのダイアログ </summary>
public class UIResultDialogUserExpUp : DialogOk
{
    #region const

    /// <summary> ゲージ全開にかかる時間</summary>
    private const float gaugeUpTime = 0.3f;

    #endregion

    #region フィールド値

    /// <summary> 開始ネコだまレベル </summary>
    private int fromLevel = 1;
    /// <summary> 終了ネコだまレベル </summary>
    private int toLevel = 1;
    /// <summary> 開始ネコだま経験値 </summary>
    private int fromExp = 0;
    /// <summary> 終了ネコだま経験値 </summary>
    private int toExp = 0;

    #endregion

    #region public params
    /// <summary> ネコだまレベルバリュー </summary>
    public ImageValue userLevelValue;
    /// <summary> ゲージスライダー </summary>
    public Slider slider;
    /// <summary> 次のレベルのバリュー </summary>
    public ImageValue nextValue;
    /// <summary> 現在の数字用のバリュー </summary>
    public ImageValue nowValue;
    /// <summary> 紫色のゲージ </summary>
    public GameObject handleEffect;
    /// <summary> レベルアップ絵 </summary>
    public AnimatorPlayer levelUp;
    /// <summary> マスクアニメ </summary>
    public AnimatorPlayer gaugeMask;
    /// <summary> ネコだまアイコン </summary>
    public UITamaNekoThumb icon;
    /// <summary> 獲得経験値テキスト </summary>
    public Text rewardExpText;

    /// <summary> メッセージ背景 </summary>
    public GameObject message;
    /// <summary> 経験値の表示 </summary>
    public GameObject expValues;
    /// <summary> 経験値MAXの表示 </summary>
    public GameObject expMax;

    /// <summary> レベルアップ時のメッセージ内容ルート </summary>
    public GameObject messageObject;
    /// <summary> レベルアップ時のメッセージ内容ルート </summary>
    public Transform messageBoxContentRoot;
    /// <summary> レベルアップ時のメッセージの追加用Prefab </summary>
    public GameObject messageTextPrefab;
    #endregion


    /// <summary> 設定済みフラグ </summary>
    public bool isFinished
    {
        // Set false when the coroutine starts and true at both of its exits, so callers can poll
        // it to learn when the gauge animation is over.
        get;
        private set;
    }

    /// <summary>
    /// 必要パラメータ設定
    /// </summary>
    public void SetParam(int _toExp, int _addUserExp, int _characterID)
    {
        // _toExp is the total after the gain, so the start is found by subtracting: _toExp 250
        // with _addUserExp 50 gives fromExp 200.
        fromExp = _toExp - _addUserExp;
        toExp = _toExp;
        // Each level comes from the table row that covers its total, so one gain can span several
        // levels.
        fromLevel = PlayerDB.f_GetLevelTableByTotalExp(fromExp).level;
        toLevel = PlayerDB.f_GetLevelTableByTotalExp(toExp).level;

        icon.SetById(_characterID);
        rewardExpText.text = _addUserExp.ToString();

        //もろもろ非表示
        levelUp.gameObject.SetActive(false);
        gaugeMask.gameObject.SetActive(false);
        handleEffect.SetActive(false);
        message.SetActive(false);

        //値の表示を開始地点に合わせる
        PlayerDB.LevelTable _level = PlayerDB.f_GetLevelTableByTotalExp(fromExp);
        // The next row gives this level's width, which is its total_exp minus the current row's
        // total_exp.
        PlayerDB.LevelTable _nextLevel = PlayerDB.f_GetLevelTableByLevel(_level.level + 1);

        // Defaults of 1 give a ratio of 1/1 when either row is missing, for example past the
        // table's last level, so the division below never divides by zero.
        int _currentLevelExp = 1;
        int _nextLevelExp = 1;

        if (_level != null && _nextLevel != null)
        {
            // Example: row total_exp 100, next row 300 and fromExp 200 give 100 of 200 into the
            // level, so the slider starts at 0.5.
            _currentLevelExp = fromExp - _level.total_exp;
            _nextLevelExp = _nextLevel.total_exp - _level.total_exp;
        }

        userLevelValue.value = _level.level;
        expValues.SetActive(true);
        expMax.SetActive(false);
        slider.value = (float)_currentLevelExp / (float)_nextLevelExp;
        nowValue.value = _currentLevelExp;
        nextValue.value = _nextLevelExp;

        // Runs after the normal display so that, at the cap, it replaces the numbers with the max
        // display and a full gauge.
        SetCapExp(fromExp);
        // Messages are built here and kept hidden; the coroutine shows them only after the gauge
        // finishes.
        SetLevelUpMessage();
        messageObject.SetActive(false);
    }

    /// <summary>
    /// アニメーション開始
    /// </summary>
    public void StartAnimation()
    {
        // SetParam must be called first, because the coroutine reads the fields it fills.
        StartCoroutine("UserExpUp");
    }

    /// <summary>
    /// ユーザEXPUP
    /// </summary>
    private IEnumerator UserExpUp()
    {
        isFinished = false;

        //取得してなかったら何もしない（既にレベルキャップの場合これが当たる）
        if (fromExp == toExp)
        {
            isFinished = true;
            yield break;
        }

        //現在のレベルからレベルキャップまでループ
        for (int _i = fromLevel; _i <= toLevel; ++_i)
        {
            PlayerDB.LevelTable _levelDB = PlayerDB.f_GetLevelTableByLevel(_i);
            PlayerDB.LevelTable _nextLevelDB = PlayerDB.f_GetLevelTableByLevel(_i + 1);

            int _startExp = 1;
            int _nextExp = 1;
            int _endExp = 1;

            if (_levelDB != null && _nextLevelDB != null)
            {
                // Example: rows 100 and 300 with fromExp 150 and toExp 250 in the same level give
                // start 50, width 200 and end 150, so the ratios run from 0.25 to 0.75.
                _startExp = (_i == fromLevel) ? fromExp - _levelDB.total_exp : 0;
                _nextExp = _nextLevelDB.total_exp - _levelDB.total_exp;
                _endExp = (_i == toLevel) ? toExp - _levelDB.total_exp : _nextLevelDB.total_exp - _levelDB.total_exp;
            }

            nextValue.GetComponent<ImageValue>().value = _nextExp;

            float _currentTime = 0;
            float _startValue = (float)_startExp / (float)_nextExp;
            float _endValue = (float)_endExp / (float)_nextExp;
            // Fill time scales with the part of the gauge covered: a full level takes gaugeUpTime
            // (0.3 s), and the 0.25 to 0.75 example takes 0.15 s.
            float _countUpTime = gaugeUpTime * (_endValue - _startValue);

            // The break ends the whole loop, so no further level or level-up animation is played
            // after this case.
            if (_startExp == _endExp)
            {
                //数値に変化なし
                //（プレイヤーレベルキャップ付近）
                slider.value = _endValue;
                nowValue.value = _endExp;
                break;
            }

            handleEffect.SetActive(true);
            AudioManager.f_PlaySE("Expup");
            while (_currentTime < _countUpTime)
            {
                // The number shown is the ratio times the level width, truncated to int, so it can
                // lag behind; the exact end values are set after the loop.
                float _t = _currentTime / _countUpTime;
                float _rate = Mathf.Lerp(_startValue, _endValue, _t);
                slider.value = _rate;
                nowValue.value = (int)(_nextExp * _rate);
                yield return new WaitForEndOfFrame();
                _currentTime += Time.deltaTime;
            }

            slider.value = _endValue;
            nowValue.value = _endExp;

            //最後の処理でなければレベルアップ処理
            if (_i != toLevel)
            {
                handleEffect.SetActive(false);
                AudioManager.f_PlaySE("Levelup");
                levelUp.gameObject.SetActive(true);
                gaugeMask.gameObject.SetActive(true);
                // Both animations are waited out before the level number increases and they are
                // hidden, so the new level appears after the effect.
                while (levelUp.isPlaying || gaugeMask.isPlaying)
                {
                    yield return new WaitForEndOfFrame();
                }

                userLevelValue.value = _i + 1;
                levelUp.gameObject.SetActive(false);
                gaugeMask.gameObject.SetActive(false);
            }
        }

        // The stage-opening messages built in SetParam are shown only when at least one level was
        // gained.
        if (fromLevel < toLevel)
        {
            messageObject.SetActive(true);
        }

        // Checked again with the final total, so a gain that reaches the cap ends on the max
        // display.
        SetCapExp(toExp);

        isFinished = true;
    }

    /// <summary>
    /// 最大経験値ならポジションと表示変える
    /// </summary>
    private void SetCapExp(int _exp)
    {
        PlayerDB.LevelTable _levelDB = PlayerDB.f_GetLevelTableByTotalExp(_exp);

        // Max means the level is at or above GameDB's player cap and the total is at least one
        // below the next row's total_exp; with a next row of 1000, a total of 999 counts as max.
        bool _isPlayerLevelCap = false;
        if (_levelDB.level >= GameDB.GetPlayerLevelCap())
        {
            PlayerDB.LevelTable _nextLevelDB = PlayerDB.f_GetLevelTableByLevel(_levelDB.level + 1);

            _isPlayerLevelCap = (_exp >= _nextLevelDB.total_exp - 1);
        }

        if (_isPlayerLevelCap)
        {
            expValues.SetActive(false);
            expMax.SetActive(true);
            slider.value = 1;
        }
    }

    /// <summary>
    /// Adds one general level-up message, then one for each stage in an unfinished area that this
    /// gain opens. Nothing is added when the level did not change.
    /// </summary>
    private void SetLevelUpMessage()
    {
        if (fromLevel == toLevel)
        {
            return;
        }

        //ネコ缶無限ゲット
        AddLevelUpMessage(LocalizeDB.f_GetLocalize("result", "UserLevelUpGetNekoCan"));

        foreach (PlayerData.AreaInfo _areaInfo in PlayerData.dicArea.Values)
        {
            if (_areaInfo.status >= 4)
            {
                //全クリしてるエリアはチャレンジ段階も解放済みなので追加しない
                continue;
            }

            //ノーマルステージ解放
            TourDB.Stage[] _normalStages = TourDB.f_GetStageDataArrayByAreaID(_areaInfo.area_id, 0);
            for (int _i = 0; _i < _normalStages.Length; ++_i)
            {
                if (IsNewOpenStage(_normalStages[_i]))
                {
                    TourDB.StageLocalize _stageMes = TourDB.f_GetStageLocalizeDataByStageID(_normalStages[_i].stage_id);
                    AddLevelUpMessage(string.Format(LocalizeDB.f_GetLocalize("result", "UserLevelUpOpenNormalStage"), _stageMes.GetLocalizeName()));
                }
            }

            //チャレンジステージ解放
            TourDB.Stage[] _bossStages = TourDB.f_GetStageDataArrayByAreaID(_areaInfo.area_id, 1);
            for (int _i = 0; _i < _bossStages.Length; ++_i)
            {
                if (IsNewOpenStage(_bossStages[_i]))
                {
                    // The challenge message names the area, not the stage, so each newly opened
                    // challenge stage in one area adds a message with the same text.
                    AddLevelUpMessage(string.Format(LocalizeDB.f_GetLocalize("result", "EnableChallengeAreaBoss"), TourDB.f_GetAreaLocalizeDataByAreaID(_areaInfo.area_id).GetLocalizeName()));
                }
            }
        }
    }

    //今回のレベルアップでステージが解放されるか
    private bool IsNewOpenStage(TourDB.Stage _stageDB)
    {
        // A stage that already has player info is already open, so only stages with no info can be
        // new.
        PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(_stageDB.stage_id);
        if (_stageInfo != null)
        {
            //開放済み
            return false;
        }

        PlayerData.StageInfo _needStage = PlayerData.f_GetStageInfo(_stageDB.need_clear_stage_id);
        // The required earlier stage must have player info with a status of at least 2.
        if (_needStage == null || _needStage.status < 2)
        {
            //前のステージが未クリア
            return false;
        }

        // The required level must lie in the range (fromLevel, toLevel], meaning this gain crossed
        // it; a level the player had already reached does not count.
        if (this.fromLevel < _stageDB.need_user_level && _stageDB.need_user_level <= this.toLevel)
        {
            //レベルキャップで開放
            if (_stageDB.boss_stage_flg == 0)
            {
                //ノーマルステージは無条件で開放
                return true;
            }
            else
            {
                //チャレンジステージは達成条件を満たしてれば開放
                //※今クリアしたクエストの周回数は反映されてないので、3クエストがクリア済みの状態で4クエストをクリアしてレベルアップ＆条件が4クエスト達成の場合に、表示上はできないことになってしまっているのは許容
                int _needNum = 0;
                // The challenge condition is the sum of mission_clear_count over every normal
                // stage in the same area that has player info.
                TourDB.Stage[] _normalStages = TourDB.f_GetStageDataArrayByAreaID(_stageDB.area_id, 0);
                for (int _i = 0; _i < _normalStages.Length; ++_i)
                {
                    PlayerData.StageInfo _normalStageInfo = PlayerData.f_GetStageInfo(_normalStages[_i].stage_id);
                    if (_normalStageInfo != null)
                    {
                        _needNum += _normalStageInfo.mission_clear_count;
                    }
                }

                if (_needNum >= _stageDB.need_mission_clear_count)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// レベルアップメッセージを追加する
    /// </summary>
    /// <param name="_message">追加するメッセージ</param>
    private void AddLevelUpMessage(string _message)
    {
        // Each message is a new prefab instance under the content root with its local transform
        // reset, so its layout comes from the parent. The "(Clone)" suffix is then removed from
        // its name.
        GameObject _tmp = GameObject.Instantiate(messageTextPrefab) as GameObject;
        _tmp.transform.SetParent(messageBoxContentRoot);
        _tmp.transform.localPosition = Vector3.zero;
        _tmp.transform.localRotation = Quaternion.identity;
        _tmp.transform.localScale = Vector3.one;
        _tmp.name = _tmp.name.Replace("(Clone)", string.Empty);

        Text _messageText = _tmp.GetComponent<Text>();
        _messageText.text = _message;
    }
}
