/*
 * Builds and shows the rewards for the masses just cleared on one bingo sheet. SetParam pairs each
 * ID in currentClearMassIDs with its position in the sheet's mass array and with its DB and
 * localization rows. Open sizes the scroll view to that list, and ElementEventGetCardReward reads
 * each entry back by index, so SetParam must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class DialogEventGetCardReward : DialogOk
{
    [Header("Widgets")]
    public ItemScrollView scrollView;

    /// <summary>
    /// 報酬情報
    /// </summary>
    public RewardParam[] rewards { get; private set; }

	/// 報酬情報
	public class RewardParam
	{
        //マス報酬の型
        public int massID;
        //マス報酬のマス番号
        public int massIndex;

        /// <summary>
        /// マス報酬情報（DB）
        /// </summary>
        public BingoDB.Mass massDB;
        /// <summary>
        /// マス報酬ローカライズ情報（DB）
        /// </summary>
        public BingoDB.MassLocalize massLocalizeDB;
	}

	/// <summary>
	/// A cleared ID that is not found among the sheet's masses produces no entry, so rewards can be
	/// shorter than currentClearMassIDs. Order follows the cleared IDs, not the sheet layout.
	/// </summary>
	public void SetParam(GameData.BingoEventSheet _sheet)
	{
        //シートデータ取得
        BingoDB.Mass[] masses = BingoDB.f_GetMassDataArrayBySheetNum(_sheet.sheet_number);

        //クリアしたマスとマス番号の紐付け
        List<RewardParam> listReward = new List<RewardParam>();
        for (int i = 0; i < _sheet.currentClearMassIDs.Length; i++)
		{
            //クリアしたマスからマス番号に繋げる
            for (int j = 0; j < masses.Length; j++)
			{
                //マスIDが無かったらスキップ
                if (masses[j].mass_id != _sheet.currentClearMassIDs[i])
                    continue;

                RewardParam newReward = new RewardParam();

                //マスデータを登録
                newReward.massID = _sheet.currentClearMassIDs[i];
                newReward.massIndex = j;

                //マス報酬の型
                newReward.massDB = BingoDB.f_GetMassDataByMassID(_sheet.currentClearMassIDs[i]);
                //マス報酬のテキスト
                newReward.massLocalizeDB = BingoDB.f_GetMassLocalizeDataByMassID(_sheet.currentClearMassIDs[i]);

                //listに登録
                listReward.Add(newReward);
                // Stopping at the first match keeps one entry per cleared ID, even if a mass ID
                // appears twice on the sheet.
                break;
			}
		}
        rewards = listReward.ToArray();
	}

	public override void Open()
	{
		base.Open();
		scrollView.CreateElements(rewards.Length);
	}

	public override void Close(bool _quick = false) {
        base.Close(_quick);
    }

    //閉じるボタン（外部参照）
    public void OnClick_CloseButton() {
        Close(false);
    }
}
