using Extra.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// プロトタイピング：モック用マスタ
/// </summary>
public class GeneralProtoMock : MonoBehaviour {

	/// <summary>
	/// Switches mock screens by entry name; "None" returns to menu selection.
	/// </summary>
	public GameObjectList menuList;

	/// <summary>
	/// リスト画面へ遷移
	/// </summary>
	public void f_Enter_CharaList() {
		menuList.Change("CharaList");
	}
	
	/// <summary>
	/// リスト画面→メニュー選択へ戻る
	/// </summary>
	public void f_BackCharaList() {
		menuList.Change("None");
	}
	
	/// <summary>
	/// 召喚画面へ遷移
	/// </summary>
	public void f_Enter_CharaSummon() {
		menuList.Change("Summon");
	}
	
	/// <summary>
	/// 召喚画面→リスト画面へ戻る
	/// </summary>
	public void f_BackCharaSummon() {
		menuList.Change("CharaList");
		// Calls Change("CharaList") a second time; the earlier call already chose the list.
		f_Enter_CharaList();
	}
	
	/// <summary>
	/// 詳細画面へ遷移
	/// </summary>
	public void f_Enter_CharaDetail() {
		menuList.Change("DetailTab");
	}

	/// <summary>
	/// 詳細画面→リスト画面へ戻る
	/// </summary>
	public void f_BackCharaDetail() {
		menuList.Change("CharaList");
		f_Enter_CharaList();
	}
}
