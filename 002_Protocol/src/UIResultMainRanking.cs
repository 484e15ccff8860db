/*
 * Runs the ranking-shooting result screen in daily or weekly mode. A caller first passes the
 * end-of-shooting response to a SetParam overload. That overload records the mode, hides the
 * staging objects, zeroes the counters and fills the stage and player panels. StartResult then
 * runs the matching coroutine: it blocks input, shows the ranking status, counts up score, hit
 * rate and combo through base-class coroutines, and runs a mode-specific step (the daily king
 * message, or weekly win/lose staging against the ghost opponent) before the high-score step.
 * toScore is set from the response during SetParam and read by the combo count-up and the win/lose
 * test, so SetParam must come before StartResult.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Extra.UI;

/// <summary>
/// 結果画面/ランキングタブ
/// </summary>
public class UIResultMainRanking :UIResultMainBase
{
    /// <summary>
    /// モード
    /// </summary>
    public enum ResultMode
    {
        /// <summary>
        /// Values are cast to int and passed to HighScore as the mode index, so Daily must stay 0
        /// and Weekly 1.
        /// </summary>
        Daily = 0,
        Weekly,

        /// <summary>
        /// Marks the count of modes; the switches in StartResult and SetParamResult have no case
        /// for it, so in this mode nothing starts.
        /// </summary>
        ResultModeMax,
    }



    #region 定義ここから

    [Header("Common")]
    public Text stageName;                             // ステージ名
    public UIStageThumb stageIcon;                     // ステージアイコン

    /// <summary>
    /// Hidden at SetParam and shown by SetResult; in weekly mode WinLose cross-fades it to its
    /// disappear state before the banner appears.
    /// </summary>
    public Animator statusResultRanking;
    /// <summary>
    /// The win and lose banners are hidden at every SetParam, and WinLose turns on only one of
    /// them.
    /// </summary>
    public GameObject statusResultWin;
    public GameObject statusResultLose;
    public GameObject resultParticlePaper;
    
    /// <summary>
    /// SetParam switches this to "Daily" or "Weekly" to show that mode's panel set.
    /// </summary>
    public GameObjectList rankingList;                 // モードごとにオブジェクト入れ替え



    [Header("Daily")]
    public ImageValue dailyUserLevelValue;             // ユーザーレベル
    public Text dailyUserNameText;                     // ユーザー名
    public UITamaNekoThumb dailyUserIcon;              // ユーザーアイコン
    public Transform dailyUserCharaRoot;               // ユーザーキャラルート
    public ImageValue dailyUserScoreValue;             // 基礎点
    public GameObject dailyUserNewHighScore;           // 自身ベスト報酬
    public Text dailyUserHitRateText;                  // 的中率
    public GameObject dailyUserHitRateBonus;           // 的中率ボーナス
    public Text dailyUserComboText;                    // 最大コンボ
    public GameObject dailyUserComboBonus;             // コンボボーナス
    public GameObject dailyEffectBonusScore;           // エフェクトボーナス

    /// <summary>
    /// Set twice: SetParam picks a random category-3 message, and ChangeKingText later replaces it
    /// with the category-4 message whose condition matches.
    /// </summary>
    public Text dailyKingText;                         // デイリーキング専用メッセージ



    [Header("Weekly")]
    public GameObject vsImage;
    [Space]
    public GameObjectList targetUserStatus;
    public ScaleTween targetUserStatusTween;
    public Text targetUserRankText;                    //対戦相手：ランキング順位
    public ImageValue targetUserLevelValue;            // 対戦相手：ユーザーレベル
    public Text targetUserNameText;                    // 対戦相手：ユーザー名
    public UITamaNekoThumb targetUserIcon;             // 対戦相手：ユーザーアイコン
    public Transform targetUserCharaRoot;              // 対戦相手：ユーザーキャラルート
    public Text targetUserScoreText;                   // 対戦相手：基礎点
    [Space]
    public GameObjectList userStatus;
    public ScaleTween userStatusTween;
    public Text userRankText;                          //ユーザー：ランキング順位
    public ImageValue userLevelValue;                  // ユーザー：ユーザーレベル
    public Text userNameText;                          // ユーザー：ユーザー名
    public UITamaNekoThumb userIcon;                   // ユーザー：ユーザーアイコン
    public Transform userCharaRoot;                    // ユーザー：ユーザーキャラルート
    public ImageValue userScoreValue;                  // ユーザー：基礎点
    public GameObject userNewHighScore;                // ユーザー：自身ベスト報酬
    public Text userHitRateText;                       // ユーザー：的中率
    public GameObject userHitRateBonus;                // ユーザー：的中率ボーナス
    public Text userComboText;                         // ユーザー：最大コンボ
    public GameObject userComboBonus;                  // ユーザー：コンボボーナス
    public GameObject userEffectBonusScore;            // ユーザー：エフェクトボーナス

    #endregion // 定義ここまで



    // モード
    private ResultMode resultMode;
    // デイリー用のデータ
    private ProtocolQuest.RecvEndDailyRankingShooting recvEndDailyShooting = null;
    // ウィークリー用のデータ
    private ProtocolQuest.RecvEndWeeklyRankingShooting recvEndWeeklyShooting = null;

    // ステータスにセットする結果画面用スコア
    int toScore;

    #region 関数ここから

    void Awake()
    {
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="_endShooting"></param>
    public void SetParam(ProtocolQuest.RecvEndDailyRankingShooting _endShooting)
    {
        // Store the response before SetParamResult, because the daily setup, ChangeKingText and
        // the high-score step all read recvEndDailyShooting.
        recvEndDailyShooting = _endShooting;
        resultMode = ResultMode.Daily;

        SetParamResult();
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="_endShooting"></param>
    public void SetParam(ProtocolQuest.RecvEndWeeklyRankingShooting _endShooting)
    {
        // The weekly path reads only recvEndWeeklyShooting. The daily field is left as it was,
        // which works because ChangeKingText runs only in the daily sequence.
        recvEndWeeklyShooting = _endShooting;
        resultMode = ResultMode.Weekly;

        SetParamResult();
    }

    /// <summary>
    /// リザルト開始
    /// </summary>
    public void StartResult()
    {
        // Clears the inherited isSkip flag before a new run starts.
        isSkip = false;
        switch (resultMode)
        {
            case ResultMode.Daily:
                // The coroutine is started by name, so the string must match the method name
                // exactly; a typo silently starts nothing.
                StartCoroutine("StartResultDailySequence");
                break;

            case ResultMode.Weekly:
                StartCoroutine("StartResultWeeklySequence");
                break;
        }
    }

    /// <summary>
    /// リザルト開始デイリー
    /// </summary>
    IEnumerator StartResultDailySequence()
    {
        // Stays false until the last line of the sequence, so code polling isFinished waits for
        // the whole staging.
        isFinished = false;
        // Input is blocked for the whole sequence and released only at its end, so this line and
        // its release must stay paired.
        GeneralRoot.foreground.blocksRaycastsSub = true;

        // モード別見た目設定
        yield return StartCoroutine("SetResult");

        // 基礎点を足し込む
        yield return StartCoroutine(ScoreCountUp(dailyUserScoreValue, 0, ShootingCtx.score, dailyEffectBonusScore));
        // 的中率を足し込む
        yield return StartCoroutine(HitRateCountUp(dailyUserHitRateText, dailyUserHitRateBonus, dailyUserScoreValue, null, dailyEffectBonusScore));
        // コンボをカウントアップしながら足し込む
        yield return StartCoroutine(ComboCountUp(dailyUserComboText, dailyUserComboBonus, dailyUserScoreValue, toScore, null, dailyEffectBonusScore));

        // 時間デイリーキング_テキスト差し込み
        ChangeKingText();

        // One-second pause after the king message, before the high-score step.
        yield return new WaitForSeconds(1.0f);

        // 自己べ出現
        yield return StartCoroutine(HighScore(scene.oldDailyScore, recvEndDailyShooting.score, recvEndDailyShooting.isDailyHighScore == 1, (int)ResultMode.Daily));

        // Released only when every step above has finished.
        GeneralRoot.foreground.blocksRaycastsSub = false;
        isFinished = true;
    }

    /// <summary>
    /// リザルト開始ウィークリー
    /// </summary>
    IEnumerator StartResultWeeklySequence()
    {
        // Same bracket as the daily sequence: isFinished and the raycast block are reset only
        // after the high-score step.
        isFinished = false;
        GeneralRoot.foreground.blocksRaycastsSub = true;

        // モード別見た目設定
        yield return StartCoroutine("SetResult");

        // 基礎点を足し込む
        yield return StartCoroutine(ScoreCountUp(userScoreValue, 0, ShootingCtx.score, userEffectBonusScore));
        // 的中率を足し込む
        yield return StartCoroutine(HitRateCountUp(userHitRateText, userHitRateBonus, userScoreValue, null, userEffectBonusScore));
        // コンボをカウントアップしながら足し込む
        yield return StartCoroutine(ComboCountUp(userComboText, userComboBonus, userScoreValue, toScore, null, userEffectBonusScore));

        // 勝利演出
        yield return StartCoroutine("WinLose");

        // 自己べ出現
        yield return StartCoroutine(HighScore(scene.oldWeeklyScore, recvEndWeeklyShooting.score, recvEndWeeklyShooting.isWeeklyHighScore == 1, (int)ResultMode.Weekly));

        GeneralRoot.foreground.blocksRaycastsSub = false;
        isFinished = true;
    }

    /// <summary>
    /// リザルト見た目設定
    /// </summary>
    IEnumerator SetResult()
    {
        // Makes the ranking status visible; the one-second wait lets it show before the score
        // count-up begins.
        statusResultRanking.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// 勝利演出
    /// </summary>
    IEnumerator WinLose()
    {
        // 獲得文字フェードアウト
        statusResultRanking.CrossFade("UIResultRanking_Disappear", 0.05f);
        // Waits longer than the 0.05 s cross-fade so the disappear animation can play before the
        // banner.
        yield return new WaitForSeconds(0.5f);

        // Only a strictly higher own score counts as a win. For example, ghost 1200 against a
        // toScore of 1200 takes the lose branch.
        if (ShootingCtx.ghostPlayerInfo.score < toScore)
        {
            // 勝利
            AudioManager.f_PlaySE("StageClear", 1.0f);
            statusResultWin.SetActive(true);
            resultParticlePaper.SetActive(true);

            yield return new WaitForSeconds(0.5f);

            // 自分
            vsImage.SetActive(false);
            // In the win branch the player's panel turns first and the opponent's half a second
            // later; the lose branch reverses this, so the winner is always revealed first.
            userStatus.Change("Win");
            userStatusTween.Play();

            yield return new WaitForSeconds(0.5f);

            // 対戦相手
            targetUserStatus.Change("Lose");
            targetUserStatusTween.Play();
            
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            // 敗北
            AudioManager.f_PlaySE("StageFail", 1.0f);
            statusResultLose.SetActive(true);

            yield return new WaitForSeconds(0.5f);

            // 対戦相手
            targetUserStatus.Change("Win");
            targetUserStatusTween.Play();

            yield return new WaitForSeconds(0.5f);

            // 自分
            vsImage.SetActive(false);
            userStatus.Change("Lose");
            userStatusTween.Play();

            yield return new WaitForSeconds(1.0f);
        }

        // Extra wait of the inherited countUpTime after either branch, before HighScore runs.
        yield return new WaitForSeconds(countUpTime);
    }

    /// <summary>
    /// セットパラメーターリザルト
    /// </summary>
    void SetParamResult()
    {
        //モード別見た目設定
        // パラメーターセット
        switch (resultMode)
        {
            // Dispatches on the mode that the calling SetParam overload has just set.
            case ResultMode.Daily:
                SetParamResultDaily();
                break;

            case ResultMode.Weekly:
                SetParamResultWeekly();
                break;
        }
    }

    /// <summary>
    /// セットパラメーターリザルトデイリー
    /// </summary>
    void SetParamResultDaily()
    {
        // Resets every staging object to hidden so a reused screen starts clean; SetResult and
        // WinLose turn them on later.
        statusResultRanking.gameObject.SetActive(false);
        statusResultWin.SetActive(false);
        statusResultLose.SetActive(false);
        resultParticlePaper.SetActive(false);

        // The VS image is hidden in daily mode and shown in weekly mode until WinLose hides it.
        vsImage.SetActive(false);
        rankingList.Change("Daily");

        // リザルト用共通データ
        TourDB.StageLocalize localizeData = TourDB.f_GetStageLocalizeDataByStageID(recvEndDailyShooting.stageID);
        // Stage name comes from the TourDB localization entry for the response's stage ID.
        stageName.text = localizeData.GetLocalizeName();
        stageIcon.SetById(recvEndDailyShooting.stageID);           // ステージアイコン

        // ユーザー情報
        SetDailyUserInfo();
        //toScore情報でスコアを加算するからここでセットするお
        toScore = recvEndDailyShooting.score;

        // デイリーキング時間テキスト

        RankingDB.KingText[] textCategoryDatas = RankingDB.GetKingTextDataArrayByCategory(3);

        // With no category-3 texts the message object is hidden. ChangeKingText can still turn it
        // back on if category 4 has entries.
        if (textCategoryDatas.Length > 0)
        {
            dailyKingText.gameObject.SetActive(true);

            // Random.Range with int arguments excludes the maximum, so for 3 texts the index is 0,
            // 1 or 2.
            int rnd = UnityEngine.Random.Range(0, textCategoryDatas.Length);
            dailyKingText.text = textCategoryDatas[rnd].message;
        }
        else
        {
            dailyKingText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// セットパラメーターリザルトウィークリー
    /// </summary>
    void SetParamResultWeekly()
    {
        // Same reset as the daily setup, so switching modes on one instance leaves no stale
        // banners.
        statusResultRanking.gameObject.SetActive(false);
        statusResultWin.SetActive(false);
        statusResultLose.SetActive(false);
        resultParticlePaper.SetActive(false);

        vsImage.SetActive(true);
        rankingList.Change("Weekly");

        // リザルト用共通データ
        TourDB.StageLocalize localizeData = TourDB.f_GetStageLocalizeDataByStageID(recvEndWeeklyShooting.stageID);
        stageName.text = localizeData.GetLocalizeName();
        stageIcon.SetById(recvEndWeeklyShooting.stageID);           // ステージアイコン

        // 対戦相手
        SetTargetUserInfo();
        // Fills the player's weekly panel after the opponent's, with score, hit rate and combo
        // zeroed for the count-up.
        SetUserInfo();

        //toScore情報でスコアを加算するからここでセットするお
        toScore = recvEndWeeklyShooting.score;

    }

    /// <summary>
    /// 対戦相手の結果を表示
    /// </summary>
    void SetTargetUserInfo()
    {
        // "None" keeps both win and lose states hidden until WinLose decides the result.
        targetUserStatus.Change("None");
        targetUserRankText.text = ShootingCtx.ghostPlayerInfo.rank.ToString();      // 対戦相手の順位
        targetUserLevelValue.value = ShootingCtx.ghostPlayerInfo.user_level;        // プレイヤーレベル
        targetUserNameText.text = ShootingCtx.ghostPlayerInfo.user_name;            // 名前
        targetUserIcon.SetById(ShootingCtx.ghostPlayerInfo.profile_character_id);   // プレイヤーアイコン
        targetUserScoreText.text = ShootingCtx.ghostPlayerInfo.score.ToString();    // 対戦相手の基礎点

        // Each entry maps to a child named "Chara" plus its index. An ID above zero shows the
        // thumbnail; zero or less hides the slot.
        for (int i = 0; i < ShootingCtx.ghostPlayerInfo.character_data.Length; ++i)
        {
            Transform characterTransform = targetUserCharaRoot.Find("Chara" + i);

            if (ShootingCtx.ghostPlayerInfo.character_data[i].character_id > 0)
            {
                characterTransform.gameObject.SetActive(true);
                characterTransform.Find("UITamaNekoThumb").GetComponent<UITamaNekoThumb>().SetById(ShootingCtx.ghostPlayerInfo.character_data[i].character_id);
            }
            else
            {
                characterTransform.gameObject.SetActive(false);
            }
        }
        // Hides the slots past the data length up to index 2; with 2 entries, Chara2 is hidden.
        // The layout assumes three slots.
        for (int i = ShootingCtx.ghostPlayerInfo.character_data.Length; i < 3; i++)
        {
            targetUserCharaRoot.Find("Chara" + i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ユーザーの結果を表示
    /// </summary>
    void SetUserInfo()
    {
        userStatus.Change("None");
        // The player's rank comes from ShootingCtx, not from the weekly response.
        userRankText.text = ShootingCtx.rankingMyRank.ToString();               // ユーザーの順位
        userLevelValue.value = PlayerData.player.level;                         // プレイヤーレベル
        userNameText.text = PlayerData.player.name;                             // 名前
        userIcon.SetById(PlayerData.player.profile_id);                         // プレイヤーアイコン
        // Start values for the count-up coroutines, which animate upward from these zeros.
        userScoreValue.value = 0;                                               // プレイヤー基礎点
        userHitRateText.text = "0";                                             // 的中率
        userComboText.text = "0";                                               // 最大コンボ

        // Same slot rule as the opponent: ID above zero shows the thumbnail, otherwise the slot is
        // hidden.
        for (int i = 0; i < ShootingCtx.characterInfos.Length; ++i)
        {
            Transform characterTransform = userCharaRoot.Find("Chara" + i);

            if (ShootingCtx.characterInfos[i].character_id > 0)
            {
                characterTransform.gameObject.SetActive(true);
                characterTransform.Find("UITamaNekoThumb").GetComponent<UITamaNekoThumb>().SetById(ShootingCtx.characterInfos[i].character_id);
            }
            else
            {
                characterTransform.gameObject.SetActive(false);
            }
        }
        // Hides the unused slots up to the fixed three.
        for (int i = ShootingCtx.characterInfos.Length; i < 3; i++)
        {
            userCharaRoot.Find("Chara" + i).gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 自分の結果を表示
    /// </summary>
    void SetDailyUserInfo()
    {
        dailyUserLevelValue.value = PlayerData.player.level;                         // プレイヤーレベル
        dailyUserNameText.text = PlayerData.player.name;                             // 名前
        dailyUserIcon.SetById(PlayerData.player.profile_id);                         // プレイヤーアイコン
        // Zeroed so the daily count-up starts from 0, matching the 0 passed to ScoreCountUp.
        dailyUserScoreValue.value = 0;                                               // プレイヤー基礎点
        dailyUserHitRateText.text = "0";                                             // 的中率
        dailyUserComboText.text = "0";                                               // 最大コンボ

        // Same "Chara" slot rule as the weekly panels, applied to the daily character root.
        for (int i = 0; i < ShootingCtx.characterInfos.Length; ++i)
        {
            Transform characterTransform = dailyUserCharaRoot.Find("Chara" + i);

            if (ShootingCtx.characterInfos[i].character_id > 0)
            {
                characterTransform.gameObject.SetActive(true);
                characterTransform.Find("UITamaNekoThumb").GetComponent<UITamaNekoThumb>().SetById(ShootingCtx.characterInfos[i].character_id);
            }
            else
            {
                characterTransform.gameObject.SetActive(false);
            }
        }
        for (int i = ShootingCtx.characterInfos.Length; i < 3; ++i)
        {
            dailyUserCharaRoot.Find("Chara" + i).gameObject.SetActive(false);
        }
    }
    #endregion

    #region デイリーキング時間専用のテキスト管理

    /// <summary>
    /// デイリーキング時間専用のテキスト管理
    /// </summary>
    void ChangeKingText()
    {
        // デイリーキング時間用テキストの中から条件にあてはまるものを取得する
        RankingDB.KingText[] textCategoryDatas = RankingDB.GetKingTextDataArrayByCategory(4);
        // With no category-4 texts the method does nothing, leaving the message chosen in
        // SetParam.
        if (textCategoryDatas.Length > 0)
        {
            dailyKingText.gameObject.SetActive(true);

            // 条件の種類で優先順位をつけたいので、値でソートさせる
            // 例：ハイスコアかつ的中率25％は ハイスコアのテキストがでるようにしたい
            Array.Sort(textCategoryDatas, (_a, _b) =>
            {
                // Sorts by condition type, ascending, so high score (1) is tried before hit rate
                // (2), combo (3) and participation (4).
                if (_a.param1 != _b.param1)
                {
                    // Subtraction gives a negative, zero or positive order for the two condition
                    // types.
                    return _a.param1 - _b.param1;
                }
                else
                {
                    // 値の大きいものを前に
                    return _b.param2 > _a.param2 ? 1 : -1;
                }
            });
            // Stays 0 when no balls were thrown, which avoids dividing by zero.
            float hitRate = 0f;
            // 投げた数と当たった数から的中率を取得
            if (ShootingCtx.ballCount > 0)
            {
                // Percent of thrown balls that hit: 30 hits of 40 throws gives 75.0.
                hitRate = (float)ShootingCtx.ballHitCount / ShootingCtx.ballCount * 100f;
            }

            // どの条件にもあてはまらなかったとき１個目のテキスト
            int tgIndex = 0;

            // 条件にあてはまるテキストを探す
            for (int i = 0; i < textCategoryDatas.Length; i++)
            {
                // ハイスコア
                if (textCategoryDatas[i].param1 == 1)
                {
                    // ハイスコア達成時
                    if (recvEndDailyShooting.isDailyHighScore == 1)
                    {
                        // Breaking on the first match means the sort order decides the priority.
                        tgIndex = i;
                        break;
                    }
                }
                // 的中率達成
                else if (textCategoryDatas[i].param1 == 2)
                {
                    // Thresholds are tried largest first: with 50 and 25 and a hit rate of 40, the
                    // 25 entry is chosen.
                    if (hitRate >= textCategoryDatas[i].param2)
                    {
                        tgIndex = i;
                        break;
                    }
                }
                // コンボ達成
                else if (textCategoryDatas[i].param1 == 3)
                {
                    // The threshold is cast to int for comparison with the combo count.
                    if (ShootingCtx.comboCount >= (int)textCategoryDatas[i].param2)
                    {
                        tgIndex = i;
                        break;
                    }
                }
                // 参加賞
                else if (textCategoryDatas[i].param1 == 4)
                {
                    // Participation entries match unconditionally, so the first one reached ends
                    // the search.
                    tgIndex = i;
                    break;
                }
            }
            // テキスト差し込み
            dailyKingText.text = textCategoryDatas[tgIndex].message;
        }
    }
    #endregion
}
