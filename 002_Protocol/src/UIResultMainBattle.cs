/*
 * Battle result screen. SetParam stores the end-of-shooting data, and StartResult then runs a
 * sequence that shows the player experience dialog and the character experience dialog from the
 * base class in that order. During the sequence the foreground's blocksRaycastsSub is set to true,
 * and isFinished is set when it ends.
 */
using System.Collections;
using UnityEngine;
using Extra.UI;

/// <summary>
/// リザルトメイン　ネコキックビュー処理
/// </summary>
public class UIResultMainBattle : UIResultMainBase
{
    #region 基本項目

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
    }

    /// <summary> 初期化 </summary>
    private void Start()
    {
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
    }

    #endregion

    /// <summary>
    /// リザルトのパラメータセット
    /// </summary>
    public void SetParam(ProtocolBattle.RecvEndShooting _endShooting)
    {
        // SetParam must run before StartResult, because the sequence reads this field.
        this.recvEndShooting = _endShooting;
        SetParamResult();
    }

    /// <summary>
    /// 結果画面表示開始
    /// </summary>
    public void StartResult()
    {
        StartCoroutine("StartResultBattleSequence");
    }


    public ImageValue scoreValue;
    public ImageValue hitRateValue;
    public GameObject hitRateBonus;
    public GameObject effectHitRateBonusStar;
    public ImageValue comboCountValue;
    public GameObject comboBonus;
    public GameObject effectComboBonusStar;
    public GameObject effectBonusScore;

    private ProtocolBattle.RecvEndShooting recvEndShooting;
    private int toScore;

    /// <summary> 基本リザルトシーケンス </summary>
    /// <returns>The result battle sequence.</returns>
    private IEnumerator StartResultBattleSequence()
    {
        this.isFinished = false;

        GeneralRoot.foreground.blocksRaycastsSub = true;
        // Both steps run with their tutorials off; the character step also turns off the growth
        // experience display.
        yield return StartCoroutine(UserExpUp(this.recvEndShooting.bonusData.user_exp, false));
        yield return StartCoroutine(CharacterExpUp(this.recvEndShooting.bonusCharacterDatas, this.recvEndShooting.characterInfos, false, false));
        GeneralRoot.foreground.blocksRaycastsSub = false;

        this.isFinished = true;
    }

    /// <summary> パラメータ設定 </summary>
    private void SetParamResult()
    {
        // The score is only stored and logged here.
        toScore = recvEndShooting.score;
        Debug.Log(toScore);
    }
}
