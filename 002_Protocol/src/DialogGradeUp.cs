/*
 * A grade-up confirmation dialog for one character. It shows the current and next-grade thumbnails
 * and the coin cost. Depending on the player's coin, it shows either the before and after totals
 * or a warning, and enables Yes only when the cost is affordable. Yes closes the dialog and sends
 * the grade-up request; No just closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocol;

public class DialogGradeUp: MonoBehaviour
{
	/// <summary>
	/// The format is fetched from LocalizeDB on every access and is formatted with the grade-up
	/// coin cost.
	/// </summary>
	private string FormatGradeUp { get { return LocalizeDB.f_GetLocalize("chara", "DialogGrade_ConfirmFormat"); } }

	public DialogBase dialog;
	public WidgetAccessor widgets;
	public Button buttonYes;

	private int charaSerial;

	//==================================================

	public void Open(int _serial)
	{
		charaSerial = _serial;
		SetInfo();
		dialog.Open();
	}

	public void Close()
	{
		dialog.Close();
	}

	//==================================================

	public void OnClickGradeUpYes()
	{
		this.Close();
		NetworkManager.f_Request(new ProtocolChara.SendGradeUp(this.charaSerial));
	}

	public void OnClickGradeUpNo()
	{
		this.Close();
	}

	//==================================================

	private void SetInfo()
	{
		PlayerData.CharacterInfo charainfo = PlayerData.f_GetCharacterInfo(charaSerial);

		UITamaNekoThumb thumb1 = widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb1");
		UITamaNekoThumb thumb2 = widgets.GetComponent<UITamaNekoThumb>("UITamaNekoThumb2");

		thumb1.id = charainfo.character_id;
		thumb2.id = charainfo.gradeDB.gradeup_character_id;

		widgets.SetText("Confirm", string.Format(FormatGradeUp, charainfo.gradeDB.coin));
		// A cost equal to the player's coin counts as affordable. For example, a cost of 500 with
		// 500 coin shows 500 to 0 and enables Yes.
		widgets.SetActive("TotalCoin", charainfo.gradeDB.coin <= PlayerData.player.coin);
		widgets.SetActive("WarningText", charainfo.gradeDB.coin > PlayerData.player.coin);

		if (charainfo.gradeDB.coin <= PlayerData.player.coin)
		{
			widgets.SetText("TotalCoin/CoinBefore/Text", PlayerData.player.coin.ToString());
			widgets.SetText("TotalCoin/CoinAfter/Text", (PlayerData.player.coin - charainfo.gradeDB.coin).ToString());
		}

		buttonYes.interactable = (charainfo.gradeDB.coin <= PlayerData.player.coin);
	}
}
