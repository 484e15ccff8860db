//----------------------------------------------
// ステージ選択画面のデッキアイコンのイベント管理
//--------------------------------------------------
using UnityEngine;

/// <summary>デッキアイコンのクリック・ドラッグ＆ドロップ管理</summary>
public class StageDeckEventManager : MonoBehaviour
{
	public StageSelectChara selectChara;	// Deck Chara Manager
	
	/// <summary>
	/// -1 means no drag is in progress. It is reset after every drop, so a drop without a
	/// begin-drag does nothing.
	/// </summary>
	private int dragIndex = -1;

	// ボタンイベント
	public void OnClick_DeckIcon(int _index)
	{
		selectChara.OnClick_DeckIcon(_index);
	}
	
	// ドラッグ
	public void OnBeginDrag_DeckIcon(int _index)
	{
		dragIndex = _index;
	}
	
	// ドロップ
	public void OnDrop_DeckIcon(int _index)
	{
		// Dropping an icon onto itself is ignored.
		if (dragIndex >= 0 && dragIndex != _index)
		{
			selectChara.OnSwap_DeckIndex(dragIndex, _index);
		}
		
		dragIndex = -1;
	}
}
