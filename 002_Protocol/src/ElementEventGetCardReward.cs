/*
 * Fills one row of the card reward dialog from the RewardParam at the row's index. Only the card
 * at that mass's sheet position is highlighted, the mission text comes from the mass's Japanese
 * localization, and the mass's reward is shown unstamped.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

/// <summary>
/// ＜概　要＞get cardのスクロールビュー内アイテム
/// </summary>
public class ElementEventGetCardReward : MonoBehaviour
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
        DialogEventGetCardReward.RewardParam rewardParam = GeneralRoot.events.dialogEventGetCardReward.rewards[_item.index];

        //カードを変更
        for (int j = 0; j < cards.Length; j++)
        {
            if (j == rewardParam.massIndex)
                cards[j].SetHighlight(false);
            else
                cards[j].SetNormal(false);
        }

        //ミッションを変更
        mission.text = rewardParam.massLocalizeDB.japanese;

        //リワードを変更
        reward.SetReward(rewardParam.massDB.reward_type, rewardParam.massDB.reward_id, rewardParam.massDB.reward_param, false);
    }
}
