using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

/// <summary>
/// おともデータを表示要素へ格納するクラス.
/// ※ScrollViewの要素にアタッチ.
/// </summary>
public class RefreshElementProfile : MonoBehaviour
{
	/// <summary>
	/// ウインドウのクラス.
	/// </summary>
	public PopupProfileSelectList popupSelect;

	/// <summary>
	/// 表示要素のタマネコサムネイル.
	/// </summary>
	public UITamaNekoThumb thumb;

	/// <summary>
	/// 選択中の表示.
	/// </summary>
	public GameObject selected;

	/// <summary>
	/// 要素のインデックス.
	/// </summary>
	private int index;
	
	/// <summary>
	/// 要素のおともID.
	/// </summary>
	private int characterID;

	/// <summary>
	/// 要素におともデータをセットする.
	/// </summary>
	/// <param name="_element">作成した要素.</param>
	public void OnRefreshItem(LayoutElementEco _element)
	{
		// The index is kept for the click handler.
		index = _element.index;
		// The character is looked up by scroll index in the popup's sorted list.
		characterID = popupSelect.GetCharacterID(_element.index);

		// タマネコID.
		thumb.id = characterID;
		
		// 選択中のオーバーレイ表示.
		selected.SetActive(PlayerData.player.profile_id == characterID);
	}

	/// <summary>
	/// おともボタンを押すと呼ばれる.
	/// </summary>
	public void OnClickCharacter()
	{
		GeneralRoot.profile.popupSelect.OnSelectCharacter(index);
	}
}
