/*
 * Runs the present box scene. Initialization registers the GetPresent response handler, shows the
 * background and HUD, registers five popups and resets both views, and teardown undoes this.
 * Starting the scene refreshes the present list: the busy popup opens and both views hide their
 * content until the reply callback redraws them. Claiming presents sends their seq numbers and
 * maps the response's result to a success, failure or invalid popup.
 */
using UnityEngine;

public class ScenePresent : SceneMain
{
	[Header("Popups")]
	public PresentPopupRoot popupRoot;
	public PresentPopupBusy popupBusy;
	public PresentPopupSuccess popupSuccess;
	public PresentPopupInvalid popupInvalid;
	public PresentPopupFailure popupFailure;

	[Header("Views")]
	public PresentViewPresent viewPresent;
	public PresentViewHistory viewHistory;


	// Functions.


	//================================================================
	/*!
	* @brief	MonoBehaviourの開始前処理
	*/
	//================================================================
	void Awake()
	{
	}

	//================================================================
	/*!
	* @brief	MonoBehaviourの開始時処理
	*/
	//================================================================
	void Start()
	{
	}

	//================================================================
	/*!
	* @brief	MonoBehaviourの更新時処理
	*/
	//================================================================
	void Update()
	{
	}

	//================================================================
	/*!
	* @brief	シーケンス開始時処理
	*/
	//================================================================
	public override void f_OnInitializeScene()
	{
		NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_GetPresent, RecvCallback_GetPresent);

		// 背景.
		GeneralRoot.background.display = true;

		// ヘッドアップ表示.
		GeneralRoot.hud.DisplayDefault();

		// ポップアップ登録.
		GeneralRoot.popup.Register(this.popupRoot);
		GeneralRoot.popup.Register(this.popupBusy);
		GeneralRoot.popup.Register(this.popupSuccess);
		GeneralRoot.popup.Register(this.popupInvalid);
		GeneralRoot.popup.Register(this.popupFailure);
		GeneralRoot.popup.Root("Root");

		// ビューの初期化.
		this.viewPresent.Initialize();
		this.viewHistory.Initialize();
	}

	//================================================================
	/*!
	* @brief	末期破棄処理
	*/
	//================================================================
	public override void f_OnDestroyScene()
	{
		// 背景.
		GeneralRoot.background.display = false;

		// ポップアップ登録解除.
		GeneralRoot.popup.Clear();
		GeneralRoot.popup.Unregister(this.popupRoot);
		GeneralRoot.popup.Unregister(this.popupBusy);
		GeneralRoot.popup.Unregister(this.popupSuccess);
		GeneralRoot.popup.Unregister(this.popupInvalid);
		GeneralRoot.popup.Unregister(this.popupFailure);

		// Mirrors the registration in f_OnInitializeScene, so the handler is not left attached
		// after the scene ends.
		NetworkManager.f_ReleaseCallback(ProtocolItem.MsgType_GetPresent, RecvCallback_GetPresent);
	}

	//================================================================
	/*!
	* @brief	シーン遷移処理
	*/
	//================================================================
	public override void f_OnStartScene()
	{
		this.Request_RefreshPresentList();
	}

	public void Request_RefreshPresentList()
	{
		PlayerData.f_RefreshPresentData(this.RecvCallback_RefreshPresentList);

		// The busy popup and hidden views stay until RecvCallback_RefreshPresentList runs.
		GeneralRoot.popup.PushOpen("PresentBusy");

		this.BusyViews();
	}

	public void Request_PresentHistoryList()
	{
		// Its reply is taken as the list's refresh is: the busy popup closes, the views are redrawn,
		// and a failure shows PresentFailure.
		PlayerData.f_RefreshPresentHistoryData(this.RecvCallback_RefreshPresentList);
	}

	public void Request_GetPresent(int[] _seqNums)
	{
		// The response arrives through RecvCallback_GetPresent, registered in f_OnInitializeScene.
		NetworkManager.f_Request(new ProtocolItem.SendGetPresent(_seqNums));

		GeneralRoot.popup.PushOpen("PresentBusy");

		this.BusyViews();
	}

	private void RecvCallback_RefreshPresentList(bool _isSuccess)
	{
		// Both outcomes close the busy popup and redraw both views. Only failure adds the
		// PresentFailure popup.
		if(_isSuccess == true)
		{
			GeneralRoot.popup.CloseRoot();
			this.RefreshViews();
		}
		else
		{
			// A failed refresh closes the busy popup and reports the failure instead of resending.
			GeneralRoot.popup.CloseRoot();
			this.RefreshViews();
			GeneralRoot.popup.PushOpen("PresentFailure");
		}
	}

	private void RecvCallback_GetPresent(Protocol.NetworkRecvData _recv)
	{
		// A direct cast, so a reply of another type throws instead of yielding null.
		ProtocolItem.RecvGetPresent _getPresent = (ProtocolItem.RecvGetPresent)_recv;

		if(_getPresent.httpSuccess == true)
		{
			// Result 0 opens PresentSuccess, 1 opens PresentFailure and any other value opens
			// PresentInvalid. A failed HTTP exchange also opens PresentFailure.
			if(_getPresent.result == 0)
			{
				// 成功.
				GeneralRoot.popup.PushOpen("PresentSuccess");
			}
			else if(_getPresent.result == 1)
			{
				// 失敗.
				GeneralRoot.popup.PushOpen("PresentFailure");
			}
			else
			{
				// 無効.
				GeneralRoot.popup.PushOpen("PresentInvalid");
			}
		}
		else
		{
			// 通信失敗.
			GeneralRoot.popup.PushOpen("PresentFailure");
		}
	}


	public void BusyViews()
	{
		this.viewPresent.Busy();
		this.viewHistory.Busy();
	}

	public void RefreshViews()
	{
		// Both views rebuild from PlayerData, and viewPresent returns to its first page.
		this.viewPresent.Refresh();
		this.viewHistory.Refresh();
	}

	public void OnClick_GetPresent(Extra.UI.LayoutElementEco _element)
	{
		int[] _seqNum = new int[1];

		// The element index is relative to the shown page, and PageOffsetIndex turns it into an
		// infos index: page 1, row 5 gives infos[105].
		PlayerData.PresentInfo _info = viewPresent.infos[viewPresent.PageOffsetIndex(_element.index)];

		_seqNum[0] = _info.seq_num;

		// Request_GetPresent opens the busy popup itself.
		this.Request_GetPresent(_seqNum);

		Debug.Log("OnClick_GetPresent(): seq_num = " + _seqNum[0]);
	}

	public void OnClick_GetPresentAll()
	{
		// Claims only the current page, not the whole list. With 250 presents on page 2, this
		// sends the 50 seq numbers of infos[200..249].
		int[] _seqNum = new int[this.viewPresent.PageElementsCount()];

		for(int _i = 0; _i < _seqNum.Length; _i++)
		{
			PlayerData.PresentInfo _info = viewPresent.infos[viewPresent.PageOffsetIndex(_i)];

			_seqNum[_i] = _info.seq_num;
		}

		// Request_GetPresent opens the busy popup itself.
		this.Request_GetPresent(_seqNum);

		Debug.Log("OnClick_GetPresent(): seq_num.length = " + _seqNum.Length);
	}
}
