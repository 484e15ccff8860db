/*
 * Animates one character's experience gain on the results screen. SetParam works out the starting
 * and ending total experience by subtracting the bonus, and optionally the growth bonus, from the
 * character's current total. It then looks up both levels and draws the starting gauge.
 * StartAnimation runs CharaExpUp, which fills the gauge one level at a time, plays the level-up
 * animations between levels and finally sets isFinished. SetCapExp switches to the max display
 * once the character reaches the level cap allowed by the player's level.
 */
using UnityEngine;
using Extra.UI;

public class UIResultCharaExpUpChara : MonoBehaviour
{
	/// <summary>
	/// Seconds for a full gauge; a partial fill is scaled, so filling from 0.2 to 0.7 takes 0.15
	/// seconds.
	/// </summary>
	private const float gaugeUpTime = 0.3f;
	public UITamaNekoThumb icon;
	public ImageValue levelValue;
	public UnityEngine.UI.Slider slider;
	public ImageValue nextValue;
	public ImageValue nowValue;
	public GameObject handleEffect;
	public AnimatorPlayer levelUp;
	public AnimatorPlayer gaugeMask;
	public GameObject expValues;
	public GameObject expMax;

	public bool isFinished { get; private set; }

	private int fromLevel = 1;
	private int toLevel = 1;
	private int fromExp;
	private int toExp;
	private int expType;

	public void SetParam(ProtocolQuest.CharacterData _bonusCharaData, PlayerData.CharacterInfo _charaInfo, ProtocolQuest.CharacterData _growthBonusCharaData = null)
	{

		expType = CharacterDB.f_GetCharacterById(_charaInfo.character_id).exp_type;
		if (_growthBonusCharaData == null)
		{
			// Example: total 1200 with bonus 300 animates from 900 to 1200. With a growth bonus of
			// 100 it runs from 800 to 1100, leaving the growth gain out of this animation.
			fromExp = _charaInfo.exp - _bonusCharaData.character_exp;
			toExp = _charaInfo.exp;
		}
		else
		{
			fromExp = _charaInfo.exp - _bonusCharaData.character_exp - _growthBonusCharaData.character_exp;
			toExp = _charaInfo.exp - _growthBonusCharaData.character_exp;
		}

		fromLevel = CharacterDB.f_GetExpTableByTypeTotalExp(expType, fromExp).level;
		toLevel = CharacterDB.f_GetExpTableByTypeTotalExp(expType, toExp).level;

		icon.SetById(_charaInfo.character_id);
		levelUp.gameObject.SetActive(false);
		gaugeMask.gameObject.SetActive(false);
		handleEffect.SetActive(false);

		// レベルゲージの表示の変更処理
		CharacterDB.ExpTable levelDB = CharacterDB.f_GetExpTableByTypeTotalExp(expType, fromExp);
		CharacterDB.ExpTable nextLevelDB = CharacterDB.f_GetExpTableByTypeLevel(expType, levelDB.level + 1);
		int levelExp = 1;
		int nextExp = 1;
		// When the next level has no row in the table, the 1 over 1 defaults show a full gauge.
		if (levelDB != null && nextLevelDB != null)
		{
			levelExp = fromExp - levelDB.total_exp;
			nextExp = nextLevelDB.total_exp - levelDB.total_exp;
		}
		this.levelValue.value = levelDB.level;

		expValues.SetActive(true);
		expMax.SetActive(false);
		this.slider.value = (float)levelExp / (float)nextExp;
		this.nowValue.value = levelExp;
		this.nextValue.value = nextExp;

		SetCapExp(expType, fromExp);
	}

	public void StartAnimation()
	{
		StartCoroutine("CharaExpUp");
	}

	System.Collections.IEnumerator CharaExpUp()
	{
		isFinished = false;

		if (fromExp == toExp)
		{
			isFinished = true;
			yield break;
		}

		// Only the first level starts at an offset, and only the last level stops short of a full
		// gauge; the levels between fill from 0 to nextExp.
		for (int i = fromLevel; i <= toLevel; i++)
		{
			// 今のレベル情報取得
			CharacterDB.ExpTable levelDB = CharacterDB.f_GetExpTableByTypeLevel(expType, i);
			CharacterDB.ExpTable nextLevelDB = CharacterDB.f_GetExpTableByTypeLevel(expType, i + 1);
			int startExp = 1;
			int nextExp = 1;
			int endExp = 1;
			if (levelDB != null && nextLevelDB != null)
			{
				startExp = (i == fromLevel) ? fromExp - levelDB.total_exp : 0;
				nextExp = nextLevelDB.total_exp - levelDB.total_exp;
				endExp = (i == toLevel) ? toExp - levelDB.total_exp : nextExp;
			}

			nextValue.GetComponent<ImageValue>().value = nextExp;

			float currentTime = 0f;
			float startValue = (float)startExp / (float)nextExp;
			float endValue = (float)endExp / (float)nextExp;
			float countUpTime = gaugeUpTime * (endValue - startValue);

			// 上げ幅がなかったら終了
			if (startExp == endExp)
			{
				slider.value = endValue;
				nowValue.value = endExp;
				break;
			}

			handleEffect.SetActive(true);
			AudioManager.f_PlaySE("Expup");
			// 経験値増加処理
			while (currentTime < countUpTime)
			{
				float t = currentTime / countUpTime;
				float rate = Mathf.Lerp(startValue, endValue, t);
				slider.value = rate;
				nowValue.value = (int)(nextExp * rate);

				yield return new WaitForEndOfFrame();

				currentTime += Time.deltaTime;
			}
			slider.value = endValue;
			nowValue.value = endExp;

			// Between levels, the animation waits for both animators to finish before the level
			// number goes up.
			if (i != toLevel)
			{
				handleEffect.SetActive(false);
				AudioManager.f_PlaySE("TamanekoRankup");
				levelUp.gameObject.SetActive(true);
				gaugeMask.gameObject.SetActive(true);

				while (levelUp.isPlaying || gaugeMask.isPlaying)
				{
					yield return new WaitForEndOfFrame();
				}

				levelValue.value = i + 1;

				levelUp.gameObject.SetActive(false);
				gaugeMask.gameObject.SetActive(false);
			}
		}

		SetCapExp(expType, toExp);
		isFinished = true;
	}

	/// <summary>
	/// Capped when the level has reached the player's max character level and the experience is at
	/// least one below the next level's total. A missing table row also counts as capped. When
	/// capped, the numbers are hidden and the gauge is shown full.
	/// </summary>
	void SetCapExp(int _expType, int _exp)
	{
		CharacterDB.ExpTable levelDB = CharacterDB.f_GetExpTableByTypeTotalExp(_expType, _exp);
		PlayerDB.LevelTable playerLevelDB = PlayerDB.f_GetLevelTableByLevel(PlayerData.player.level);

		bool isCapExp = false;
		if( levelDB.level >= playerLevelDB.max_character_level )
		{
			CharacterDB.ExpTable nextLevelDB = CharacterDB.f_GetExpTableByTypeLevel(expType, playerLevelDB.max_character_level + 1);
			if (nextLevelDB != null)
			{
				isCapExp = _exp >= nextLevelDB.total_exp - 1;
			}
			else
			{
				Debug.LogError(string.Format("Exp Data Nothing! ExpType({0}) CharaLevel({1})", expType, playerLevelDB.max_character_level + 1));
				isCapExp = true;
			}
		}
		
		if (isCapExp)
		{
			expValues.SetActive(false);
			expMax.SetActive(true);
			slider.value = 1f;
		}
	}


}
