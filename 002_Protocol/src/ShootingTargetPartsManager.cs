/*
 * Collects the ShootingTargetParts under this object, optionally after AttachPrefab attaches its
 * content, and finds the part matching a target and drop. initializing is true from Awake until
 * f_OnLoadEnd builds the list that GetTargetParts reads.
 */
using System;
using System.Collections.Generic;
using static ProtocolQuest;
using UnityEngine;

/// <summary>
/// シューティングで使うターゲットの部位情報を管理
/// </summary>
public class ShootingTargetPartsManager : MonoBehaviour
{
	// 部位情報リスト
	private List<ShootingTargetParts> targetParts;

	// 子要素のロード状態
	public bool initializing { get; private set; }

	/// <summary>
	/// 部位情報の一括ロード
	/// </summary>
	public void Initialize(bool _attachFlag)
	{
		if (_attachFlag)
		{
			var attach = GetComponent<AttachPrefab>();
			attach.f_Attach();
			// Passing f_OnLoadEnd as the callback gathers parts after the attach step instead of
			// immediately.
			attach.f_GetAttachObject(f_OnLoadEnd);
		}
		else
		{
			f_OnLoadEnd(null);
		}
	}

	/// <summary>
	/// ターゲット・ドロップ種別に対応した部位情報を検索して返す
	/// </summary>
	public ShootingTargetParts GetTargetParts(ShootingDB.Target _target, DropData _drop)
	{
		switch ((TargetDropType)_drop.drop_type)
		{
			case TargetDropType.Money:
				switch ((ShootingDB.Target.Type)_target.target_type)
				{
					case ShootingDB.Target.Type.Koban3Mai:
						// Koban3Mai money drops must also match target type; other money matches
						// drop type and value.
						return targetParts.Find(_t => _target.target_type == (int)_t.type && _drop.drop_type == (int)_t.drop_type && _t.drop_value == _drop.drop_value);

					default:
						return targetParts.Find(_t => _drop.drop_type == (int)_t.drop_type && _t.drop_value == _drop.drop_value);
				}

			case TargetDropType.Chara:
				return targetParts.Find(_t => _drop.drop_type == (int)_t.drop_type);

			case TargetDropType.Stamp:
				return targetParts.Find(_t => _drop.drop_type == (int)_t.drop_type && _t.drop_value == _drop.drop_value);

			case TargetDropType.Item:
				// Item values below 1000000 match exactly, below 290000000 round down to a
				// multiple of 100, otherwise to a multiple of 1000000; 12345678 matches 12345600.
				if (_drop.drop_value < 1000000)
				{
					return targetParts.Find(_t => _drop.drop_type == (int)_t.drop_type && _t.drop_value == _drop.drop_value);
				}
				else if (_drop.drop_value < 290000000)
				{
					return targetParts.Find(_t => _drop.drop_type == (int)_t.drop_type && _t.drop_value == (_drop.drop_value / 100 * 100));
				}
				else
				{
					return targetParts.Find(_t => _drop.drop_type == (int)_t.drop_type && _t.drop_value == (_drop.drop_value / 1000000 * 1000000));
				}
		}
		return null;
	}

	/// <summary>
	/// 部位情報リストに登録して初期化完了とする
	/// </summary>
	public void f_OnLoadEnd(GameObject _o)
	{
		// Passing true includes inactive children.
		targetParts = new List<ShootingTargetParts>(GetComponentsInChildren<ShootingTargetParts>(true));

		initializing = false;
	}

	//------------------------------------------------------------------------------------------

	void Awake()
	{
		// ロード開始
		initializing = true;
	}
}
