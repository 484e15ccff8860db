/*
 * Edits a stage deck whose slots are the deckCharaSerials array: a serial above 0 fills a slot and
 * 0 or less leaves it empty. The deckCharas views mirror these slots, and listChara is the sorted
 * list behind the character scroll view. Tapping a list icon adds the character to the first empty
 * slot, or removes it if it is already in the deck, and deletion shifts later entries left. Deck
 * icons remove characters and swaps exchange two filled slots. SetDeckCharacter must supply an
 * array before the other deck methods run, because the property starts null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StageSelectChara : MonoBehaviour
{
	public GameObject message;
	public StageDeckChara[] deckCharas;
	public Extra.UI.ItemScrollView scrollViewCharacter;
	public Text sortText;
	public Text totalAttack;
	public Text totalBonusAttack;
	/// <summary>
	/// Awake replaces this with the saved sort type, or Attack if none has been saved.
	/// </summary>
	private UtilSort.CharacterSortType sortType = UtilSort.CharacterSortType.Used;

	public int[] deckCharaSerials { get; private set; }
	public List<PlayerData.CharacterInfo> listChara { get; private set; }

	void Awake()
	{
		sortType = (UtilSort.CharacterSortType)SaveData.f_GetInt("Stage.Deck.SortType", (int)UtilSort.CharacterSortType.Attack);
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void RefreshCharacterList()
	{
		// The scroll view is emptied before listChara is replaced, then recreated with one element
		// per character; that count matches listChara because both come from dicCharacter.
		scrollViewCharacter.CreateElements(0);
		
		// ソート処理
		listChara = new List<PlayerData.CharacterInfo>(PlayerData.dicCharacter.Values);
		UtilSort.SortCharacter(listChara, sortType, GeneralRoot.stage.currentStage);
		sortText.text = UtilSort.GetCharacterSortName(sortType);
		
		scrollViewCharacter.CreateElements(PlayerData.dicCharacter.Values.Count);
	}

	public void SetDeckCharacter(int[] _deckCharaSerials)
	{
		// 保存してあるデッキを初期状態とするなら
		if (_deckCharaSerials != null)
		{
			// The array is kept by reference, so deck edits also change the caller's array.
			// Passing null keeps the current deck.
			deckCharaSerials = _deckCharaSerials;
		}
		
		InitializeDeck();
	}
	
	public void Select_CharaIcon(int _index)
	{
		ChangeDeckCharacter(listChara[_index].serial);
	}

	public void ChangeStateChara(string _stateName)
	{
		for (int i = 0; i < deckCharas.Length; i++)
		{
			deckCharas[i].ChangeState(_stateName);
		}
	}
	
	public void OnClick_SortButton()
	{
		// This cycles through six sort types, for example 5 gives (5+1+6)%6 = 0. The choice is
		// saved, so the next Awake restores it.
		sortType = (UtilSort.CharacterSortType)(((int)sortType + 1 + 6) % 6);
		SaveData.f_SetInt("Stage.Deck.SortType", (int)sortType);
		
		RefreshCharacterList();
	}
	
	public void OnClick_DeckIcon(int _index)
	{
		// Tapping an empty slot does nothing.
		if (deckCharaSerials[_index] < 1)
		{
			return;
		}
		
		AudioManager.f_PlaySE("Select", 1f);
		
		// 外したいキャラ
		ChangeDeckCharacter(deckCharaSerials[_index]);
	}

	public void OnSwap_DeckIndex(int _fromIndex, int _toIndex)
	{
		if (deckCharaSerials[_fromIndex] < 1 || deckCharaSerials[_toIndex] < 1)
		{
			return;
		}
		
		SwapDeckCharacter(_fromIndex, _toIndex);
	}

	private void ChangeDeckCharacter(int _charaSerial)
	{
		// A character already in the deck is removed; otherwise it is added. When no slot is
		// empty, the add changes nothing.
		int i = System.Array.IndexOf(deckCharaSerials, _charaSerial);
		if (i >= 0)
		{
			DelDeckCharacter(i);
		}
		else
		{
			AddDeckCharacter(_charaSerial);
		}
		
		string debug = string.Empty;
		for (i = 0; i < deckCharaSerials.Length; i++)
		{
			debug = debug + deckCharaSerials[i].ToString() + ",";
		}
		Debug.Log("Deck :" + debug);

		UpdateMessage();
		UpdateAttack();
		scrollViewCharacter.RefreshElements();
	}

	private void InitializeDeck()
	{
		for (int i = 0; i < deckCharaSerials.Length; i++)
		{
			if (deckCharaSerials[i] > 0)
			{
				deckCharas[i].SetCharacterBySerial(deckCharaSerials[i]);
			}
			else
			{
				deckCharas[i].DeleteCharacter();
			}
		}
		
		UpdateMessage();
		UpdateAttack();
	}

	private void AddDeckCharacter(int _charaSerial)
	{
		for (int i = 0; i < deckCharaSerials.Length; i++)
		{
			if (deckCharaSerials[i] < 1) // 未設定なら
			{
				// キャラを入れる
				deckCharaSerials[i] = _charaSerial;
				deckCharas[i].SetCharacterBySerial(_charaSerial);
				break;
			}
		}
	}

	private void DelDeckCharacter(int _index)
	{
		deckCharaSerials[_index] = 0;		// データを消す
		deckCharas[_index].DeleteCharacter();	// キャラを消す
		
		// 空いているインデックスをつめる
		for (int i = 0; i < deckCharaSerials.Length-1; i++ )
		{
			if (deckCharaSerials[i] < 1) // 空なら
			{
				for (int j = i+1; j < deckCharaSerials.Length; j++ ) // 次に使われているのはどれか
				{
					if (deckCharaSerials[j] > 0) // 使っているなら
					{
						// 次のやつを代入
						deckCharaSerials[i] = deckCharaSerials[j];
						deckCharas[i].ChangeCharacter(deckCharaSerials[j], deckCharas[j].model);
						deckCharaSerials[j] = 0;
						deckCharas[j].ResetCharacter();
						break;
					}
				}
			}
		}
	}

	private void SwapDeckCharacter(int _fromIndex, int _toIndex)
	{
		Debug.Log(string.Format("Swap Index({0}, {1})", _fromIndex, _toIndex));

		AudioManager.f_PlaySE("Select", 1f);
		
		// The serials are swapped first, so each view gets its new serial together with the other
		// slot's model; fromModel is saved before its slot is overwritten.
		int fromSerial = deckCharaSerials[_fromIndex];
		deckCharaSerials[_fromIndex] = deckCharaSerials[_toIndex];
		deckCharaSerials[_toIndex] = fromSerial;

		CharacterModel fromModel = deckCharas[_fromIndex].model;
		deckCharas[_fromIndex].SwapCharacter(deckCharaSerials[_fromIndex], deckCharas[_toIndex].model);
		deckCharas[_toIndex].SwapCharacter(deckCharaSerials[_toIndex], fromModel);

		string debug = string.Empty;
		for (int i = 0; i < deckCharaSerials.Length; i++)
		{
			debug = debug + deckCharaSerials[i].ToString() + ",";
		}
		Debug.Log("Deck :" + debug);
	}

	private void UpdateMessage()
	{
		// The message is shown only when every slot holds 0.
		message.SetActive(!System.Array.Exists<int>(deckCharaSerials, c => c != 0));
	}

	private void UpdateAttack()
	{
		int attack = 0;
		int bonusAttack = 0;
		for (int i = 0; i < deckCharaSerials.Length; i++)
		{
			if (deckCharaSerials[i] > 0)
			{
				PlayerData.CharacterInfo chara = PlayerData.f_GetCharacterInfo(deckCharaSerials[i]);
				attack += (int)chara.shooting.attack;
				bonusAttack += (int)chara.GetAddAttack(GeneralRoot.stage.currentStage);
			}
		}
		totalAttack.text = attack.ToString();
		// Each character's attack values are truncated to int before they are summed; the bonus
		// shows as "+N" when positive and "-" otherwise.
		totalBonusAttack.text = (bonusAttack > 0)? "+" + bonusAttack.ToString() : "-";
	}
}
