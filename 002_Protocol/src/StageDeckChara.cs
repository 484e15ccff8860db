//------------------------------------------------------------------------------
// ステージ選択画面のデッキキャラへの参照を管理
//------------------------------------------------------------------------------
using UnityEngine;
using UnityEngine.UI;

// ステージ用デッキキャラ画面情報の参照を管理する
public class StageDeckChara : MonoBehaviour
{
	// パーツ
	public Text nameText;			// キャラクターの名前
	/// <summary>
	/// Three inspector slots for the character's grade, attack and stage attack bonus;
	/// UpdateCharacterInfo fills all three.
	/// </summary>
	public Extra.UI.ImageCount grade;				// グレード
	public Text attackText;
	public Text attackBonusText;
	/// <summary>
	/// Parent of the slot's model. ResetCharacter destroys every child under it.
	/// </summary>
	public Transform modelInstance;	// キャラクターのモデルを設定するためのインスタンス


	// 固有な値を取得
	public int serial { get; private set; }
	public CharacterModel model { get; private set; }

	// キャラクターを初めて設定する
	public void SetCharacterBySerial(int _serial)
	{
		// Replaces any current model with one built from player data. The serial must belong to a
		// character in player data, because LoadModel uses its info directly.
		serial = _serial;
		UnloadModel();
		LoadModel();
		UpdateCharacterInfo();
	}

	// キャラクターを変更する
	public void ChangeCharacter(int _serial, CharacterModel _model)
	{
		serial = _serial;
		UnloadModel();

		// Reparenting keeps the model's own local scale, while its position and rotation snap to
		// the slot.
		Vector3 originalScale = _model.transform.localScale;
		_model.transform.SetParent(modelInstance);
		_model.transform.localPosition = Vector3.zero;
		_model.transform.localRotation = Quaternion.identity;
		_model.transform.localScale = originalScale;

		model = _model;

		UpdateCharacterInfo();
	}

	// キャラクターを削除する
	public void DeleteCharacter()
	{
		UnloadModel();
		serial = 0;
		UpdateCharacterInfo();
	}

	// キャラクターを入れ替える
	public void SwapCharacter(int _serial, CharacterModel _model)
	{
		// Unlike ChangeCharacter, this does not destroy the model that was here before.
		serial = _serial;

		Vector3 originalScale = _model.transform.localScale;
		_model.transform.SetParent(modelInstance);
		_model.transform.localPosition = Vector3.zero;
		_model.transform.localRotation = Quaternion.identity;
		_model.transform.localScale = originalScale;

		model = _model;

		UpdateCharacterInfo();
	}

	// キャラクターをリセットする
	public void ResetCharacter()
	{
		// Destroys every child of the slot, not only the tracked model.
		foreach (Transform child in modelInstance.transform) Destroy(child.gameObject);
		serial = 0;
		model = null;

		UpdateCharacterInfo();
	}

	// キャラクターのステートを変更する
	public void ChangeState(string _stateName)
	{
		if (model == null) return;

		model.ChangeState(_stateName, true);
	}

	// キャラクター情報をロードしてUIに反映する
	private void UpdateCharacterInfo()
	{
		// シリアルNo.が対象ではないのでそのままリターン
		if (serial < 1)
		{
			// An empty slot (serial below 1) blanks the texts and hides the bonus effect.
			nameText.text = string.Empty;
			grade.count = 0;
			attackText.text = "-";
			attackBonusText.text = "-";
			effectAttackBonus.SetActive(false);
			return;
		}
		
		// シリアルNo.から情報をもらってきて反映する
		PlayerData.CharacterInfo charaInfo = PlayerData.f_GetCharacterInfo(serial);
		nameText.text = charaInfo.name;
		grade.count = charaInfo.grade;
		attackText.text = ((int)charaInfo.shooting.attack).ToString();
		// The bonus uses the stage scene's currentStage, so it follows a stage boss ID when one
		// replaced the selected stage.
		attackBonusText.text = (charaInfo.GetAddAttack(GeneralRoot.stage.currentStage) > 0) ? ("+" + ((int)charaInfo.GetAddAttack(GeneralRoot.stage.currentStage)).ToString()) : "-";
		effectAttackBonus.SetActive(charaInfo.GetAddAttack(GeneralRoot.stage.currentStage) > 0);
	}

	// キャラクターのモデルを読み込む
	private void LoadModel()
	{
		PlayerData.CharacterInfo charaInfo = PlayerData.f_GetCharacterInfo(serial);
		model = CharacterModel.NewByCharaID(charaInfo.character_id, modelInstance, Vector3.zero, new Vector3(2.5f,2.5f,0.5f), true, "idle_up");
	}

	// モデルをアンロードする
	private void UnloadModel()
	{
		if (model != null)
		{
			Destroy(model.gameObject);
			model = null;
		}
	}

	// 攻撃ボーナスのエフェクト
	public GameObject effectAttackBonus;

}
