/*
 * Scene component that registers the event popups with the shared popup manager for its lifetime,
 * and sequences bingo screens. OpenBingoInfo stores a callback and picks the bingo events that
 * have a sheet with currently cleared squares and whose stamp has not played. A coroutine then
 * connects to each event's data in turn and shows its screens, waiting on the isOpenBingoInfo flag
 * before moving to the next. The callback runs once at the end, or straight away when nothing
 * qualifies. blocksRaycastsSub is raised while BingoDB loads and lowered while a popup waits for
 * the user.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;
using MiniJSON;

public class GeneralEvents : GeneralScene
{
	#region Inspector Members
	[Header("Popups")]
	public PopupEventList popupEventList;
	public PopupEventBingo popupEventBingo;
	public PopupEventBingoDetail popupEventBingoDetail;
	public PopupEventGrowReceive popupEventGrowReceive;

	[Header("Dialogs")]
	public DialogEventCardDetail dialogEventCardDetail;
	public DialogEventGetCardReward dialogEventGetCardReward;
	public DialogEventGetBingoReward dialogEventGetBingoReward;
	public DialogEventGetCompReward dialogEventGetCompReward;
	public DialogEventCondition dialogEventCondition;
	#endregion

	#region Local Members
	System.Action callback_bingoInfo = null;
	bool isOpenBingoInfo = false;
	#endregion

	#region Scene Life Cycle
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		GeneralRoot.popup.Register(popupEventList);
		GeneralRoot.popup.Register(popupEventBingo);
		GeneralRoot.popup.Register(popupEventBingoDetail);
		GeneralRoot.popup.Register(popupEventGrowReceive);
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		GeneralRoot.popup.Unregister(popupEventList);
		GeneralRoot.popup.Unregister(popupEventBingo);
		GeneralRoot.popup.Unregister(popupEventBingoDetail);
		GeneralRoot.popup.Unregister(popupEventGrowReceive);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}
	#endregion

	public void OpenBingoInfo(bool _isResult, System.Action _callback)
	{
		this.callback_bingoInfo = _callback;

		InitOpenBingoInfo(_isResult);
	}

	public void OpenBingoEvent(int _eventID)
	{
		GeneralRoot.foreground.blocksRaycastsSub = true;
		// Input stays blocked until BingoDB reports back; then the bingo popup is pushed and given
		// the event.
		BingoDB.Connect(_eventID, delegate ()
		{
			GeneralRoot.foreground.blocksRaycastsSub = false;
			GeneralRoot.popup.PushOpenDispose("EventBingo");
			popupEventBingo.SetParam(_eventID);
		});
	}

	void InitOpenBingoInfo(bool _isResult)
	{
		List<int> _listBingoEventID = new List<int>();

		foreach (var _bingoEvent in GameData.listBingoEvent)
		{
			foreach (var _bingoData in _bingoEvent.bingo_data)
			{
				// Only the first sheet with cleared squares is considered for each event, because
				// of the break below.
				if (_bingoData.currentClearMassIDs != null && _bingoData.currentClearMassIDs.Length > 0 && !_bingoEvent.isPlayedStamp)
				{
					// When _isResult is true, a sheet numbered 1 with status 0 is skipped; e.g.
					// sheet 2 qualifies, while sheet 1 at status 0 does not.
					if ((_isResult && (_bingoData.sheet_number != 1 || _bingoData.status != 0)) || !_isResult)
					{
						_listBingoEventID.Add(_bingoEvent.event_id);
					}
					break;
				}
			}
		}

		if(_listBingoEventID.Count > 0)
		{
			StartCoroutine(StartOpenBingoInfo(_listBingoEventID));
		}
		else
		{
			EndBingoInfo();
		}
	}

	void EndBingoInfo()
	{
		if(callback_bingoInfo != null)
		{
			callback_bingoInfo();
			// Cleared after the call, so the callback fires at most once for each OpenBingoInfo.
			callback_bingoInfo = null;
		}
	}

	IEnumerator StartOpenBingoInfo(List<int> _listBingoEventID)
	{
		GeneralRoot.foreground.blocksRaycastsSub = true;
		for(int _i = 0; _i < _listBingoEventID.Count; _i += 1)
		{
			isOpenBingoInfo = true;
			GeneralRoot.foreground.blocksRaycastsSub = true;
			// The lambda reads _i only when BingoDB calls back. It still holds the current index
			// because the loop does not advance until StartOpenBingoInfoEach clears
			// isOpenBingoInfo.
			BingoDB.Connect(_listBingoEventID[_i], delegate ()
			{
				GeneralRoot.foreground.blocksRaycastsSub = false;
				StartCoroutine(StartOpenBingoInfoEach(_listBingoEventID[_i]));
			});

			// Polled once per frame. The per-event coroutine clears the flag when it finishes or
			// when the bingo data is empty.
			while (isOpenBingoInfo)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		GeneralRoot.foreground.blocksRaycastsSub = false;

		EndBingoInfo();
	}

	IEnumerator StartOpenBingoInfoEach(int _bingoEventID)
	{
		GameData.BingoEventInfo _info = GameData.GetBingoEventInfo(_bingoEventID);
		if (_info.bingo_data.Length > 0)
		{
			// Sheet 1 with status 0 first shows the detail popup, with input unblocked while that
			// window stays open, and then goes on to the summary.
			if (_info.bingo_data[0].sheet_number == 1 && _info.bingo_data[0].status == 0)
			{
				GeneralRoot.foreground.blocksRaycastsSub = false;
				popupEventBingoDetail.OpenBingoDetail(_bingoEventID, true);
				while (!popupEventBingoDetail.window.isClosed)
				{
					yield return new WaitForEndOfFrame();
				}
				GeneralRoot.foreground.blocksRaycastsSub = true;
			}
		}
		else
		{
			Debug.LogError("Bingo Data Error! BingoEventID:" + _bingoEventID);
			isOpenBingoInfo = false;
			yield break;
		}

		popupEventBingo.OpenBingoInfo(_bingoEventID);
		// The flag for the outer loop is released only after the bingo popup reports that it has
		// finished.
		while (!popupEventBingo.isFinished)
		{
			yield return new WaitForEndOfFrame();
		}
		isOpenBingoInfo = false;
	}
}
