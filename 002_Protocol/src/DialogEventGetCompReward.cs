/*
 * Shows the completion reward of one bingo sheet, filled by SetParam from the sheet's DB row with
 * the stamp hidden. Pressing OK or the close button closes it, and PopupEventBingo waits for that
 * close before it continues.
 */
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

public class DialogEventGetCompReward : DialogOk
{
    [Header("Widgets")]
    public ButtonEx okButton;
    public UIBingoReward compReward;

    public void SetParam(int _sheetNum)
	{
        BingoDB.Sheet sheetDB = BingoDB.f_GetSheetDataBySheetNum(_sheetNum);
        compReward.SetRewardComplete(sheetDB.reward_type, sheetDB.reward_id, sheetDB.reward_param, false);
    }

	public override void Open()
	{
		base.Open();
	}

	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
	}

	public override void OnClickOk()
	{
		base.OnClickOk();
		Close();
	}

    public void OnClick_CloseButton() {
        Close(false);
    }
}
