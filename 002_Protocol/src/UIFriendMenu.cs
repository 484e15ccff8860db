/*
 * Shows the friend menu, whose buttons hand off to SceneFriend and whose badge totals friends with
 * unread messages plus received requests. SetInfo runs in Opened, after the window finishes
 * opening. Close hides the badge's parent before closing, and Opened shows it again only when the
 * total is above zero.
 */
using System.Linq;
using UnityEngine;

using Protocol;

public class UIFriendMenu : MonoBehaviour
{
	#region SERIALIZE

	public SceneFriend sceneFriend;
	public Extra.UI.ImageValue imageBadge;

	[Header("Widgets")]
	public PopupWindow window;

	#endregion

	#region WINDOW_METHOD

	// 開く.
	public void Open()
	{
		this.window.Open();
	}

	// 開いた.
	public void Opened()
	{
		// The badge is filled only after the open finishes, so it stays hidden during the opening.
		this.SetInfo();
	}

	// 閉じる.
	public void Close(bool _quick = false)
	{
		this.imageBadge.transform.parent.gameObject.SetActive(false);

		this.window.Close(_quick);
	}

	// 閉じた.
	public void Closed()
	{
	}

	#endregion

	#region CALLBACK

	// 協力一覧.
	public void OnClick_List()
	{
		this.sceneFriend.OpenFriendList();
	}

	// 協力検索.
	public void OnClick_Search()
	{
		this.sceneFriend.OpenFriendSearch();
	}

	public void OnClick_Code()
	{
		this.sceneFriend.OpenFriendNyacode();
	}

	// 協力ミッション.
  public void OnClick_Mission()
  {
    this.sceneFriend.OpenFriendMission ();
  }

	#endregion

	private void SetInfo()
	{
		// フレンドの未読メッセージ数を取得.
		int unreadCount = PlayerData.dicFriend.Values.Where(_f => _f.unread_message_count > 0).Count();

		// 協力申請受信数を取得.
		int recvCount = PlayerData.dicFriendRequest.Values.Where(_r => _r.isSend == false).Count();

		// 合計
		int totalCount = unreadCount + recvCount;
		
		// For example, 2 friends with unread messages and 3 received requests show 5; a total of
		// zero hides the badge's parent object.
		this.imageBadge.transform.parent.gameObject.SetActive(totalCount > 0);
		this.imageBadge.SetValue(totalCount);
	}
}
