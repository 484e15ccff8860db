/*
 * The character scene controller. It registers its popups with GeneralRoot.popup in Awake and
 * unregisters them in OnDestroy. It also batches favorite changes: SaveFavorite snapshots the
 * favorite serials, and CheckUpdateFavorite compares the current flags with that snapshot. It then
 * sends one request holding the serials to turn on and off. The callback runs immediately when
 * nothing differs, or after a successful reply, which also takes a fresh snapshot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

public class GeneralChara : GeneralScene
{
	[Header("Popups")]
	public PopupCharaList popupCharaList;
	public PopupCharaInfo popupCharaInfo;
	public PopupEquipItem popupEquipItem;
	public PopupExpItemUse popupExpItemUse;
	public PopupGradeUpResult popupGradeUpResult;

	[Header("Dialogs")]
	public DialogGradeUp dialogGradeUp;

	/// <summary>
	/// Set on application quit so OnDestroy skips releasing the network callback during shutdown.
	/// </summary>
	private bool appQuit = false;

	//==================================================

	private List<int> listCacheFavorite;
	private Action callbackFavorite;

	public void SaveFavorite()
	{
		this.listCacheFavorite = new List<int>(PlayerData.dicCharacter.Values.Where(_c => _c.favorite).Select(_c => _c.serial));
	}

	public void CheckUpdateFavorite(Action _callback)
	{
		// SaveFavorite must have run first, because RequestCharaFavorite reads the snapshot list.
		RequestCharaFavorite(_callback);
	}

	//==================================================

	public void OpenDialogGradeUp(int _serial)
	{
		this.dialogGradeUp.Open(_serial);
	}

	//==================================================

	protected override void Awake()
	{
		base.Awake();

		GeneralRoot.popup.Register(this.popupCharaList);
		GeneralRoot.popup.Register(this.popupCharaInfo);
		GeneralRoot.popup.Register(this.popupEquipItem);
		GeneralRoot.popup.Register(this.popupExpItemUse);
		GeneralRoot.popup.Register(this.popupGradeUpResult);
	}

	private void Start()
	{
		NetworkManager.f_RegisterCallback(ProtocolChara.MsgType_Favorite, RecvCallback_CharaFavorite);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		GeneralRoot.popup.Unregister(this.popupCharaList);
		GeneralRoot.popup.Unregister(this.popupCharaInfo);
		GeneralRoot.popup.Unregister(this.popupEquipItem);
		GeneralRoot.popup.Unregister(this.popupExpItemUse);
		GeneralRoot.popup.Unregister(this.popupGradeUpResult);

		if( !this.appQuit )
		{
			NetworkManager.f_ReleaseCallback(ProtocolChara.MsgType_Favorite, RecvCallback_CharaFavorite);
		}
	}

	private void OnApplicationQuit()
	{
		this.appQuit = true;
	}

	private void RecvCallback_CharaFavorite(NetworkRecvData _recv)
	{
		ProtocolChara.RecvFavorite recv = _recv as ProtocolChara.RecvFavorite;

		if (recv.apiSuccess)
		{
			if (this.callbackFavorite != null)
			{
				this.callbackFavorite();
				// The callback is cleared after it runs so a later reply does not run it again. On
				// failure it is neither run nor cleared.
				this.callbackFavorite = null;
			}
			// A fresh snapshot makes the next check compare against the state just sent.
			this.SaveFavorite();
		}
		else
		{
			Debug.LogError("Set Favorite Error.");
		}
	}

	private void RequestCharaFavorite(Action _callback)
	{
		var request_on = new List<int>();
		var request_off = new List<int>();
		foreach (int serial in PlayerData.dicCharacter.Keys)
		{
			// A serial that was in the snapshot but is no longer a favorite goes to request_off.
			// For example, snapshot {3} with current favorites {5} gives off=[3] and on=[5].
			var on = this.listCacheFavorite.Contains(serial);
			if (PlayerData.dicCharacter[serial].favorite != on)
			{
				if (on)
					request_off.Add(serial);
				else
					request_on.Add(serial);
			}
		}

		if (request_on.Any() || request_off.Any())
		{
			this.callbackFavorite = _callback;
			NetworkManager.f_Request(new ProtocolChara.SendFavorite(request_on.ToArray(), request_off.ToArray()));
		}
		else
		{
			_callback();
		}
	}
}
