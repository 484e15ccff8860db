/*
 * Builds and shows the line rewards earned on one bingo sheet. SetParam turns each completed line
 * ID into a RewardParam that holds the line's DB row and the positions of its required masses in
 * the sheet's mass array. Open then asks the scroll view for one element per reward, and each
 * element reads rewards back by its index, so SetParam must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class DialogEventGetBingoReward : DialogOk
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
        //ライン報酬のライン番号
		public int lineID;
        //ライン報酬のマス番号
        public int[] massIndexes;

        /// <summary>
        /// ライン報酬情報（DB）
        /// </summary>
        public BingoDB.Line lineDB;
	}

	/// <summary>
	/// Lines keep their input order and duplicates are kept. A needed mass ID that matches nothing
	/// on the sheet is left out of massIndexes.
	/// </summary>
	public void SetParam(int _sheetNum, int[] _bingoLineIDs)
	{
        //シートデータ取得
        BingoDB.Mass[] masses = BingoDB.f_GetMassDataArrayBySheetNum(_sheetNum);

        //ラインとマスの紐付け
        List<RewardParam> listReward = new List<RewardParam>();
        for (int i = 0; i < _bingoLineIDs.Length; i++)
		{
            RewardParam newReward = new RewardParam();

            //ライン報酬のDB＆ライン番号
            newReward.lineID = _bingoLineIDs[i];
            newReward.lineDB = BingoDB.f_GetLineDataByLineID(_bingoLineIDs[i]);

            //ライン報酬のマス番号
            List<int> listMassIndex = new List<int>();
            for (int j = 0; j < 5; j++)
			{
                int needMassID = newReward.lineDB.GetNeedMassID(j);

                //マスID無しはスキップ
                if (needMassID <= 0)
                    continue;

                //マスIDからマス番号に繋げる
                for (int k = 0; k < masses.Length; k++)
				{
                    //マスIDが無かったらスキップ
                    if (masses[k].mass_id != needMassID)
                        continue;

                    // k is the position in the sheet's mass array, which the element compares with
                    // its card slot, e.g. a line needing the masses at positions 0, 4 and 8 yields
                    // massIndexes {0, 4, 8}.
                    listMassIndex.Add(k);
                    break;
				}
			}
            newReward.massIndexes = listMassIndex.ToArray();

            listReward.Add(newReward);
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
