/*
 * Lets the player feed experience items to one character, simulating every use locally and telling
 * the server only when leaving. OpenExpItemUse stores the character serial before the popup opens.
 * Open copies the character and its exp items into private working copies, derives the level and
 * exp caps from the player level, draws the screen, and registers the response handler. Pressing
 * an item uses one at once, and Update keeps using it while the press is held, until release,
 * pointer exit, empty stock or the exp cap. The left and right buttons send the difference between
 * owned and simulated counts, then navigate once the server reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Protocol;
using Extra.UI;

/// <summary>
/// 経験値アイテム使用
/// </summary>
public class PopupExpItemUse : PopupBase
{
	// 長押し使用時間
	private const float	TIME_START_USE_CHAIN	= 0.5f;
	/// <summary>
	/// Both hold timings are in seconds and are compared against Time.fixedTime.
	/// </summary>
	private const float	TIME_SPAN_USE_CHAIN		= 0.03f;

	//====================================================================================================
	/*!
		@brief	開く
	*/
	public static void OpenExpItemUse(int _charaSerial)
	{
		// If no popup named "ExpItemUse" is found, nothing opens.
		PopupExpItemUse window = (PopupExpItemUse)GeneralRoot.popup.Find("ExpItemUse");
		if (window != null)
		{
			// Must be set before PushOpen, because Open calls InitInfo, which reads charaSerial.
			window.charaSerial = _charaSerial;
			GeneralRoot.popup.PushOpen("ExpItemUse");
		}
	}

	//====================================================================================================
	/*!
		@brief	インスペクタ
	*/
	[Header("Widgets")]
	public PopupWindow		window;
	public WidgetAccessor	widgets;

	[Header("Effects")]
	public UseAnimatorPlayer	animatorLevelUP;
	public UseAnimatorPlayer	animatorPointUP;
	public GameObject			effectPointUp;

	//====================================================================================================
	/*!
		@brief	フィールド
	*/
	private int						charaSerial		= 0;				//!< キャラクターシリアル
	/// <summary>
	/// A detached copy that UseItem changes freely; the stored player data is not changed until the
	/// server request.
	/// </summary>
	private PlayerData.CharacterInfo charaInfo;							//!< キャラクターパラメータ(使用シミュ用)
	private List<PlayerData.ItemInfo> listConsume;						//!< 経験値アイテム一覧(使用シミュ用)
	/// <summary>
	/// Table row for level + 1; its total_exp is the threshold UseItem checks for a level-up.
	/// </summary>
	private CharacterDB.ExpTable	  expTable;							//!< 次のExpTable
	/// <summary>
	/// Set by UseItem; decides whether leaving needs a server request.
	/// </summary>
	private bool					  itemUsed		= false;			//!< アイテム使用済みフラグ
	private Action					  callbackUseItem;					//!< アイテム使用結果通知処理

	private int						maxLevel		= -1;				//!< 最大レベル
	/// <summary>
	/// Highest exp the simulation allows; -1 until InitInfo sets it.
	/// </summary>
	private int						maxExp			= -1;				//!< 最大経験値

	private float					startDownTime	= -1f;				//!< ポインタ降下開始時間
	private float					itemUseTime		= -1f;				//!< アイテム使用開始時間
	/// <summary>
	/// A value of 0 or above means a press is being held on that listConsume slot; -1 means idle.
	/// </summary>
	private int						useIndex		= -1;				//!< 使用アイテムIndex

	//====================================================================================================
	/*!
		@brief	毎フレーム

		@note	長押し状態のチェック
	*/
	protected override void Update()
	{
		CheckUseItem();
	}

	//====================================================================================================
	/*!
		@brief	開開始通知

		@attention	override
	*/
	public override void Open()
	{
		base.Open();
		GeneralRoot.hud.UpsideButtons(true);
		InitInfo();

		window.Open();

		// Registered on every Open and released in Closed, so responses are handled only while the
		// popup is active.
		NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_UseExpItem, RecvCallback_UseItem);
	}

	//====================================================================================================
	/*!
		@brief	閉開始通知

		@attention	override
	*/
	public override void Close(bool _quick = false)
	{
		base.Close(_quick);
		GeneralRoot.hud.UpsidePointsDefault();

		window.Close(_quick);
	}

	//====================================================================================================
	/*!
		@brief	閉完了通知

		@attention	override
	*/
	public override void Closed()
	{
		NetworkManager.f_ReleaseCallback(ProtocolItem.MsgType_UseExpItem, RecvCallback_UseItem);

		// Uses the string form to match StartCoroutine("StopEffectPointUP") in CancelUseItem, so a
		// pending hide does not fire after closing.
		StopCoroutine( "StopEffectPointUP" );
		effectPointUp.gameObject.SetActive( false );
	}
	#region Button Events

	//====================================================================================================
	/*!
		@brief	左ボタン通知

		@attention	override
	*/
	public override void LeftButtonListener()
	{
		// When items were used, ClosePop runs only after the server confirms the use.
		CheckRequestExpItem( () =>
			{
				GeneralRoot.popup.ClosePop();
			});
	}

	//====================================================================================================
	/*!
		@brief	右ボタン通知

		@attention	override
	*/
	public override void RightButtonListener()
	{
		CheckRequestExpItem( () =>
			{
				// Same deferral as the left button, but opens "Menu" instead.
				GeneralRoot.popup.PushOpen("Menu");
			});
	}
	#endregion

	#region Event Triggers

	//====================================================================================================
	/*!
		@brief	経験値アイテムダウン
	*/
	public void OnDown_Item(GameObject _object)
	{
		// 同時押しはキャンセル
		int index = GetIndex(_object);
		// A second press while one is held cancels the hold instead of starting another.
		if (useIndex >= 0)
		{
			CancelUseItem();
		}
		else
		{
			Debug.Log("start use item");
			// Widget names end in a 1-based number such as "Item.2", which gives listConsume slot
			// 1. On a failed parse GetIndex returns 0, so useIndex becomes -1 and no hold starts.
			useIndex 		= index - 1;
			startDownTime	= Time.fixedTime;
			// -1 means the timed repeat has not begun; CheckUseItem then waits from startDownTime.
			itemUseTime		= -1f;
			// The first item is used at once on press; the repeats come from Update.
			UseItem();
		}
	}

	//====================================================================================================
	/*!
		@brief	経験値アイテムアップ
	*/
	public void OnUp_Item(GameObject _object)
	{
		CancelUseItem();
	}

	//====================================================================================================
	/*!
		@brief	経験値アイテム領域外
	*/
	public void OnExit_Item(GameObject _object)
	{
		CancelUseItem();
	}
	#endregion
	#region API

	//====================================================================================================
	/*!
		@brief	アイテム使用リクエストの返答

		@attention	インターフェースとして使用
	*/
	private void RecvCallback_UseItem(NetworkRecvData _recv)
	{
		// 閉状態の場合は無効
		if (window.isClose || window.isClosed)
		{
			// Responses that arrive while the window is closing or closed are dropped, so no
			// navigation runs.
			return;
		}

		// 受信データ
		ProtocolItem.RecvUseExpItem recv = _recv as ProtocolItem.RecvUseExpItem;
		if (recv.apiSuccess)
		{
			// 使用結果の通知
			if (callbackUseItem != null)
			{
				// On failure the callback is skipped and only a warning is logged, so the popup
				// stays open.
				callbackUseItem();
			}
		}
		else
		{
			// エラー処理(デバッグ)
			Debug.LogWarning("use exp item error.");
		}
	}
	#endregion

	#region Information Function

	//====================================================================================================
	/*!
		@brief	情報初期化
		
	*/
	private void InitInfo()
	{
		// 初期化
		itemUsed		= false;
		startDownTime	= -1f;
		itemUseTime		= -1f;
		useIndex		= -1;

		// キャラクターパラメータ(使用シミュ用)
		PlayerData.CharacterInfo ci = PlayerData.f_GetCharacterInfo(charaSerial);
		// Only id, level, exp and oyatsu data are copied; other values are recomputed by
		// f_CalculateParam below.
		charaInfo									= new PlayerData.CharacterInfo();
		charaInfo.character_id						= ci.character_id;
		charaInfo.level								= ci.level;
		charaInfo.exp								= ci.exp;
		// The copy always has 6 slots, while the loop copies as many as the source has.
		charaInfo.set_oyatsu_data					= new PlayerData.SetOyatsu[6];
		for (int i = 0; i < ci.set_oyatsu_data.Length; ++i)
		{
			charaInfo.set_oyatsu_data[i]				= new PlayerData.SetOyatsu();
			charaInfo.set_oyatsu_data[i].position		= ci.set_oyatsu_data[i].position;
			charaInfo.set_oyatsu_data[i].status			= ci.set_oyatsu_data[i].status;
		}
		// Recomputes the derived values that SetInfo and SetExp read from the copied fields.
		charaInfo.f_CalculateParam();

		// 次のExpTableを取得
		expTable	= CharacterDB.f_GetExpTableByTypeLevel(charaInfo.charaDB.exp_type, charaInfo.level + 1);

		// プレイヤーのレベルに応じたレベル上限を決定
		PlayerDB.LevelTable ltPlayer = PlayerDB.f_GetLevelTableByLevel(PlayerData.player.level);
		// The character level cap comes from the player's level table.
		maxLevel = ltPlayer.max_character_level;
		
		// maxExp is one below the total exp needed for the level above the cap, so exp can fill
		// the cap level but never reach the next one. For example, if the cap is 30 and level 31
		// needs a total of 5000, maxExp is 4999.
		CharacterDB.ExpTable etMax = CharacterDB.f_GetExpTableByTypeLevel(charaInfo.charaDB.exp_type, ltPlayer.max_character_level + 1);
		if(etMax != null){
			maxExp = etMax.total_exp - 1;
		}else{
			// 最大経験値
			etMax = CharacterDB.f_GetExpTableByTypeLevel(charaInfo.charaDB.exp_type, ltPlayer.max_character_level);
			// When no row exists above the cap, the cap level's own total_exp is the limit.
			maxExp = etMax.total_exp;
		}


		// 経験値アイテム情報(使用シミュ用)
		listConsume	= new List<PlayerData.ItemInfo>();
		// Keeps only consumables of the Exp type, ordered by item_id so the slot order is stable
		// between openings.
		PlayerData.ItemInfo[] filterItems = PlayerData.dicItem.Values.Where( _i => _i.itemDB.type == (int)ItemDB.ItemType.Consume && _i.consumeDB.type == (int)ItemDB.ConsumeType.Exp ).OrderBy( _i => _i.item_id ).ToArray();
		for (int i = 0; i < filterItems.Length; ++i)
		{
			// New ItemInfo objects are created so that decrements in UseItem leave
			// PlayerData.dicItem alone. RequestUseItem relies on that difference.
			PlayerData.ItemInfo ii	= new PlayerData.ItemInfo();
			ii.item_id					= filterItems[i].item_id;
			ii.item_count				= filterItems[i].item_count;
			ii.f_CalculateParam();
			listConsume.Add(ii);
		}

		// 表示設定
		SetInfo();
		SetExp();
		SetItems();
	}

	//====================================================================================================
	/*!
		@brief	表示設定
	*/
	private void SetInfo()
	{
		widgets.SetText("Name", charaInfo.name);

		UITamaNekoThumb thumb				= widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb");
		thumb.id							= charaInfo.character_id;

		// Seven star widgets; star i is shown when i is at most the grade.
		for (int i = 1; i <= 7; ++i)
		{
			widgets.SetActive(string.Format("Grade/Star{0}", i), (i <= charaInfo.grade));
		}
	}

	//====================================================================================================
	/*!
		@brief	表示設定(経験値周り)
	*/
	private void SetExp()
	{
		float	ratio	= 0f;
		widgets.SetText("UITamaNekoThumbLevel/Text", charaInfo.level.ToString());
		// The numbers are shown unless now_exp equals next_exp or exp has reached maxExp; in those
		// cases the "Max" label and a full gauge are shown.
		if (charaInfo.now_exp != charaInfo.next_exp && charaInfo.exp < maxExp)
		{
			widgets.SetImageValue("UIGauge/Values/NowValue", charaInfo.now_exp);
			widgets.SetImageValue("UIGauge/Values/MaxValue", charaInfo.next_exp);

			widgets.SetActive("UIGauge/Values", true);
			widgets.SetActive("UIGauge/Max", false);

			// Guards against division by zero when next_exp is 0.
			ratio = (charaInfo.next_exp != 0) ? (float)charaInfo.now_exp / (float)charaInfo.next_exp : 0.0f;
		}
		else
		{
			widgets.SetActive("UIGauge/Values", false);
			widgets.SetActive("UIGauge/Max", true);

			ratio = 1f;
		}
		widgets.SetSlider("UIGauge", ratio);

		// レベル切れ
		widgets.SetTextColor("UITamaNekoThumbLevel/Text", (charaInfo.level < maxLevel) ? Color.white : Color.red);
	}

	//====================================================================================================
	/*!
		@brief	表示設定(アイテム一覧)
	*/
	private void SetItems()
	{
		// Exactly one of "Items" and "NoItems" is visible.
		widgets.SetActive("Items", (listConsume.Count > 0));
		widgets.SetActive("NoItems", (listConsume.Count <= 0));

		if (listConsume.Count > 0)
		{
			// Only four slots exist, so exp items beyond the fourth in id order are not shown.
			for (int i = 0; i < 4; ++i)
			{
				string keyWidget	= string.Format("Items/Item.{0}", i + 1);
				widgets.SetActive(keyWidget, (i < listConsume.Count));
				if (i < listConsume.Count)
				{
					UIItemThumb thumb	= widgets.GetComponent<UIItemThumb>(keyWidget + "/UIItemThumb");
					thumb.id			= listConsume[i].item_id;
					widgets.SetText(keyWidget + "/Name", listConsume[i].name);
					widgets.SetImageValue(keyWidget + "/Count/Value", listConsume[i].item_count);

					// 所持数, キャラクターレベルオーバー値
					bool	isValid = ((listConsume[i].item_count > 0) && (maxExp > charaInfo.exp));
					widgets.SetButton(keyWidget + "/Button", isValid);
					widgets.SetTextColor(keyWidget + "/Name", (isValid) ? widgets.MainColor : widgets.RedColor);
				}
			}
		}
	}

	//====================================================================================================
	/*!
		@brief	アイテム所持数更新

		@note	引数で指定したアイテムのみ更新
	*/
	private void UpdateItem(int _idx)
	{
		// Updates only the count text; button states are refreshed by SetItems when the hold ends.
		widgets.SetImageValue(string.Format("Items/Item.{0}/Count/Value", _idx + 1), listConsume[_idx].item_count);
	}
	#endregion

	#region Animation

	//====================================================================================================
	/*!
	@brief	経験値発光

	*/
	private System.Collections.IEnumerator StopEffectPointUP()
	{
		// Keeps the point-up effect visible for 0.6 s after a hold ends.
		yield return new WaitForSeconds( 0.6f );

		effectPointUp.gameObject.SetActive( false );
	}
	#endregion

	#region Logic

	//====================================================================================================
	/*!
		@brief	長押し使用チェック
	*/
	private void CheckUseItem()
	{
		if (useIndex < 0)
		{
			// 未使用
			return;
		}

		// After the first repeat, uses come every 0.03 s. For example, a press at t=10.0 uses one
		// item at once, the first repeat comes after t=10.5, and later repeats come 0.03 s apart.
		if (itemUseTime > 0f)
		{
			// 一度使用している
			if (itemUseTime + TIME_SPAN_USE_CHAIN < Time.fixedTime)
			{
				// 使用チェック
				UseItem();
				itemUseTime	= Time.fixedTime;
			}
		}
		else
		{
			// 未使用
			if (startDownTime + TIME_START_USE_CHAIN < Time.fixedTime)
			{
				// 使用チェック
				UseItem();
				// Marks the repeat phase as started, so later checks use the short interval.
				itemUseTime	= Time.fixedTime;
			}
		}
	}
	#endregion

	#region Use Item

	//====================================================================================================
	/*!
		@brief	経験値アイテム使用
	*/
	private void UseItem()
	{
		// 使用可能チェック
		if (useIndex < 0 || useIndex >= listConsume.Count)
		{
			// Also covers a hold that started on a slot with no matching item.
			return;
		}
		if (listConsume[useIndex].item_count == 0)
		{
			// Running out ends the hold, and CancelUseItem redraws the slots.
			CancelUseItem();
			return;
		}
		if (maxExp <= charaInfo.exp)
		{
			// At the cap the hold ends instead of spending items for nothing.
			CancelUseItem();
			return;
		}

		// 使用処理
		--listConsume[useIndex].item_count;
		// The gain is clamped to maxExp. For example, exp 4900, maxExp 4999 and param1 500 give
		// exp 4999.
		if (maxExp >= charaInfo.exp + listConsume[useIndex].consumeDB.param1)
		{
			charaInfo.exp	+= listConsume[useIndex].consumeDB.param1;
		}
		else
		{
			charaInfo.exp	= maxExp;
		}
		// The level is looked up from total exp, so one item can raise several levels at once;
		// expTable then moves to the new next level.
		if (charaInfo.exp >= expTable.total_exp)
		{
			// レベルアップ処理
			CharacterDB.ExpTable et = CharacterDB.f_GetExpTableByTypeTotalExp(charaInfo.charaDB.exp_type, charaInfo.exp);
			charaInfo.level	= et.level;
			expTable		=  CharacterDB.f_GetExpTableByTypeLevel(charaInfo.charaDB.exp_type, charaInfo.level + 1);
			
			animatorLevelUP.Play();
			animatorPointUP.Play();
			AudioManager.f_PlaySE("Levelup",1.0f);
		}
		// Recomputes derived values so that SetExp shows the new gauge and level.
		charaInfo.f_CalculateParam();

		// 表示更新
		itemUsed	= true;
		// Only the exp display and this slot's count are redrawn here; other slots wait for
		// CancelUseItem.
		SetExp();
		UpdateItem(useIndex);

		// Cancels a pending hide so the effect stays lit while items keep being used.
		StopCoroutine( "StopEffectPointUP" );
		effectPointUp.gameObject.SetActive( true );
		AudioManager.f_PlaySE("ItemExpup",1.0f);
	}

	//====================================================================================================
	/*!
		@brief	アイテム使用解除
	*/
	private void CancelUseItem()
	{
		// Guards repeated calls from both OnUp_Item and OnExit_Item.
		if (useIndex < 0)
		{
			// 未使用
			return;
		}

		Debug.Log("stop use item");
		useIndex		= -1;
		startDownTime	= -1f;
		itemUseTime		= -1f;
		// Redraws every slot so button states and name colours match the new counts and exp.
		SetItems();

		// The effect hides 0.6 s after the hold ends, unless another use stops the coroutine
		// first.
		StartCoroutine( "StopEffectPointUP" );
	}

	//====================================================================================================
	/*!
		@brief	アイテム使用結果リクエスト確認
	*/
	private void CheckRequestExpItem(Action _callback)
	{
		if (itemUsed)
		{
			// 使用済みフラグ有
			callbackUseItem	= _callback;
			// The callback is stored for RecvCallback_UseItem and runs only on a successful
			// response.
			RequestUseItem();
		}
		else
		{
			// 使用済みフラグ無
			_callback();
		}
	}

	//====================================================================================================
	/*!
		@brief	アイテム使用
	*/
	private void RequestUseItem()
	{
		ProtocolItem.SendUseExpItem send = new ProtocolItem.SendUseExpItem();
		// 実際の数差分がシミュすべき数
		for (int i = 0; i < listConsume.Count; ++i)
		{
			PlayerData.ItemInfo ii		= listConsume[i];
			// The owned count is still the real one because the simulation changed only the
			// copies. For example, 12 owned and 9 simulated sends 3.
			int					itemCount	= PlayerData.f_GetItemCount(ii.item_id);
			if (itemCount > ii.item_count)
			{
				// Only items whose simulated count dropped are included in the request.
				send.SetUseItem(charaSerial, ii.item_id, itemCount - ii.item_count);
			}
		}
		// All used items are sent together in a single request.
		NetworkManager.f_Request(send);
	}
	#endregion

	#region Extensions

	//====================================================================================================
	/*!
		@brief	最後尾番号の取得
	*/
	public int GetIndex(GameObject _object, char _separator = '.')
	{
		int		result	= -1;

		// The last part after the separator is parsed, so "Item.3" gives 3; a name without the
		// separator is parsed whole.
		string[] nameSplit = _object.name.Split(_separator);
		if (nameSplit.Length > 0)
		{
			// On a failed parse TryParse writes 0 into result, so the method returns 0, not -1.
			int.TryParse(nameSplit.Last(), out result);
		}

		return	result;
	}
	#endregion
}
