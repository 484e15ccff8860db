/*
 * Shows the world scene's modal dialogs. Each one is a fixed dialog object whose child widgets are
 * found by path and filled in before it opens. Every opener stores its dialog in currentDialog and
 * its callbacks in the shared yes/no fields, so only the dialog opened last is tracked. The click
 * handlers close that dialog and then run its callback. The stage boss list is kept in
 * stageBossStageIDs, where the scroll view elements read it by index, and Update refreshes the
 * start-factory countdown while that window is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extra;
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;
using static ProtocolQuest;

public class UIWorldDialogManager : MonoBehaviour{

	public DialogOk dialogOk;
	public Transform	dialogOkWidgets;
	public DialogYesNo	dialogYesNo;
	public Transform	dialogYesNoWidgets;
    public DialogOk dialogStageBoss;
    public ItemScrollView stageBossScrollView;
    public int[] stageBossStageIDs { get; private set; }
    public DialogOk dialogFactory;
	public Transform	dialogFactoryWidgets;
	public DialogOk		dialogFactoryStage;
	public Transform	dialogFactoryStageWidgets;
    public DialogOk dialogAreaBoss;
    public Transform dialogAreaBossWidgets;
    public Transform dialogAreaBossInstances;
    public DialogOk dialogStartFactory;
	public Transform	dialogStartFactoryWidgets;
	public DialogYesNo	dialogTreasureInfo;
	public Transform	dialogTreasureInfoWidgets;
	public DialogYesNo	dialogSendGoodAndRequestFriend;
	public Transform	dialogSendGoodAndRequestFriendWidgets;
	public DialogOk		dialogSendGood;
	public Transform	dialogSendGoodWidgets;

	/// <summary>
	/// Shared by every dialog: each opener overwrites callback_dialogYes, and openers with a No
	/// button also overwrite callback_dialogNo; either may be null, and then the click only closes
	/// the dialog.
	/// </summary>
	private Action		callback_dialogYes;
	private Action		callback_dialogNo;
    /// <summary>
    /// The dialog opened last, which the click handlers close; opening another dialog before the
    /// first is closed replaces both this field and the callbacks.
    /// </summary>
    private DialogBase currentDialog;
    private CharacterModel dialogAreaBossModel;
    /// <summary>
    /// Stage whose timer UpdateFactoryTimer shows. f_OpenDialogStartFactory sets it even when its
    /// dialog then fails to open, and it stays -1 until then.
    /// </summary>
    private int startFactoryStageID = -1;

    void Awake()
    {
    }

    void Start()
    {
    }

	void Update()
	{
		// The timer text is refreshed every frame, but only while the start-factory window is not
		// closed.
		if( !dialogStartFactory.window.isClosed ) {
			UpdateFactoryTimer();
        }
    }

	/// <summary>
	/// The dialog is closed before the callback runs, so a dialog that the callback opens is not
	/// closed by this click.
	/// </summary>
	public void f_OnClick_DialogYes()
	{
        currentDialog.Close();

		if( callback_dialogYes != null ) {
			callback_dialogYes();
        }
    }

	public void f_OnClick_DialogNo()
	{
        currentDialog.Close();

		if( callback_dialogNo != null ) {
			callback_dialogNo();
        }
    }

    public void f_OnClick_DialogStageBoss(int _stageID )
    {
        currentDialog.Close();

        // The stage ID is split by integer division: for example, 1002003 gives 1 and 1002 as the
        // two arguments to SpaceWorld.f_ChangeWorld.
        SpaceWorld.f_ChangeWorld( _stageID / 1000000, _stageID / 1000 );
    }

	/// <summary>
	/// Title and body go into the Title and Contents children; _callbackOk is stored as the Yes
	/// callback, so f_OnClick_DialogYes runs it.
	/// </summary>
	public void f_OpenDialogOk(string _title, string _contents, Action _callbackOk )
	{
		callback_dialogYes = _callbackOk;
		currentDialog = dialogOk;

		dialogOkWidgets.Find("Title").GetComponent<Text>().text = _title;
		dialogOkWidgets.Find("Contents").GetComponent<Text>().text = _contents;

        currentDialog.Open();
    }

	public void f_OpenDialogYesNo(string _title, string _contents, Action _callbackYes, Action _callbackNo)
	{
		callback_dialogYes = _callbackYes;
		callback_dialogNo = _callbackNo;
		currentDialog = dialogYesNo;

		dialogYesNoWidgets.Find("Title").GetComponent<Text>().text = _title;
		dialogYesNoWidgets.Find("Contents").GetComponent<Text>().text = _contents;

        currentDialog.Open();
    }

    /// <summary>
    /// _callbackClose is stored as the Yes callback, so it runs only through f_OnClick_DialogYes;
    /// f_OnClick_DialogStageBoss closes the dialog without running it.
    /// </summary>
    public void f_OpenDialogStageBoss( Action _callbackClose = null )
    {
		callback_dialogYes = _callbackClose;
		currentDialog = dialogStageBoss;

        // Collects the stage_id of every known stage whose stage_boss_stage_id is positive, in the
        // dictionary's enumeration order; an empty result gives a scroll view with no elements.
        List<int> stageIDs = new List<int>();
        foreach ( var stageInfo in PlayerData.dicStage.Values ) {
            if ( stageInfo.stage_boss_stage_id > 0 ) {
                stageIDs.Add( stageInfo.stage_id );
            }
        }

        // Set before CreateElements, so any element refreshed during creation reads the new list
        // through UIWorld.dialogManager.
        stageBossStageIDs = stageIDs.ToArray();
        stageBossScrollView.CreateElements( stageBossStageIDs.Length );

        currentDialog.Open();
    }

	public void f_OpenDialogFactory(RecvCollectFactory _recvFactory, Action _callbackOk = null )
	{
		callback_dialogYes = _callbackOk;
		currentDialog = dialogFactory;

		dialogFactoryWidgets.Find("Heart/Text").GetComponent<Text>().text = _recvFactory.heartCount.ToString();
		dialogFactoryWidgets.Find("Coin/Text").GetComponent<Text>().text = _recvFactory.coinCount.ToString();

		// The error text is built from up to two localized lines: the heart error when hearts were
		// not fully collected and the coin error when coins were not, joined by a newline only
		// when both apply.
		string message = string.Empty;
		if( _recvFactory.isFullCollectHeart == (int)ParamType.False ) {
			message = LocalizeDB.f_GetLocalize("world", "CollectNekoCanError");
		}
		if( _recvFactory.isFullCollectCoin == (int)ParamType.False ) {
			if( !string.IsNullOrEmpty(message) ) {
				message += "\n";
			}
			message += LocalizeDB.f_GetLocalize("world", "CollectCoinError");
		}
		// The ErrorMessage child is hidden when both collections were full, because the message is
		// then empty.
		dialogFactoryWidgets.Find("ErrorMessage").gameObject.SetActive( !string.IsNullOrEmpty(message) );
		dialogFactoryWidgets.Find("ErrorMessage").GetComponent<Text>().text = message;

        currentDialog.Open();
    }

	public void f_OpenDialogFactoryStage(RecvCollectFactory _recvFactory, Action _callbackOk = null )
	{
		callback_dialogYes = _callbackOk;
		currentDialog = dialogFactoryStage;

		string message = string.Empty;
		if( _recvFactory.isFullCollectHeart == (int)ParamType.False ) {
			message = LocalizeDB.f_GetLocalize("world", "CollectNekoCanError");
		}
		if( _recvFactory.isFullCollectCoin == (int)ParamType.False ) {
			if( !string.IsNullOrEmpty(message) ) {
				message += "\n";
			}
			message += LocalizeDB.f_GetLocalize("world", "CollectCoinError");
		}
		dialogFactoryStageWidgets.Find("ErrorMessage").gameObject.SetActive( !string.IsNullOrEmpty(message) );
		dialogFactoryStageWidgets.Find("ErrorMessage").GetComponent<Text>().text = message;

        currentDialog.Open();
    }

    public void f_OpenDialogAreaBoss( int _stageID, Action _callbackOk = null )
	{
		callback_dialogYes = _callbackOk;
		currentDialog = dialogAreaBoss;

		var stageData = TourDB.f_GetStageDataByStageID(_stageID);

        // 現在のエリアにある全ステージのクリア回数合計を取得
        var clearAccuracy = 0;
        // Stages the player has no info for add nothing to the clear-count total.
        var _stages = TourDB.f_GetStageDataArrayAllByAreaID(stageData.area_id);
        for(var i = 0 ; i < _stages.Length ; ++ i){
			var st = PlayerData.f_GetStageInfo(_stages[i].stage_id);
            if( st != null )
            {
                clearAccuracy += st.mission_clear_count;
            }
        }

		// Keeps the digits below the ten-millions place, drops the last two, then rebuilds on a
		// fixed base: 110012345 gives 123, then 120012300, which is looked up for the boss name.
		int bossModelNum = stageData.boss_model_id % 10000000 / 100;
        var bossModelID = bossModelNum * 100 + 120000000;
        var bossModel = NekoDB.f_GetLocalizeMatoBossById( bossModelID);

		dialogAreaBossWidgets.Find("Title").GetComponent<Text>().text = bossModel.name;
		var areaLocalize = TourDB.f_GetAreaLocalizeDataByAreaID(stageData.area_id);
		dialogAreaBossWidgets.Find("MessageBG/Message").GetComponent<Text>().text = areaLocalize.boss_comment_japanese;
		dialogAreaBossWidgets.Find("Need/LV/LVValueText").GetComponent<Text>().text = stageData.need_user_level.ToString();
		dialogAreaBossWidgets.Find("Need/Mission/MissionValueText").GetComponent<Text>().text = string.Format(LocalizeDB.f_GetLocalize("world", "AreaBossNeedMissionMessage"), clearAccuracy, stageData.need_mission_clear_count);


        // The 3D boss model is kept between openings and rebuilt only when the stage's
        // boss_model_id differs from the one shown; it is placed at offset (0, 1, 0) with scale
        // 1.5 under dialogAreaBossInstances.
        if( dialogAreaBossModel != null && dialogAreaBossModel.modelID != stageData.boss_model_id) {
			GameObject.Destroy(dialogAreaBossModel.gameObject);
			dialogAreaBossModel = null;
		}
		if( dialogAreaBossModel == null ) {
			dialogAreaBossModel = CharacterModel.NewByModelID(stageData.boss_model_id, dialogAreaBossInstances, new Vector3(0, 1, 0), new Vector3(1.5f, 1.5f, 1.5f));
		}

        currentDialog.Open();
    }

	public void f_OpenDialogStartFactory(int _stageID, Action _callbackOk )
	{
		callback_dialogYes = _callbackOk;
		currentDialog = dialogStartFactory;

		startFactoryStageID = _stageID;

		var stageFactory = PlayerData.f_GetStageFactoryInfo(_stageID);
		if( stageFactory != null ) {
			dialogStartFactoryWidgets.Find("Factory/Text/Icon").GetComponent<ImageList>().Change(stageFactory.factory_type == (int)ParamType.True ? "Heart" : "Coin");
			dialogStartFactoryWidgets.Find("FactoryMax/CountBG/BG/CountText").GetComponent<Text>().text = stageFactory.max_create_count.ToString();
		} else {
			// With no factory info the dialog never opens: f_OnClick_DialogYes closes the
			// not-yet-opened dialog and runs _callbackOk at once.
			Debug.LogWarning("Factory Info Not Found! StageID:" + _stageID );
			f_OnClick_DialogYes();
			return;
        }

        currentDialog.Open();
    }

	public void f_OpenDialogTreasureInfo(int _characterID, string _userName, bool _isEnableSendGood, Action _callbackYes, Action _callbackNo)
	{
		callback_dialogYes = _callbackYes;
		callback_dialogNo = _callbackNo;
		currentDialog = dialogTreasureInfo;

		var widget = dialogTreasureInfoWidgets.Find("UITamaNekoThumb");
		widget.GetComponent<UITamaNekoThumb>().SetById(_characterID);

		widget = dialogTreasureInfoWidgets.Find("ContentsText");
		widget.GetComponent<Text>().text = string.Format(LocalizeDB.f_GetLocalize("world", "TreasureInfoMessage"), _userName );

		widget = dialogTreasureInfoWidgets.Find("YesButton");
		// When sending is not allowed, the Yes button is disabled rather than hidden.
		widget.GetComponent<ButtonEx>().interactable = _isEnableSendGood;

		currentDialog.Open();

		AudioManager.f_PlaySE("Iinyan", 1);
	}

	public void f_OpenDialogSendGoodAndRequestFriend(int _characterID, string _userName, Action _callbackYes, Action _callbackNo)
	{
		callback_dialogYes = _callbackYes;
		callback_dialogNo = _callbackNo;
		currentDialog = dialogSendGoodAndRequestFriend;

		var widget = dialogSendGoodAndRequestFriendWidgets.Find("UITamaNekoThumb");
		widget.GetComponent<UITamaNekoThumb>().SetById(_characterID);

		widget = dialogSendGoodAndRequestFriendWidgets.Find("ContentsText");
		widget.GetComponent<Text>().text = string.Format(LocalizeDB.f_GetLocalize("world", "SendGoodMessage"));

		currentDialog.Open();
	}

	public void f_OpenDialogSendGood(int _characterID, string _userName, Action _callbackOk)
	{
		callback_dialogYes = _callbackOk;
		currentDialog = dialogSendGood;

		var widget = dialogSendGoodWidgets.Find("UITamaNekoThumb");
		widget.GetComponent<UITamaNekoThumb>().SetById(_characterID);

		widget = dialogSendGoodWidgets.Find("ContentsText");
		widget.GetComponent<Text>().text = string.Format(LocalizeDB.f_GetLocalize("world", "SendGoodMessage"));

		currentDialog.Open();
	}

	/// <summary>
	/// Shows the seconds until the next creation: 125 gives "02:05", 45 gives "45" with no minutes
	/// part, and a negative value gives "Max"; nothing changes when the factory info is missing.
	/// </summary>
	private void UpdateFactoryTimer()
	{
		var stageFactory = PlayerData.f_GetStageFactoryInfo(startFactoryStageID);
		if( stageFactory != null ) {
			var widget = dialogStartFactoryWidgets.Find("FactoryTimer/TimerBG/BG/TimerText").GetComponent<UnityEngine.UI.Text>();
			long nextTimeSec = stageFactory.next_create_time; // [sec]

			// 製造可能数が最大に達した場合はMaxと表示
			if( nextTimeSec < 0 ) {
				widget.text = "Max";
                return;
			}

			long minute = nextTimeSec / 60;
			long second = nextTimeSec % 60;
			widget.text = (minute > 0 ? minute.ToString("D2") + ":" : string.Empty) + second.ToString("D2");
		}
    }

}
