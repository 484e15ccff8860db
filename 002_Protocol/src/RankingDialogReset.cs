/*
 * Confirmation dialog for spending jewels to reset the ranking challenge count. OpenYesNo
 * registers the reset response callback, stores the cost and counts, and fills in the text. SetUI
 * then decides whether Yes sends the reset request or leads to the payment screen. Every way out
 * of the dialog goes through Close, which releases that callback: No, Yes without enough jewels,
 * and the response arriving.
 */
using UnityEngine;

public class RankingDialogReset : MonoBehaviour
{

	public RankingDialogOk dialogOK;
	public SceneRanking sceneRanking;

	public DialogBase dialog;
	public WidgetAccessor widgets;
	public Extra.UI.GameObjectList gameObjectList;
	private int useJewelCount;
	private int reset_count;
	private int ranking_type;
	/// <summary>
	/// Set by SetUI. It is true when the player has enough jewels, so Yes sends the reset request
	/// instead of opening payment.
	/// </summary>
	private bool _reset; // どっちのフレームを表示するか.

	private System.Action callbackUpdateShop;

	public void Open()
	{
		dialog.Open();
	}

	public void Close()
	{
		NetworkManager.f_ReleaseCallback(ProtocolRanking.MsgType_ResetRankingChallengeCount, RecvCallback_ChallengeCount);
		dialog.Close(false);
	}

	public void OpenYesNo(int _useJewelCount, int _reset_count, int _ranking_type)
	{
		// リクエストのために
		NetworkManager.f_RegisterCallback(ProtocolRanking.MsgType_ResetRankingChallengeCount, RecvCallback_ChallengeCount);
		this.useJewelCount = _useJewelCount;
		this.reset_count = _reset_count;
		this.ranking_type = _ranking_type;

		// テキストを入れる
		string _title = LocalizeDB.f_GetLocalize("ranking", "Reset_Title");
		string _message = string.Format(LocalizeDB.f_GetLocalize("ranking", "Reset_Message"), this.useJewelCount);

		SetUI(_title, _message);

		Open();
	}

	public void OnClickYes()
	{


		if(_reset)
		{
			// リクエスト.
			this.CheckRequestResetChallengeCount(
				() =>
				{
					return;
				}
			);
		}
		else
		{
			Close();
			GeneralRoot.payment.OpenPayment(true);
		}


	}

	private void CheckRequestResetChallengeCount(System.Action _callback)
	{
		this.callbackUpdateShop = _callback;

		this.RequestChallengeCount();

		return;
	}

	private void RequestChallengeCount()
	{
		int _value = VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_resetable_count;

		// With a VIP limit of 3 and reset_count 3 the request carries 1. With reset_count 1 it
		// carries 3.
		int resetCount = _value - this.reset_count+1;

		NetworkManager.f_Request(new ProtocolRanking.SendResetRankingChallengeCount(resetCount,ranking_type));
	}

	private void RecvCallback_ChallengeCount(Protocol.NetworkRecvData _recv)
	{
		// ダイアログを閉じる
		Close();

		ProtocolRanking.RecvResetRankingChallengeCount recv = _recv as ProtocolRanking.RecvResetRankingChallengeCount;

		if(recv.apiSuccess)
		{
			if(this.callbackUpdateShop != null)
			{
				this.callbackUpdateShop();
			}
			// Only result 0 shows the success message. Any other result skips it, but the
			// challenge count text is still updated.
			if(recv.result == 0)
			{
				// リセットしました+　ボタンを押して遷移.
				dialogOK.OpenOk(LocalizeDB.f_GetLocalize("ranking", "Reset_SuccessTitle"),LocalizeDB.f_GetLocalize("ranking", "Reset_SuccessMessage"));
			}
			// call text refresh  文字を更新.
			sceneRanking.SetChallengeCount();

			return;
		}
		else
		{
			dialogOK.OpenOk(LocalizeDB.f_GetLocalize("ranking", "Reset_ErrorTitle"),LocalizeDB.f_GetLocalize("ranking", "Reset_ErrorMessage"));
		}
	}

	public void OnClickNo()
	{
		Close();
	}

	private void SetUI(string _title, string _message)
	{
		widgets.SetText("Title",_title);
		widgets.SetText("Message",_message);
		widgets.SetText("Frame/ResetCount/NowValue",PlayerData.GetRankingData.reset_count + "/" + VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_resetable_count.ToString());
		// Shows reset_count and reset_count - 1 against the VIP limit, e.g. 2/3 and 1/3.
		widgets.SetText("Frame/ResetCount/MaxValue",(PlayerData.GetRankingData.reset_count-1) + "/" + VipDB.GetVipByVipLevel(PlayerData.player.vip).ranking_resetable_count.ToString());

		// Without enough jewels, frame "2" is selected with a warning. Otherwise frame "1" shows
		// the balance before and after, e.g. 500 to 400 for a cost of 100.
		if(PlayerData.player.jewel < useJewelCount)
		{
			_reset = false;                        
			widgets.SetText("Frame/WarningText",LocalizeDB.f_GetLocalize("ranking", "Reset_WarningMessage"));
			widgets.SetText("YesButton/Image/Text",LocalizeDB.f_GetLocalize("ranking", "Reset_YesButton"));
			gameObjectList.Change("2");
		}
		else
		{
			_reset = true;
			// 金額表示.
			gameObjectList.Change("1");
			widgets.SetText("Frame/Price/From/Text",PlayerData.player.jewel.ToString());		
			widgets.SetText("Frame/Price/To/Text",(PlayerData.player.jewel - useJewelCount).ToString());

		}
	}

}
