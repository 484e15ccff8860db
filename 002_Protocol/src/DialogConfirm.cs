/*
 * Yes/no dialog for a friend achievement. OpenComfirm stores the target entry and records whether
 * type 1 (challenge) or any other type (break) was asked. OnClickYes closes the dialog and sends
 * the matching request with the stored friend_seq_num.
 */
using UnityEngine;


//FriendAchievementのダイアローグ挑戦するか聞くやつ

public class DialogConfirm : MonoBehaviour 
{
	#region // UnityStandard
	public DialogBase dialog;
	public WidgetAccessor widgets;
	private bool challenge = false;
	private PlayerData.FriendAchievementInfo info = new PlayerData.FriendAchievementInfo();
	#endregion

	#region //ifunction
	public void OpenComfirm(PlayerData.FriendAchievementInfo _info, string _title, string _massage, int _type)
	{
		info = _info;
		challenge = _type == 1 ? true : false;
		dialog.Open();
		InitUI(_title , _massage);

	}

	public void Close()
	{
		dialog.Close();
	}

	public void OnClickNo()
	{
		Close();
	}

	public void OnClickYes()
	{

		Close();
		//挑戦か確認したらリクエストを送る.

		if(challenge)
		{
			NetworkManager.f_Request(new ProtocolAchievement.SendChallengeFriendAchievement(info.friend_seq_num));
		}
		else
		{
			NetworkManager.f_Request(new ProtocolAchievement.SendBreakFriendAchievement(info.friend_seq_num));
		}
	}
	#endregion
	
	#region // 表示更新（Refresh）
	/// <summary>
	/// Writes the message into the widget named Massage.
	/// </summary>
	private void InitUI(string _title, string _massage)
	{
		//widgeにテキスト入れる
		widgets.SetText("Massage",_massage);	
	}

	#endregion


}
