/*
 * Fills one row of the bingo reward dialog from the dialog's RewardParam at the row's index. Cards
 * at the line's mass positions are highlighted and the rest are set to normal, all without stamps.
 * The heading counts from one, so row 0 reads "1BINGO!!", and the line's reward is shown
 * unstamped.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

/// <summary>
/// ＜概　要＞get bingoのスクロールビュー内アイテム
/// </summary>
public class ElementEventGetBingoReward : MonoBehaviour
{
    [Header("Widgets")]
    public Text mission;
    public UIBingoReward reward;
    public UIBingoCard[] cards;

    private void Start()
	{
    }

    public void OnRefresh(LayoutElementEco _item)
	{
        //情報を抜いて忙しいからDB直撃
        DialogEventGetBingoReward.RewardParam rewardParam = GeneralRoot.events.dialogEventGetBingoReward.rewards[_item.index];

        //カードを変更
        for (int i = 0; i < cards.Length; i++)
		{
            if (System.Array.Exists(rewardParam.massIndexes, _r => _r == i))
                cards[i].SetHighlight(false);
            else
                cards[i].SetNormal(false);
        }

        //ミッションを変更
        mission.text = string.Format("{0}BINGO!!", _item.index + 1);

        //リワードを変更
        reward.SetReward(rewardParam.lineDB.reward_type, rewardParam.lineDB.reward_id, rewardParam.lineDB.reward_param, false);
    }
}
