/*
 * Fills a row of character slots with experience-gain results and then animates them together.
 * SetParam matches each bonus entry to the player's character by serial, attaches a growth entry
 * when one has the same serial, and packs the matches into the leading slots, counting them in
 * charaCount. StartAnimation must follow SetParam: its coroutine starts every filled slot, then
 * polls until all report finished before setting isFinished.
 */
using UnityEngine;
using System.Collections;

public class UIResultDialogCharaExpUp : DialogOk
{
	public UIResultCharaExpUpChara[] charas;
	public UnityEngine.UI.Text title;

	public bool isFinished { get; private set; }

	/// <summary>
	/// Number of slots filled by the last SetParam; only charas[0] to charas[charaCount - 1] are
	/// animated and polled.
	/// </summary>
	private int charaCount;

	public void SetParam(ProtocolQuest.CharacterData[] _bonusCharaDatas, PlayerData.CharacterInfo[] _charaInfos, ProtocolQuest.CharacterData[] _growthBonusCharaDatas, bool _isGrowthExp)
	{
		title.text = _isGrowthExp ? LocalizeDB.f_GetLocalize("result", "CharaExpUpGrowth") : LocalizeDB.f_GetLocalize("result", "CharaExpUp");

		charaCount = 0;
		for(int i = 0; i < charas.Length; ++i)
		{
			if(i < _bonusCharaDatas.Length)
			{
				// Hiding slot i here never undoes a filled slot, because filled slots all sit
				// below charaCount, which is at most i at this point.
				charas[i].gameObject.SetActive(false);
				for(int ci = 0; ci < _charaInfos.Length; ++ci)
				{
					if(_bonusCharaDatas[i].character_seq_num == _charaInfos[ci].serial)
					{
						// Stays -1 when growth data is null or has no entry with this serial, in
						// which case the slot receives null.
						int growthIndex = -1;
						if(_growthBonusCharaDatas != null)
						{
							for(int j = 0; j < _growthBonusCharaDatas.Length; ++j)
							{
								if(_bonusCharaDatas[i].character_seq_num == _growthBonusCharaDatas[j].character_seq_num)
								{
									growthIndex = j;
									break;
								}
							}
						}
						charas[charaCount].gameObject.SetActive(true);
						if(growthIndex < 0)
						{
							charas[charaCount].SetParam(_bonusCharaDatas[i], _charaInfos[ci], null);
						}
						else
						{
							charas[charaCount].SetParam(_bonusCharaDatas[i], _charaInfos[ci], _growthBonusCharaDatas[growthIndex]);
						}
						++charaCount;
						break;
					}
				}
			}
			else
			{
				// Slots beyond the bonus data are hidden. A bonus character with no matching
				// serial gets no slot; later matched characters move up into the freed slots.
				charas[i].gameObject.SetActive(false);
			}
		}
	}

	public void StartAnimation()
	{
		isFinished = false;
		// The coroutine is started by name, so this string must match the iterator method's name
		// exactly.
		StartCoroutine("CharaExpUp");
	}

	private IEnumerator CharaExpUp()
	{
		for(int i = 0; i < charaCount; ++i)
		{
			charas[i].StartAnimation();
		}
		while(true)
		{
			// This local shadows the property; the property is only written after the loop,
			// through this.isFinished.
			bool isFinished = true;
			for(int i = 0; i < charaCount; ++i)
			{
				if(!charas[i].isFinished)
				{
					isFinished = false;
					break;
				}
			}
			if(isFinished)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		this.isFinished = true;
	}
}
