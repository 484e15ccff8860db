/*
 * Drives the friend window with three tabs: friends, received requests and sent requests. Open
 * restores the saved sort order, registers four network callbacks and builds the view. Closed
 * empties the three scroll views, saves the sort order and releases the same four callbacks, so
 * each Open needs a matching Closed. Every rebuild goes through SetInfo, which copies PlayerData's
 * friend and request dictionaries into lists, updates the counter and badges, and fills the scroll
 * view of the active tab. The Get*ID methods map a row index back to a user ID from those lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Protocol;

public class UIFriendList : MonoBehaviour
{
	public SceneFriend sceneFriend;

	#region PRIVATE_VARIABLE

	/// <summary>
	/// Open does not reset this field, so the tab last selected stays active when the window is
	/// opened again.
	/// </summary>
	private Mode mode;
	private FriendSort sort;

	/// <summary>
	/// These lists are replaced on every SetInfo, and the Get*ID methods index into them, so a row
	/// index only holds until the next rebuild.
	/// </summary>
	private List <PlayerData.FriendInfo> listFriend;
	private List <string> listRecvRequest;
	private List <string> listSendRequest;

	#endregion

	#region SERIALIZE

	[Header("Widgets")]
	public PopupWindow window;

	#endregion

	#region PRIVATE_METHOD

	// ソートテキスト.
	private string TextSortLevel {
		get { return LocalizeDB.f_GetLocalize("general", "player-sort-level"); }
	}

	private string TextSortLogin {
		get { return LocalizeDB.f_GetLocalize("general", "player-sort-login"); }
	}

	#endregion

	#region SERIALIZE

	public WidgetAccessor widgets;
	public UnityEngine.UI.Text textTotalCounter;

	[Header("ListView")]
	public Extra.UI.ItemScrollView scrollViewFriend;
	public Extra.UI.ItemScrollView scrollViewRecvRequest;
	public Extra.UI.ItemScrollView scrollViewSendRequest;

	#endregion

	#region WINDOW_METHOD

	// 開く.
	public void Open()
	{
		// When no value is saved yet, the sort falls back to LevelDesc; Closed writes the current
		// value back.
		this.sort = (FriendSort)SaveData.f_GetInt("Friend.SortType", (int)FriendSort.LevelDesc);

		// 協力申請受信コールバック.
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendRequest, this.RecvCallback_FriendRequest);

		// 協力申請返答受信コールバック.
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendResponse, this.RecvCallback_FriendResponse);

		// 協力関係解消受信コールバック.
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_Remove, this.RecvCallback_FriendRemove);

		// 協力枠拡大受信コールバック.
		NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_Expand, this.RecvCallback_FriendExpand);

		// The callbacks are registered before the first build, and Closed releases each one using
		// the same method reference.
		this.SetInfo();

		this.window.Open();
	}

	// 閉じる.
	public void Close(bool _quick = false)
	{
		this.window.Close(_quick);
	}

	// 閉じた.
	public void Closed()
	{
		// CreateElements(0) clears every row in the three views, whichever tab was active.
		this.scrollViewFriend.CreateElements(0);
		this.scrollViewRecvRequest.CreateElements(0);
		this.scrollViewSendRequest.CreateElements(0);

		SaveData.f_SetInt("Friend.SortType", (int)this.sort);

		// 協力申請受信コールバック.
		NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_SendRequest, this.RecvCallback_FriendRequest);

		// 協力申請返答受信コールバック.
		NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_SendResponse, this.RecvCallback_FriendResponse);

		// 協力関係解消受信コールバック.
		NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_Remove, this.RecvCallback_FriendRemove);

		// 協力枠拡大受信コールバック.
		NetworkManager.f_ReleaseCallback(ProtocolFriend.MsgType_Expand, this.RecvCallback_FriendExpand);
	}

	// 一覧をリフレッシュ.
	public void RefreshFriendList()
	{
		// Network callbacks can arrive while the window is closing or already closed, so
		// rebuilding is skipped in those states.
		if (this.window.isClose == true ||
			this.window.isClosed == true)
		{
			return;
		}

		this.SetInfo();
	}

	// フレンドIDを取得.
	public string GetFriendID(int _index)
	{
		// Returns null when _index is at or past the end; for example, index 3 of a three-item
		// list gives null.
		if (this.listFriend.Count > _index)
		{
			return this.listFriend[_index].open_user_id;
		}

		return null;
	}

	// 協力申請送信中IDを取得.
	public string GetSendRequestID(int _index)
	{
		if (this.listSendRequest.Count > _index)
		{
			return this.listSendRequest[_index];
		}

		return null;
	}

	// 協力申請受信中IDを取得.
	public string GetRecvRequestID(int _index)
	{
		if (this.listRecvRequest.Count > _index)
		{
			return this.listRecvRequest[_index];
		}

		return null;
	}

	#endregion

	#region CALLBACK

	// 協力一覧を選択.
	public void OnChangeTab_FriendList()
	{
		// Selecting the tab that is already active does nothing; switching to another tab rebuilds
		// everything through SetInfo.
		if (this.mode != Mode.FriendList)
		{
			this.mode = Mode.FriendList;
			this.SetInfo();
		}
	}

	// 申請送り一覧を選択.
	public void OnChangeTab_SendRequest()
	{
		if (this.mode != Mode.SendRequest)
		{
			this.mode = Mode.SendRequest;
			this.SetInfo();
		}
	}

	// 申請受け一覧を選択.
	public void OnChangeTab_RecvRequest()
	{
		if (this.mode != Mode.RecvRequest)
		{
			this.mode = Mode.RecvRequest;
			this.SetInfo();
		}
	}

	// ヘルプ.
	public void OnClick_Help()
	{
		PopupWebView.OpenWebByKey("HowtoFriend", false, false);
	}

	// 空のリストをタップした場合.
	public void OnClick_EmptyMission()
	{
		PopupWebView.OpenWebByKey("HowtoMission", false, false);
	}

	public void OnClick_EmptyRanking()
	{
		PopupWebView.OpenWebByKey("HowtoRanking", false, false);
	}

	// ソート.
	public void OnClick_Sort()
	{
		// Toggles between LevelDesc and LoginDesc only; any other current value also becomes
		// LevelDesc.
		if (this.sort == FriendSort.LevelDesc)
		{
			this.sort = FriendSort.LoginDesc;
		}
		else
		{
			this.sort = FriendSort.LevelDesc;
		}

		// Re-sorts the existing listFriend in place and redraws its rows without re-reading
		// PlayerData.
		this.FriendListSort();
		this.SetSortText();
		this.scrollViewFriend.RefreshElements();
	}

	// 協力申請を一括処理(許可してフレンドに).
	public void OnClick_RecvMultiOperateOK()
	{
		PopupMultiOperate.OpenMultiSelect(PopupMultiOperate.OperateMode.MultiOperateOK);
	}

	// 協力申請を一括処理(拒否).
	public void OnClick_RecvMultiOperateNG()
	{
		PopupMultiOperate.OpenMultiSelect(PopupMultiOperate.OperateMode.MultiOperateNG);
	}

	// 協力申請を一括処理(キャンセル).
	public void OnClick_SendMultiOperateCancel()
	{
		PopupMultiOperate.OpenMultiSelect(PopupMultiOperate.OperateMode.MultiOperateCancel);
	}

	// 協力申請受信コールバック.
	private void RecvCallback_FriendRequest(NetworkRecvData _recv)
	{
		// The four receive callbacks ignore the payload and rebuild from PlayerData through
		// RefreshFriendList.
		this.RefreshFriendList();
	}

	// 協力申請返答受信コールバック.
	private void RecvCallback_FriendResponse(NetworkRecvData _recv)
	{
		this.RefreshFriendList();
	}

	// 協力関係解消受信コールバック.
	private void RecvCallback_FriendRemove(NetworkRecvData _recv)
	{
		this.RefreshFriendList();
	}

	// 協力枠拡大受信コールバック.
	private void RecvCallback_FriendExpand(NetworkRecvData _recv)
	{
		this.RefreshFriendList();
	}

	#endregion

    #region ENUM

    // モード.
    public enum Mode
	{
		FriendList,
		RecvRequest,
		SendRequest,
	}

	// フレンドソート.
	private enum FriendSort
	{
		LevelDesc,
		LevelAsc,
		LoginDesc,
		LoginAsc,
	}

	// 選択モード.
	private enum SelectMode
	{
		List,
		MultiOperateOK,
		MultiOperateNG,
		MultiOperateCancel,
	}

	#endregion

	#region PRIVATE_METHOD

	//協力情報を取得.
	private void SetInfo()
	{
		// Only the active tab's scroll view is set to display content.
		this.scrollViewFriend.displayContent = (this.mode == Mode.FriendList);
		this.scrollViewRecvRequest.displayContent = (this.mode == Mode.RecvRequest);
		this.scrollViewSendRequest.displayContent = (this.mode == Mode.SendRequest);

		this.listFriend = PlayerData.dicFriend.Values.ToList ();

		// Requests are split on isSend: false means received and true means sent.
		this.listRecvRequest = PlayerData.dicFriendRequest.Values.Where(_r => _r.isSend == false)
				.Select(_r => _r.open_user_id).ToList();
		this.listSendRequest = PlayerData.dicFriendRequest.Values.Where(_r => _r.isSend == true)
				.Select(_r => _r.open_user_id).ToList();

		// The capacity counter counts friends plus pending sent requests; for example, 18 friends
		// and 2 sent requests with a limit of 30 show "20/30".
		this.textTotalCounter.text = string.Format("{0}/{1}", this.listFriend.Count + this.listSendRequest.Count, PlayerData.other.max_friend_count);
		
		// タブのバッジ表示.
		int friendUnreadCount = PlayerData.dicFriend.Values.Where(_f => _f.unread_message_count > 0).Count();
		// The badge counts friends that have any unread message, not the total number of messages;
		// friends with 5, 0 and 2 unread give a badge of 2.
		this.widgets.SetActive("Tab/Panel/TabFrame/TabButton-List/Badge", friendUnreadCount > 0);
		this.widgets.SetImageValue("Tab/Panel/TabFrame/TabButton-List/Badge/Value", friendUnreadCount);

		// The received badge counts every received request, whether or not it has been seen.
		int recvRequestUnreadCount = PlayerData.dicFriendRequest.Values.Where(_r => _r.isSend == false).Count();
		this.widgets.SetActive("Tab/Panel/TabFrame/TabButton-Recv/Badge", recvRequestUnreadCount > 0);
		this.widgets.SetImageValue("Tab/Panel/TabFrame/TabButton-Recv/Badge/Value", recvRequestUnreadCount);
		
		switch (this.mode)
		{
			case Mode.FriendList:

				this.SetInfoFriendList();
				break;
			case Mode.RecvRequest:
				this.SetInfoRecvRequest();
				break;
			case Mode.SendRequest:
				this.SetInfoSendRequest();
				break;
		}
	}

	// 協力情報を設定.
	private void SetInfoFriendList()
	{
		// Exactly one of the List and Empty panels is shown; when the list is empty, sorting, row
		// creation and the counter update are skipped.
		this.widgets.SetActive("Tab/Panel/Widgets/Widgets-List/List", this.listFriend.Any ());
		this.widgets.SetActive("Tab/Panel/Widgets/Widgets-List/Empty", !this.listFriend.Any ());

		if (this.listFriend.Any ()) {
			
			// Sorting runs before CreateElements, so the rows are built in sorted order.
			this.FriendListSort ();
			this.SetSortText ();
			this.scrollViewFriend.CreateElements (this.listFriend.Count);
			this.widgets.SetText ("Tab/Panel/Widgets/Widgets-List/List/Top/Counter", string.Format ("{0}", this.listFriend.Count));
		}
	}

	// 受信申請情報を設定.
	private void SetInfoRecvRequest()
	{
		this.widgets.SetActive("Tab/Panel/Widgets/Widgets-Recv/List", this.listRecvRequest.Any());
		this.widgets.SetActive("Tab/Panel/Widgets/Widgets-Recv/Empty", !this.listRecvRequest.Any());

		if (this.listRecvRequest.Any())
		{
			this.scrollViewRecvRequest.CreateElements(this.listRecvRequest.Count);
		
			this.widgets.SetText("Tab/Panel/Widgets/Widgets-Recv/List/Top/Counter", string.Format("{0}", this.listRecvRequest.Count));
		}
	}

	// 送信申請情報を設定.
	private void SetInfoSendRequest()
	{
		this.widgets.SetActive("Tab/Panel/Widgets/Widgets-Send/List", this.listSendRequest.Any());
		this.widgets.SetActive("Tab/Panel/Widgets/Widgets-Send/Empty", !this.listSendRequest.Any());

		if (this.listSendRequest.Any())
		{
			this.scrollViewSendRequest.CreateElements(this.listSendRequest.Count);
		
			this.widgets.SetText("Tab/Panel/Widgets/Widgets-Send/List/Top/Counter", string.Format("{0}", this.listSendRequest.Count));
		}
	}

	// リストリフレッシュ.
	private void RefreshList()
	{
		switch (this.mode)
		{
			case Mode.FriendList:
				this.scrollViewFriend.RefreshElements();
				break;
			case Mode.RecvRequest:
				this.scrollViewRecvRequest.RefreshElements();
				break;
			case Mode.SendRequest:
				this.scrollViewSendRequest.RefreshElements();
				break;
		}
	}

	// フレンドをソート.
	private void FriendListSort()
	{
		switch (this.sort)
		{
			case FriendSort.LevelDesc:
				
				// Sorts by higher level first; among equal levels, the more recent last_login_time
				// comes first.
				this.listFriend.Sort((_f1, _f2) => 
				{ 
					if (_f1.user_level != _f2.user_level)
					{
						return _f2.user_level - _f1.user_level;
					}
						
					// The login-time difference is cast to int to serve as the comparer's result.
					return (int)(_f2.last_login_time - _f1.last_login_time);
				});
				break;

			case FriendSort.LoginDesc:
				
				// Sorts by the most recent login first, with higher level breaking ties.
				this.listFriend.Sort((_f1, _f2) => 
				{ 
					if (_f1.last_login_time != _f2.last_login_time)
					{
						return (int)(_f2.last_login_time - _f1.last_login_time);
					}

					return _f2.user_level - _f1.user_level;
				});
				break;
		}
	}

	// ソートテキストをセット.
	private void SetSortText()
	{
		// A sort value with no case below leaves the sort button label blank.
		string text = string.Empty;

		switch (this.sort)
		{
			case FriendSort.LevelDesc:
				
				text = this.TextSortLevel;
				break;

			case FriendSort.LoginDesc:
				
				text = this.TextSortLogin;
				break;
		}

		this.widgets.SetText("Tab/Panel/Widgets/Widgets-List/List/Top/Button-Sort/Image/Text", text);
	}
	#endregion
}
