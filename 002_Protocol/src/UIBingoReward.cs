/*
 * Shows one bingo reward as an item or tamaneko thumbnail with an amount, plus an optional stamp,
 * button and completion flash. SetReward picks the thumbnail by reward type and sets the stamp.
 * SetRewardComplete first fills the name label, then delegates to SetReward. PushCompleteStamp
 * plays the flash, waits for it to stop, then shows the stamp with a scale tween.
 */
using System.Collections;
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ビンゴ報酬のサムネイル
/// </summary>
public class UIBingoReward : MonoBehaviour
{
	/// <summary>
	/// ボタン
	/// </summary>
    [Header("Widgets")]
    public ButtonEx button;

    /// <summary>
    /// アイテム（サムネイル）
    /// </summary>
    public UIItemThumb itemThumb;
    /// <summary>
    /// 玉ねこ（サムネイル）
    /// </summary>
    public UITamaNekoThumb tamanekoThumb;
    /// <summary>
    /// 豪邸ねこ（サムネイル）
    /// </summary>
    public UIMaruNekoThumb marunekoThumb;

    /// <summary>
    /// 個数表示テキスト
    /// </summary>
    public Text amount;
    /// <summary>
    /// スタンプ
    /// </summary>
    public Image stamp;
    /// <summary>
    /// ゲットスタンプ
    /// </summary>
    public Image getStamp;
    /// <summary>
    /// 名前表示テキスト
    /// </summary>
    public Text rewardName;
    /// <summary>
    /// コンプリート演出
    /// </summary>
    public AnimatorPlayer compFlash;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_rewardType">１：アイテム、６：玉ねこ報酬</param>
    /// <param name="_rewardID">型ＩＤ</param>
	/// <param name="_rewardParam"> 報酬の個数 </param>
    public void SetReward(int _rewardType, int _rewardID, int _rewardParam, bool _stamp)
	{
        //ゲットスタンプは非表示
        if (getStamp != null)
            getStamp.gameObject.SetActive(false);

        //豪邸ねこはデフォルトで無し
        marunekoThumb.gameObject.SetActive(false);

        //報酬の情報
        //1:Item  2:食材  3:ストーリーアイテム  4:図鑑  5:秘密の宝箱  6:玉ねこ報酬  7:三段秘密宝箱
        switch (_rewardType)
        {
            // Types 1 to 5 and 7 all use the item thumbnail with the count from _rewardParam, e.g.
            // type 2 with param 3 shows "x3".
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 7:
                itemThumb.gameObject.SetActive(true);
                tamanekoThumb.gameObject.SetActive(false);

                itemThumb.SetById(_rewardID);
                amount.text = string.Format("x{0}", _rewardParam);
                break;

            // Type 6 shows "x1" in every case and ignores _rewardParam.
            case 6:
                itemThumb.gameObject.SetActive(false);
                tamanekoThumb.gameObject.SetActive(true);

                tamanekoThumb.SetById(_rewardID);
                amount.text = string.Format("x{0}", 1);
                break;

            // An unknown type only logs an error. The previous thumbnail and amount stay as they
            // were.
            default:
                Debug.LogError("RewardType Error! rewardType:" + _rewardType);
                break;
        }

        //報酬のリマインダー
        if (button != null)
            button.interactable = !_stamp;
        // A stamped reward gets a non-interactable button. The null checks let layouts omit the
        // button, stamp, get stamp or flash, while marunekoThumb is used unconditionally.
        if (stamp != null)
            stamp.gameObject.SetActive(_stamp);
        if (compFlash != null)
            compFlash.gameObject.SetActive(false);
    }

    //コンプリート用の設定
    public void SetRewardComplete(int _rewardType, int _rewardID, int _rewardParam, bool _stamp)
    {
        // The name comes from item or character localization depending on type. An unknown type
        // logs and keeps the old name, and SetReward runs either way.
        rewardName.gameObject.SetActive(true);

        //タイプを見て名前登録
        switch (_rewardType)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 7:
                //アイテム
                ItemDB.Localize itemDB = ItemDB.f_GetLocalizeById(_rewardID);
                rewardName.text = itemDB.name;
                break;

            case 6:
                //玉ねこ報酬
                CharacterDB.Localize characterDB = CharacterDB.f_GetLocalizeById(_rewardID);
                rewardName.text = characterDB.name;
                break;

            default:
                Debug.LogError("RewardType Error! rewardType:" + _rewardType);
                break;
        }

        SetReward(_rewardType, _rewardID, _rewardParam, _stamp);
    }

	//スタンプのプッシュ
	public void PushGetStamp()
    {
        // Only disables the button. The get stamp image is not shown here.
        button.interactable = false;
    }

    //コンプリートスタンプのプッシュ
    public void PushCompleteStamp()
    {
        // The coroutine is started by its method name as a string.
        StartCoroutine("StartCompleteStamp");
    }

    IEnumerator StartCompleteStamp()
    {
        AudioManager.f_PlaySE("Levelup");

        //光を再生
        compFlash.gameObject.SetActive(true);
        compFlash.Play();
        // The flash is checked once per frame, so the stamp appears only after it stops.
        // PopupEventBingo does not wait for this and moves on after a fixed second.
        while (compFlash.isPlaying)
            yield return new WaitForEndOfFrame();

        //スタンプ押す演出
        stamp.gameObject.SetActive(true);
        stamp.GetComponent<ScaleTween>().Play();
    }
}
